/*
 * Sits on the root of the "Actor" prefab and points at the prefab's sprite renderer, which
 * RectCell hands to the Actor it adds to the same object.
 */
using UnityEngine;

public class SpriteRendererGo : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;
}
