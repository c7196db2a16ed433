/*
 * Moves the object back and forth forever between its local position at enable time and that
 * position plus offset. The start position is restored when the component is disabled.
 */
using UnityEngine;
using DG.Tweening;

public class PingPongMover : MonoBehaviour {
	public Vector3 offset = Vector3.zero;
	public float duration = 1.0f;
	private Vector3 startLocation;
	public Ease ease = Ease.InOutSine;

	private Tweener tween;

	private void OnEnable()
	{
		startLocation = transform.localPosition;
		tween = transform.DOLocalMove(startLocation + offset, duration).SetUpdate(false);
		tween.SetEase(ease).SetLoops(-1,LoopType.Yoyo).ChangeStartValue(startLocation);
		tween.Play();
	}

	private void OnDisable()
	{
		tween.Kill();
		transform.localPosition = startLocation;
	}

	void Update()
	{
		// Keeps the tween in step with Time.timeScale, pausing it while the time scale is zero or
		// below and resuming it once the time scale is above zero.
		if (!tween.IsPlaying() && Time.timeScale > 0) {
			tween.Play();
		}
		if (tween.IsPlaying() && Time.timeScale <= 0) {
			tween.Pause();
		}
	}
}
