/*
 * Hides the help object at Start, and again each frame in which the primary mouse button is
 * released.
 */
using UnityEngine;

public class HelpPage : Singleton<HelpPage> {
	public GameObject helpObject;
	// Use this for initialization
	void Start () {
		helpObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonUp(0)) {
			helpObject.SetActive(false);
		}
	}
}
