/*
 * Plays the game's sound effects by clip name (loaded from Resources) on its own AudioSource, at
 * the sound volume that the options set. It lives across scene loads, so a sound started just
 * before a load is not cut off.
 */
using UnityEngine;

public class SoundManager : PersistentSingleton<SoundManager>
{
    private static float soundVolume = 0.2f;
    private AudioSource audioSource;

    public override void Awake()
    {
        base.Awake();
        audioSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlaySound(string soundName)
    {
        audioSource.PlayOneShot(Resources.Load<AudioClip>(soundName), soundVolume);
    }

    public static void SetSoundVolume(float volume)
    {
        soundVolume = Mathf.Clamp01(volume);
    }
}
