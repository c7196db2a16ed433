/*
 * Loops a TextMeshPro colour back and forth between its colour at enable time and endColor,
 * forever.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;

public class PingPongTextFader : MonoBehaviour 
{
	public TextMeshPro textMesh;

	public float duration = 1.0f;
	public Ease ease = Ease.InOutSine;

	private Color startColor;
	public Color endColor;

	private Tweener tween;

	private void OnEnable()
	{
		startColor = textMesh.color;
		tween = DOTween.To(()=>textMesh.color, x=> textMesh.color = x, endColor, duration).ChangeStartValue(startColor).SetEase(ease).SetAutoKill(false).SetLoops(-1,LoopType.Yoyo);
		tween.Play();
	}

	private void OnDisable()
	{
		// The tween is killed first so that it no longer writes the colour, and then the captured
		// colour is put back.
		tween.Kill();
		textMesh.color = startColor;
	}

}
