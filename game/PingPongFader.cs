/*
 * Loops a tk2d sprite's colour back and forth between its colour at enable time and endColor,
 * forever.
 */
using UnityEngine;
using DG.Tweening;

public class PingPongFader : MonoBehaviour 
{
	public float duration = 1.0f;
	public Ease ease = Ease.InOutSine;

	public tk2dBaseSprite sprite;
	private Color startColor;
	public Color endColor;

	private Tweener tween;

	private void OnEnable()
	{
		startColor = sprite.color;
		tween = DOTween.To(()=>sprite.color, x=> sprite.color = x, endColor, duration).ChangeStartValue(startColor).SetEase(ease).SetAutoKill(false).SetLoops(-1,LoopType.Yoyo);
		tween.Play();
	}

	private void OnDisable()
	{
		// The tween is killed before the captured colour is restored, so it can no longer write to
		// it.
		tween.Kill();
		sprite.color = startColor;
	}
}
