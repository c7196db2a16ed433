/*
 * Adds a third button and callback to the two-button popup.
 */
using UnityEngine;
using System;
using DG.Tweening;
using TMPro;

public class PopupThreeButtons : PopupTwoButtons {
	public tk2dUIItem buttonThree;
	public TextMeshPro buttonThreeText;
	public Action buttonThreeCallback;
	
	public delegate void PopupThreeButtonsSetup(PopupThreeButtons popup);

	/// <summary>
	/// Sets the third label and callback, defers the rest to the two-button Init, then passes the
	/// finished popup to setupCallback for further changes.
	/// </summary>
	public void Init(string mainString, string buttonOneText, Action buttonOneCallback, string buttonTwoText, Action buttonTwoCallback, string buttonThreeText, Action buttonThreeCallback, PopupThreeButtonsSetup setupCallback) {
		this.buttonOneText.text = buttonOneText;
		this.buttonTwoText.text = buttonTwoText;
		this.buttonThreeText.text = buttonThreeText;
		this.buttonThreeCallback = buttonThreeCallback;
		Init(mainString, buttonOneText, buttonOneCallback, buttonTwoText, buttonTwoCallback);
		if (setupCallback != null) {
			setupCallback(this);
		}
	}

	protected override void OnEnable() {
		base.OnEnable();

		buttonThree.OnClick += ButtonThreeClicked;
	}

	protected override void OnDisable() {
		base.OnDisable();
		buttonThree.OnClick -= ButtonThreeClicked;
	}

	/// <summary>
	/// Runs the callback, then dismisses like the other buttons.
	/// </summary>
	private void ButtonThreeClicked() {
        Debug.Log("Button three clicked");
		if (buttonThreeCallback != null) {
			buttonThreeCallback();
		}
		CleanUp();
	}
}
