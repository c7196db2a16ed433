/*
 * A tooltip box with a text, placed xOffset to the right of the world position it explains.
 */
using TMPro;
using UnityEngine;

public class TooltipObject : MonoBehaviour
{
	public TextMeshPro tooltipText;
	public float xOffset;

	public void SetPositionFromWorldPosition(Vector3 worldPosition)
	{
		transform.position = worldPosition + new Vector3(xOffset, 0f, 0f);
	}
}
