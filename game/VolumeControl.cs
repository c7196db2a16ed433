/*
 * Loads the saved volume into a scrollbar, then saves each scroll as both the sound and music
 * volume. A sound plays when the mouse is released after a scroll.
 */
using UnityEngine;

public class VolumeControl : MonoBehaviour
{
	public tk2dUIScrollbar scrollbar;

	private bool initialized = false;

	private void Start()
	{
		AudioListener.volume = 1f;
		var startValue = (SaveManager.GetInt("soundVolume", 25) / 100f);
		scrollbar.Value = startValue;
		Helpers.LoadSoundValues();
		// Set last, so a scroll event raised while loading is ignored.
		initialized = true;
	}

	private void HandleScrollbarScrolled()
	{
		if (!initialized)
			return;

		UpdateSoundVolumes();
		scrolledSound = true;
	}

	private bool scrolledSound = false;

	private void Update()
	{
		if (Input.GetMouseButtonUp(0) && scrolledSound)
		{
			scrolledSound = false;
			SoundManager.Instance.PlaySound("doo dee");
		}
	}

	private void UpdateSoundVolumes()
	{
		SaveManager.SetInt("soundVolume", (int)(scrollbar.Value * 100));
		SaveManager.SetInt("musicVolume", (int)(scrollbar.Value * 100));
		// Both volumes use the scrollbar value less 0.05.
		SoundManager.SetSoundVolume(scrollbar.Value - 0.05f);
		MusicManager.SetMusicVolume(scrollbar.Value - 0.05f);
	}
}
