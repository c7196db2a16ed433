/*
 * A star of a space scene: it drifts by scrollSpeed (units a second) and its sprite's alpha
 * flickers, each star on its own random phase.
 */
using UnityEngine;

public class StarFlickering : MonoBehaviour
{
	public Vector2 scrollSpeed;

	SpriteRenderer spriteRenderer;
	float phase;

	void Start()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		phase = Random.Range(0f, 2f * Mathf.PI);
	}

	void Update()
	{
		transform.localPosition += new Vector3(scrollSpeed.x, scrollSpeed.y, 0f) * Time.deltaTime;
		if (spriteRenderer != null)
		{
			Color color = spriteRenderer.color;
			color.a = 0.6f + 0.4f * Mathf.Sin(Time.time * 3f + phase);
			spriteRenderer.color = color;
		}
	}
}
