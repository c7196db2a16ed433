/*
 * Pulses a uniform scale between the x scale at enable time and that value times scaleMultiplier
 * (1 to 1.1 by default), pausing while the time scale is zero.
 */
using UnityEngine;
using DG.Tweening;

public class PingPongScaler : MonoBehaviour
{
	public float scaleMultiplier = 1.1f;
	public float duration = 1.0f;
	private float startScale;
	public Ease ease = Ease.InOutSine;

	private Tweener tween;

	private void OnEnable()
	{
		startScale = transform.localScale.x;
		tween = transform.DOScale(startScale * scaleMultiplier, duration).SetUpdate(false);
		tween.SetEase(ease).SetLoops(-1,LoopType.Yoyo).ChangeStartValue(startScale);
		tween.Play();
	}

	private void OnDisable()
	{
		tween.Kill();
		// Restores every axis from the captured x value, so a non-uniform starting scale comes
		// back uniform.
		transform.localScale =  Vector3.one * startScale;
	}

	void Update()
	{
		if (!tween.IsPlaying() && Time.timeScale > 0) {
			tween.Play();
		}
		if (tween.IsPlaying() && Time.timeScale <= 0) {
			tween.Pause();
		}
	}
}
