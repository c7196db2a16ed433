/*
 * Once at Start, tints each assigned renderer with darkWorldColor, whether it is a tk2d sprite, a
 * Unity SpriteRenderer or a tk2d text mesh; any that are left unassigned are skipped.
 */
using UnityEngine;

public class ColorSetter : MonoBehaviour {
	public tk2dBaseSprite tk2dSprite;
	public SpriteRenderer sprite;
	public tk2dTextMesh textMesh;
	public Color darkWorldColor;

	// Use this for initialization
	void Start () {
		if (sprite != null) { sprite.color = darkWorldColor; }
		if (this.tk2dSprite != null) { this.tk2dSprite.color = darkWorldColor; }
		if (textMesh != null) { textMesh.color = darkWorldColor; }
	}
}
