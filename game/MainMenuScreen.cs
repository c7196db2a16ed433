/*
 * A screen that the main menu opens in its place (unlocks, weekly challenge, leaderboards ...).
 * It comes in with a short scale tween. Its back button, or Escape while no popup shows, hides
 * the screens and brings the main menu back; that happens on the next frame, so the same Escape
 * press does not also reach the main menu's "Quit?" prompt.
 */
using DG.Tweening;
using UnityEngine;

public class MainMenuScreen : MonoBehaviour
{
    protected virtual void OnEnable()
    {
        transform.localScale = Vector3.one * 0.9f;
        transform.DOScale(1f, 0.25f).SetEase(Ease.OutQuad);
    }

    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !PopupManager.Instance.IsShowingPopup())
            this.CallActionDelayed(BackButtonClicked);
    }

    void BackButtonClicked()
    {
        MainMenu.Instance.HideAllScreens();
        MainMenu.Instance.mainMenuObject.SetActive(true);
    }
}
