// Stand-in for Unity's AudioSource and AudioClip: no sound; a source remembers what it played, how often, and for how long (unscaled time).
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip()
        {
        }

        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        AudioClip lastPlayed;
        int playCount;
        float playingUntil = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying => Time.unscaledTime < playingUntil;

        public void Play()
        {
            if (clip != null)
            {
                Played(clip, loop ? float.PositiveInfinity : Time.unscaledTime + clip.length);
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            // A null clip throws NullReferenceException here when clip.length is read; Unity's
            // PlayOneShot instead logs a warning and plays nothing.
            Played(clip, Math.Max(playingUntil, Time.unscaledTime + clip.length));
        }

        void Played(AudioClip played, float until)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            lastPlayed = played;
            playCount++;
            playingUntil = until;
        }

        internal override string Show() =>
            lastPlayed == null ? "played nothing" : $"played {lastPlayed.name} ({playCount}x){(isPlaying ? ", playing" : "")}";
    }
}
