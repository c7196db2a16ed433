// Stand-in for the Unity engine's audio (UnityEngine): AudioSource, AudioClip, AudioListener. No device: a play prints "Sound: <clip name>".
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool playing; float startedAt;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time => playing ? Time.unscaledTime - startedAt : 0f;
        public bool isPlaying => playing && (loop || clip == null || clip.length <= 0f || time < clip.length);
        public void Play() { playing = clip != null; startedAt = Time.unscaledTime; if (playing) Console.WriteLine("Sound: " + clip.name); }
        public void Stop() => playing = false;
        public void Pause() => playing = false;
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
        public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) Console.WriteLine("Sound: " + c.name); }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1f) { if (c != null) Console.WriteLine("Sound: " + c.name); }
        internal override void EngineEnabled() { if (playOnAwake && clip != null && !playing) Play(); }
    }
}
