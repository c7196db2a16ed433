/*
 * Adds a second button to PopupOneButton; Init sets both labels and the second callback, then
 * passes the main text and first callback to the base Init.
 */
using UnityEngine;
using System;
using TMPro;

public class PopupTwoButtons : PopupOneButton {
	public tk2dUIItem buttonTwo;
	public TextMeshPro buttonTwoText;
	public Action buttonTwoCallback;

	public void Init(string mainString, string buttonOneText, Action buttonOneCallback, string buttonTwoText, Action buttonTwoCallback) {
		this.buttonOneText.text = buttonOneText;
		this.buttonTwoText.text = buttonTwoText;
		this.buttonTwoCallback = buttonTwoCallback;
		Init(buttonOneCallback, mainString);
	}

	protected override void OnEnable() {
		base.OnEnable();
		buttonTwo.OnClick += ButtonTwoClicked;
	}

	protected override void OnDisable() {
		base.OnDisable();

		buttonTwo.OnClick -= ButtonTwoClicked;
	}

	/// <summary>
	/// Runs the second callback, then dismisses like button one.
	/// </summary>
	protected void ButtonTwoClicked() {
        Debug.Log("Button two clicked");
		if (buttonTwoCallback != null) {
			buttonTwoCallback();
		}
		CleanUp();
	}
}
