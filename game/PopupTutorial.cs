/*
 * Shows one tutorial step in a non-draggable one-button popup whose button calls
 * TutorialManager.ContinueClicked. Steps without a continue button hide that button and turn off
 * both the popup's blocking collider and the shared popup blocker that base Init enabled.
 */
using UnityEngine;

public class PopupTutorial : PopupOneButton {
    public TMPro.TextMeshPro stepText;
    private bool continueButton;

    // Undo button (prev step)
    public tk2dUIItem undoButton;

    public virtual void Init(string tutorialString, bool continueButton, Vector3 startPos = new Vector3()) {
        stepText.text = TutorialManager.currentTutorialStep.ToString();
        this.continueButton = continueButton;
        // Base Init runs first, so the blocker it enables can be turned off below.
        base.Init(TutorialManager.Instance.ContinueClicked, tutorialString);

        // When undo btn clicked on a parent tutorial, but not the latest one, this will bring it to the same position it was
        if (startPos != new Vector3()) {
            transform.position = startPos;
        }

        if (!continueButton) {
            buttonOne.gameObject.SetActive(false);
            blockingCollider.enabled = false;

            if (PopupManager.HasPrivateInstance()) {
                PopupManager.Instance.popupBlocker.enabled = false;
            }
        }

        // Set after base Init; with it false, Update skips dragging.
        draggable = false;
    }

    protected override void OnEnable() {
        base.OnEnable();

        this.CallActionDelayed(() => { dragUiItem.OnHoverOver += OnHoverOver; });
    }

    protected override void OnDisable() {
        base.OnDisable();

        dragUiItem.OnHoverOver -= OnHoverOver;
    }

    private void OnHoverOver() {
    }

    public override void Update() {
        base.Update();
    }

    /// <summary>
    /// Steps back one tutorial step: the counter is lowered before the quick save is reloaded and
    /// the tutorial popup is shown again.
    /// </summary>
    private void UndoButton() {
        PopupManager.Instance.DismissPopup();

        TutorialManager.currentTutorialStep--;
        QuickSaveManager.Instance.Load(false);
        TutorialManager.Instance.ShowNextTutorialPopup();
    }
}
