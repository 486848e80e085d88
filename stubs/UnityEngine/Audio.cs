// Stand-in for Unity's audio (no sound output): AudioSource play state, AudioClip (name, length), AudioListener, AudioRolloffMode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

    // a host makes one with new AudioClip("name", seconds)
    public sealed class AudioClip : Object
    {
        public float length;
        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public int frequency = 44100;
        public int channels = 2;
        public int samples { get { return (int)(length * frequency); } }
        public bool isReadyToPlay { get { return true; } }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, minDistance = 1f, maxDistance = 500f, panLevel = 1f, dopplerLevel = 1f;
        public bool loop, mute, playOnAwake = true, ignoreListenerVolume, bypassEffects;
        public AudioRolloffMode rolloffMode;
        public int priority = 128;
        public float time;
        bool playing, paused;
        List<float> oneShots = new List<float>();

        public bool isPlaying { get { return playing || oneShots.Count > 0; } }

        public void Play()
        {
            if (clip == null) return;
            if (!paused) time = 0f;
            paused = false;
            playing = true;
        }
        /// <summary>
        /// The delay is ignored and playback starts at once, where Unity would first wait that many
        /// samples.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void Stop() { playing = paused = false; time = 0f; oneShots.Clear(); }
        public void Pause() { if (playing) { playing = false; paused = true; } }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) oneShots.Add(c.length); }

        internal override void OnAwake() { }
        internal override void OnEnabled() { if (playOnAwake && clip != null && !playing) Play(); }
        internal override void OnDisabled() { Stop(); }
        internal override void AfterClone(Dictionary<Object, Object> map) { playing = paused = false; time = 0f; oneShots = new List<float>(); }

        internal override void Tick()
        {
            if (AudioListener.pause) return;
            // Time advances a fixed 1/60 second per tick, times |pitch|, instead of following real
            // audio playback as in Unity, so a 2 s clip at pitch 1 stops after about 120 ticks.
            float dt = 1f / 60f * Mathf.Abs(pitch);
            for (int i = oneShots.Count - 1; i >= 0; i--)
                if ((oneShots[i] -= dt) <= 0f) oneShots.RemoveAt(i);
            if (!playing) return;
            time += dt;
            if (time < clip.length) return;
            if (loop && clip.length > 0f) time %= clip.length;
            else { playing = false; time = 0f; }
        }
    }
}
