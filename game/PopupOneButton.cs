/*
 * Base popup with one button, a main text, an optional sprite and optional drag and show/hide
 * controls. Init fills it, enables the shared popup blocker when PopupManager has an instance and
 * plays soundString. Pressing the button or Return runs the stored callback, then restores time
 * scale and dismisses the popup through PopupManager.
 */
using UnityEngine;
using DG.Tweening;
using System;
using TMPro;

public class PopupOneButton : Popup {

	public tk2dUIItem buttonOne;
	public TextMeshPro buttonOneText;
	public Action buttonOneCallback;
	public TextMeshPro mainText;
    public BoxCollider blockingCollider;

    protected virtual string soundString {
		get { return "doo dee"; }
	}

    public tk2dUIItem dragUiItem;		// The button that can be dragged to move this popup around the screen
    public GameObject spriteContainerGameObject;
	public SpriteRenderer spriteRenderer;

    public tk2dUIItem showHideButton;			// A button that can show/hide this popup
    public TextMeshPro showHideButtonText;

    protected bool draggable = true;

	private Vector3 lastMousePos = Vector3.zero;

	/// <summary>
	/// A sprite color equal to the default new Color() leaves the renderer's color unchanged.
	/// </summary>
	public virtual void Init(Action buttonOneCallback, string mainString, Sprite spriteToShow=null, Color spriteColor = new Color()) {
		if (spriteToShow == null && spriteContainerGameObject != null) {
            spriteContainerGameObject.SetActive(false);
		}

		if (spriteRenderer != null && spriteToShow != null) {
			spriteRenderer.sprite = spriteToShow;
			if (spriteColor != new Color()) {
				spriteRenderer.color = spriteColor;
			}
		}

        if (PopupManager.HasPrivateInstance()) {
            PopupManager.Instance.popupBlocker.enabled = true;
        }
        
		mainText.text = mainString;
		this.buttonOneCallback = buttonOneCallback;

		SoundManager.Instance.PlaySound(soundString);
	}

	public virtual void Update() {
		// Drag this to move it around the screen
		if (draggable && dragUiItem != null) {
			if (Input.GetMouseButtonDown(0)) {
				lastMousePos = Input.mousePosition;
			}
			// While the drag item or show/hide button is held, the popup moves by the mouse's
			// screen-pixel delta since last frame, applied straight to its world position.
			if (Input.GetMouseButton(0)) {
				if (tk2dUIManager.Instance.pressedUIItem == dragUiItem || tk2dUIManager.Instance.pressedUIItem == showHideButton) {
					transform.position -= lastMousePos - Input.mousePosition;
					lastMousePos = Input.mousePosition;
				}
			}
		}

		// Return triggers the button only while it is active.
		if (Input.GetKeyUp(KeyCode.Return) && buttonOne.gameObject.activeSelf) {
			ButtonOneClicked();
		}
	}

	/// <summary>
	/// Adding handlers on enable and removing them on disable keeps re-enabled popups from
	/// registering them twice.
	/// </summary>
	protected virtual void OnEnable() {
		buttonOne.OnClick += ButtonOneClicked;
        if (showHideButton != null) {
            showHideButton.OnClick += ShowHideClicked;
        }
	}

	protected virtual void OnDisable() {
		buttonOne.OnClick -= ButtonOneClicked;
        if (showHideButton != null) {
            showHideButton.OnClick -= ShowHideClicked;
        }
    }

    private void ShowHideClicked() {
        dragUiItem.gameObject.SetActive(!dragUiItem.gameObject.activeSelf);
        showHideButtonText.text = (!dragUiItem.gameObject.activeSelf) ? "Show" : "Hide";
    }

    /// <summary>
    /// The callback runs before the popup is dismissed.
    /// </summary>
    protected void ButtonOneClicked() {
		if (buttonOneCallback != null) {
			buttonOneCallback();
		}
		CleanUp();
	}

	protected void CleanUp() {
        Helpers.TimeScaleOne();
        PopupManager.Instance.DismissPopup();
	}
}
