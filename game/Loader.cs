using UnityEngine;

public class Loader : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Application.LoadLevel("mainmenu");
	}
	
	// Update is called once per frame
	void Update () {
	}
}
