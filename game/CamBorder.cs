/*
 * Draws an empty GUI box over this object's camera viewport, in edit mode as well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CamBorder : MonoBehaviour {

	public GUISkin mySkin;
	void OnGUI (){
		
		if (mySkin) GUI.skin = mySkin;
		Camera c = (Camera) transform.GetComponent("Camera");
		
		// Camera pixel rects start at the bottom-left but GUI starts at the top-left, so the top
		// is flipped: with a screen height of 600 and yMax of 400, the box starts at y=200.
		GUI.Box(new Rect(c.pixelRect.x, Screen.height - c.pixelRect.yMax, c.pixelWidth, c.pixelHeight), "");

	}




}
