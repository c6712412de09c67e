/*
 * Checks the shared managers: adding a scene logic object brings up one StateManager, SoundManager
 * and InputManager, each reachable through its instance field. A duplicate StateManager is
 * removed, and the originals outlive a single-mode scene load. The other tests cover pausing,
 * delayed loads with transitions, additive loads and input groups. Timings are counted through
 * Engine.Step(n, 0.1f), read as n frames of 0.1 seconds each.
 */
using System;
using Base;
using Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class ManagerTests : EngineTest
    {
        [Fact]
        public void Managers_are_created_once_and_survive_a_scene_load()
        {
            GameObject level = new GameObject("Level");
            level.AddComponent<BaseSceneLogic>();
            // The test only adds BaseSceneLogic, so the manager found here must have been created
            // as a result of that component.
            StateManager state = Object.FindObjectOfType<StateManager>();
            Assert.Equal("StateManager", state.gameObject.name);
            Assert.Same(state, StateManager.instance);
            Assert.Same(Object.FindObjectOfType<SoundManager>(), SoundManager.instance);
            Assert.Same(Object.FindObjectOfType<InputManager>(), InputManager.instance);

            GameObject second = new GameObject("Second");
            second.AddComponent<StateManager>();
            // A single-mode load unloads the current scene, so objects that belong only to it are
            // expected to be gone after the next frame.
            SceneManager.LoadSceneAsync("Next", LoadSceneMode.Single);
            Engine.Step();

            // Unity's overloaded == reports destroyed objects as null, which is how these checks
            // detect removal.
            Assert.True(second == null);
            Assert.True(level == null);
            Assert.True(state != null);
            Assert.Same(state, StateManager.instance);
        }

        [Fact]
        public void Pause_stops_time_and_restores_the_scale_it_had()
        {
            // A non-default scale is set first so the test can tell that unpausing restores the
            // saved value rather than resetting it to 1.
            Time.timeScale = 0.5f;
            StateManager.instance.Pause(true);
            Assert.Equal(0f, Time.timeScale);
            StateManager.instance.TogglePause();
            Assert.Equal(0.5f, Time.timeScale);
            Assert.False(StateManager.instance.paused);
        }

        [Fact]
        public void Pausing_twice_keeps_the_saved_scale()
        {
            StateManager.instance.Pause(true);
            // The second Pause(true) must not save the already zero time scale, or the unpause
            // below would leave time stopped.
            StateManager.instance.Pause(true);
            StateManager.instance.Pause(false);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void LoadScene_waits_plays_the_transitions_then_replaces_the_scene()
        {
            StateManager state = StateManager.instance;
            GameObject plain = new GameObject("Plain");
            BaseTransition faded = Add<SpriteRenderer>("Faded").gameObject.AddComponent<BaseTransition>();
            faded.transitionOutTime = 1f;
            bool loaded = false;
            // The 0.5 delay ends after five 0.1 steps, so the callback has not run after three
            // steps but has run after five. The scene must still be Start one second later, while
            // the faded transition, whose out time is 1, is playing.
            state.LoadScene("Level2", true, true, () => loaded = true, 0.5f, 0.3f);

            Engine.Step(3, 0.1f);
            Assert.False(loaded);
            Engine.Step(2, 0.1f);
            Assert.True(loaded);
            Assert.True(faded.onTransitionOut);
            Engine.Step(5, 0.1f);
            Assert.Equal("Start", SceneManager.GetActiveScene().name);
            Engine.Step(7, 0.1f);

            Assert.Equal("Level2", SceneManager.GetActiveScene().name);
            Assert.True(plain == null);
            Assert.True(faded == null);
            Assert.True(state != null);

            // A one-second Menu load is followed at once by an undelayed Level3 load, and Level3
            // is expected to be active within half a second.
            state.LoadScene("Menu", true, false, null, 0f, 1f);
            Engine.Step();
            state.LoadScene("Level3", true, false, null, 0f, 0f);
            Engine.Step(5, 0.1f);
            Assert.Equal("Level3", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void An_additive_load_keeps_the_scene_and_its_objects()
        {
            BaseTransition faded = Add<SpriteRenderer>("Faded").gameObject.AddComponent<BaseTransition>();
            bool loaded = false;
            // The false second argument makes this an additive load: no transition plays, the
            // faded object survives and Start stays the active scene.
            StateManager.instance.LoadScene("Hud", false, true, () => loaded = true, 0f, 0f);
            Engine.Step(5, 0.1f);

            Assert.True(loaded);
            Assert.False(faded.onTransitionOut);
            Assert.True(faded != null);
            Assert.Equal("Start", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void Only_group_zero_and_the_top_group_react_to_input()
        {
            InputManager input = InputManager.instance;
            Func<int, BaseInputListener> listener = group =>
            {
                BaseInputListener l = Add<BaseInputListener>("Listener");
                l.inputGroup = group;
                return l;
            };
            BaseInputListener low = listener(0), middle = listener(1), top = listener(2);
            // A frame is stepped after each change so that the top group can be computed again
            // before it is read.
            Engine.Step();
            Assert.Equal(2, input.topGroup);
            // Group 0 reacts even when it is not the top group, while group 1 is shut out until
            // group 2 has no enabled listener.
            Assert.True(low.ShouldReactToInput());
            Assert.False(middle.ShouldReactToInput());
            Assert.True(top.ShouldReactToInput());

            top.enabled = false;
            Engine.Step();
            Assert.Equal(1, input.topGroup);
            Assert.True(middle.ShouldReactToInput());

            Object.Destroy(middle.gameObject);
            Engine.Step();
            Assert.Equal(0, input.topGroup);
        }
    }
}
