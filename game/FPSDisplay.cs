/*
 * Shows frames per second from a running average of unscaled frame time that moves 10% toward each
 * new frame.
 */
using UnityEngine;
using TMPro;

public class FPSDisplay : PersistentSingleton<FPSDisplay>
{
	float deltaTime;
	public TextMeshPro textMesh;

	void Update()
	{
		deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.} fps", fps);
		textMesh.text = text;
	}
}
