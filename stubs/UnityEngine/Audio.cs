// Stand-in for the Unity engine's audio (UnityEngine): AudioSource, AudioClip, AudioListener. No device: a play prints "Sound: <clip name>".
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// Always 0 here, so isPlaying stays true once a clip is played; Unity gives the clip's
        /// real length.
        /// </summary>
        public float length { get; private set; }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        bool playing; float startedAt;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time => playing ? Time.unscaledTime - startedAt : 0f;
        public bool isPlaying => playing && (loop || clip == null || clip.length <= 0f || time < clip.length);
        public void Play() { playing = clip != null; startedAt = Time.unscaledTime; if (playing) Console.WriteLine("Sound: " + clip.name); }
        public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) Console.WriteLine("Sound: " + c.name); }
        internal override void EngineEnabled() { if (playOnAwake && clip != null && !playing) Play(); }
    }
}
