/*
 * Destroys its GameObject once its lifespan (seconds, counted down while enabled) runs out.
 */
using UnityEngine;

public class Temporary : MonoBehaviour
{
	public float mLifespan = 1f;

	void Update()
	{
		mLifespan -= Time.deltaTime;
		if (mLifespan <= 0f)
			gameObject.DestroySelf();
	}
}
