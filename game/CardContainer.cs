/*
 * Attaches as a Unity component but does nothing, since both its Start and Update hooks are empty.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
public class CardContainer : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
