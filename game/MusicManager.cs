/*
 * Plays the music: each PlayNextClip (a scene's start) moves on to the next clip of the list,
 * looped, on its own AudioSource at the music volume that the options set. It lives across scene
 * loads.
 */
using UnityEngine;

public class MusicManager : PersistentSingleton<MusicManager>
{
    public string[] clipNames = { "Music1", "Music2", "Music3" };

    private static float musicVolume = 0.2f;
    private AudioSource audioSource;
    private int clipIndex = -1;

    public override void Awake()
    {
        base.Awake();
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.loop = true;
        audioSource.volume = musicVolume;
    }

    public void PlayNextClip()
    {
        clipIndex = (clipIndex + 1) % clipNames.Length;
        audioSource.clip = Resources.Load<AudioClip>(clipNames[clipIndex]);
        audioSource.Play();
    }

    public static void SetMusicVolume(float volume)
    {
        musicVolume = Mathf.Clamp01(volume);
        if (HasPrivateInstance())
            Instance.audioSource.volume = musicVolume;
    }
}
