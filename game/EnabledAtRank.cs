/*
 * Each time it is enabled, shows the children once the current rank reaches rank, and shows the
 * optional question mark only below it.
 */
using UnityEngine;

public class EnabledAtRank : MonoBehaviour
{
	public int rank;
	public GameObject questionMarkObject;

	void OnEnable()
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(RankManager.Instance.currentRank >= rank);
		}

		if (questionMarkObject != null)
		{
			questionMarkObject.SetActive(RankManager.Instance.currentRank < rank);
		}
	}
}
