/*
 * Base for the game's one-of-a-kind scripts. Instance returns the registered instance, else the one
 * found in the scene, else a new GameObject carrying one; while the application shuts down it
 * returns null so nothing is created during teardown. Awake registers the instance, OnDestroy
 * forgets it, OnApplicationQuit marks the shutdown.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T mInstance;
	public static bool isShuttingDown = false;

	public static T Instance
	{
		get
		{
			if (isShuttingDown)
				return null;
			if (mInstance == null)
			{
				mInstance = Object.FindObjectOfType<T>();
				if (mInstance == null)
					mInstance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return mInstance;
		}
	}

	public static bool HasPrivateInstance()
	{
		return mInstance != null;
	}

	public virtual void Awake()
	{
		mInstance = this as T;
	}

	public virtual void OnApplicationQuit()
	{
		isShuttingDown = true;
	}

	void OnDestroy()
	{
		if (mInstance == this)
			mInstance = null;
	}
}
