/*
 * Base class for engine tests: its constructor resets Engine's static state so that each test
 * starts empty, and its helpers build sounds and objects.
 */
using Base;
using UnityEngine;
using Xunit;

// The stand-in's state is static: tests run one at a time, each on a cleared engine
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class EngineTest
    {
        protected EngineTest()
        {
            Engine.Reset();
        }

        protected static BaseAudioElement Sound(float seconds, int group = 0, int priority = 0, float volume = 1f, bool loop = false)
        {
            // The clip has seconds × 1000 samples at 1000 Hz, so its length is the seconds asked
            // for: 2.5 gives 2500 / 1000.
            return new BaseAudioElement { audioClip = AudioClip.Create("clip", (int)(seconds * 1000), 1, 1000, false), group = group, priority = priority, volume = volume, loop = loop };
        }

        protected static T Add<T>(string name, Vector3 position = default) where T : Component
        {
            GameObject g = new GameObject(name);
            g.transform.position = position;
            return g.AddComponent<T>();
        }
    }
}
