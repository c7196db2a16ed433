/*
 * Tints an optional sprite and an optional text to newColor while the tk2d UI item is hovered,
 * then puts back the colours they had when the hover began.
 */
using UnityEngine;
using TMPro;

public class HoverColorChanger : MonoBehaviour
{
	public tk2dUIItem uiItem;
	public TextMeshPro text;
	public SpriteRenderer sprite;
	Color defaultTextColor;
	Color defaultSpriteColor;
	public Color newColor;

	private void OnEnable()
	{
		uiItem.OnHoverOver += Hover;
		uiItem.OnHoverOut += HoverOut;
	}

	private void OnDisable()
	{
		uiItem.OnHoverOver -= Hover;
		uiItem.OnHoverOut -= HoverOut;
	}

	private void Hover()
	{
		if (sprite != null) {
			// The colour is captured on every hover, so HoverOut restores whatever colour was set
			// before that hover, including changes made elsewhere.
			defaultSpriteColor = sprite.color;
			sprite.color = newColor;
		}
		if (text != null) {
			defaultTextColor = text.color;
			text.color = newColor;
		}
	}

	private void HoverOut()
	{
		if (sprite != null) {
			sprite.color = defaultSpriteColor;
		}
		if (text != null) {
			text.color = defaultTextColor;
		}
	}
}
