/*
 * Animates the round banner: it tweens to a fixed point over 1.5 seconds, waits one second, rises
 * 900 units over 1.5 seconds, then clears Game's reference and destroys itself.
 */
using UnityEngine;
using TMPro;

using DG.Tweening;

public class RoundText : MonoBehaviour
{
    public TextMeshPro roundText;

    Vector3 MIDDLE = new Vector3(1885, 883, 0);

    void Start()
    {
        transform.DOMove(MIDDLE, 1.5f).OnComplete(StepTwo);
    }

    void StepTwo()
    {
        this.CallActionDelayed(() =>
        {
            transform.DOMove(MIDDLE + (Vector3.up * 900), 1.5f).OnComplete(StepThree);
        }, 1);
    }

    void StepThree()
    {
        Game.Instance.roundOverText = null;
        gameObject.DestroySelf();
    }

    /// <summary>
    /// Re-enables the end turn button's parent, except outside the game scene, during scene loads,
    /// at game over or on shutdown.
    /// </summary>
    void OnDestroy()
    {
        if (!Helpers.IsGameScene() || Helpers.IsSceneLoading())
            return;

        if (!Game.Instance.IsGameOver() && !Game.isShuttingDown)
            Game.Instance.endTurnButtonUp.transform.parent.gameObject.SetActive(true);
    }
}
