/*
 * Shows the sprites list as a looping slideshow, swapping to the next frame every timePerImage
 * seconds and writing the 1-based frame number with a trailing dot.
 */
using System.Linq;
using System.Collections.Generic;
using System;

using UnityEngine;
using TMPro;

public class GifCycler : MonoBehaviour
{
	public TextMeshPro frameCounter;
	public SpriteRenderer spriteRenderer;
	public List<Sprite> sprites;

	int index;
	float timer;
	public float timePerImage = .5f;

	private void Start ()
	{
		index = 0;
		NextImage ();
	}

	private void Update ()
	{
		timer += Time.deltaTime;
		if (timer >= timePerImage) {
			// Subtracting keeps the leftover time: with 0.5 and a 0.6 second frame, the next swap
			// comes 0.4 later.
			timer -= timePerImage;
			NextImage ();
		}
	}

	private void NextImage ()
	{
		frameCounter.text = (index + 1).ToString() + ".";
		spriteRenderer.sprite = sprites [index];
		index++;
		if (index >= sprites.Count) {
			index = 0;
		}
	}
}
