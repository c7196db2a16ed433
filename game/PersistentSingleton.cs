/*
 * A Singleton whose Awake first runs the base singleton setup and then marks the GameObject
 * DontDestroyOnLoad, so the instance survives scene loads.
 */
using UnityEngine;

/// <summary>
/// Be aware this will not prevent a non singleton constructor
///   such as `T myT = new T();`
/// To prevent that, add `protected T () {}` to your singleton class.
/// 
/// As a note, this is made as MonoBehaviour because we need Coroutines.
/// </summary>
public class PersistentSingleton<T> : Singleton<T> where T : MonoBehaviour
{
	public override void Awake()
	{
		base.Awake ();
		GameObject.DontDestroyOnLoad(base.gameObject);
	}
}
