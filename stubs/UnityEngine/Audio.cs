// Stands in for Unity's audio: no sound is played, sources keep their state and run on unscaled time, as shared/ENGINE.md sets out. It is not the engine.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        float _volume = 1f;
        float playedTime;

        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        public float volume { get => _volume; set => _volume = Mathf.Clamp(value, 0, 1); }

        public void Play()
        {
            isPlaying = clip != null;
            playedTime = 0;
        }

        public void Stop() => isPlaying = false;

        // A source that is not looping stops when its clip's length has played
        internal void Advance(float unscaledSeconds)
        {
            playedTime += unscaledSeconds;
            if (isPlaying && !loop && playedTime >= clip.length) isPlaying = false;
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }
}

namespace UnityEngine.Audio
{
    // Only the namespace is used (BasePlayer imports it)
    public class AudioMixer : Object { }
}
