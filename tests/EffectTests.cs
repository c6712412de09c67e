/*
 * Drives the effect, transition, floating text, fill bar and HUD helpers through Engine.Step and
 * checks what they leave on renderers, graphics and transforms. Each test builds its objects,
 * advances time in frames, mostly of 0.1 s, and asserts on alpha, colors, positions, scales,
 * angles and active state between steps. The expectations at a given step count are sums of those
 * frames, traced against the times the test sets. Destroyed objects are checked by comparing with
 * null after a Step, since Engine carries out queued destroys inside Step.
 */
using System;
using System.Collections.Generic;
using Base;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class EffectTests : EngineTest
    {
        /// <summary>
        /// Captures the four values the effects may change (sprite alpha, world position, scale and
        /// Euler angles), so one tuple comparison shows whether an effect changed anything and
        /// whether Stop put all four back.
        /// </summary>
        static (float, Vector3, Vector3, Vector3) State(GameObject g) => (g.GetComponent<SpriteRenderer>().color.a, g.transform.position, g.transform.localScale, g.transform.localEulerAngles);

        [Fact]
        public void An_effect_runs_its_count_then_restores_and_calls_the_end_function()
        {
            GameObject g = Add<SpriteRenderer>("Sprite").gameObject;
            bool ended = false;
            BaseSimpleEffects.StartEffect(g, BaseSimpleEffects.EffectType.spinZ, 2, 0.5f, () => ended = true);
            Engine.Step(2, 0.1f);
            // After two 0.1 s frames the object has turned 144 degrees: 0.2 s of a 0.5 s spin is
            // 0.2 / 0.5 × 360.
            Assert.Equal(144f, g.transform.localEulerAngles.z, 3);
            Engine.Step(4, 0.1f);
            // At 0.6 s the two 0.5 s spins, 1 s in all, are not over yet.
            Assert.False(ended);
            Engine.Step(7, 0.1f);
            // By 1.3 s they are, and the end function has run.
            Assert.True(ended);
            // Finishing puts the rotation back to its starting zero instead of leaving it where
            // the last frame turned it.
            Assert.Equal(Vector3.zero, g.transform.localEulerAngles);
        }

        [Theory]
        [InlineData(BaseSimpleEffects.EffectType.fadein)]
        [InlineData(BaseSimpleEffects.EffectType.fadeout)]
        [InlineData(BaseSimpleEffects.EffectType.flash)]
        [InlineData(BaseSimpleEffects.EffectType.pulse)]
        [InlineData(BaseSimpleEffects.EffectType.spinX)]
        [InlineData(BaseSimpleEffects.EffectType.spinY)]
        [InlineData(BaseSimpleEffects.EffectType.shake)]
        public void An_endless_effect_changes_the_object_until_Stop_restores_it(BaseSimpleEffects.EffectType type)
        {
            // A position off the origin makes the restore check compare against a value other than
            // the default.
            GameObject g = Add<SpriteRenderer>("Sprite", new Vector3(1f, 2f, 3f)).gameObject;
            var original = State(g);
            // A count of 0 keeps the effect running, so only Stop ends it.
            BaseSimpleEffects effect = BaseSimpleEffects.StartEffect(g, type, 0, 1f);
            Engine.Step(3, 0.1f);
            // Whatever the effect type, 0.3 s must change at least one of the four tracked values.
            Assert.NotEqual(original, State(g));
            effect.Stop();
            // Stop restores all four at once, with no further frame.
            Assert.Equal(original, State(g));
        }

        [Fact]
        public void An_effect_can_start_by_itself()
        {
            BaseSimpleEffects effect = Add<SpriteRenderer>("Sprite").gameObject.AddComponent<BaseSimpleEffects>();
            // With autoStart set, the fade begins on its own during the frames, with no
            // StartEffect call.
            effect.autoStart = true;
            effect.autoStartEffect = BaseSimpleEffects.EffectType.fadeout;
            Engine.Step(5, 0.1f);
            // Five 0.1 s frames leave the alpha part of the way down; the loose 0.4 to 0.6 range
            // checks that it is fading, not its exact curve.
            Assert.InRange(effect.GetColorAlpha(), 0.4f, 0.6f);
        }

        [Fact]
        public void Transitions_fade_in_and_out_and_return_their_time()
        {
            Image image = Add<Image>("Panel");
            // An alpha of 0.8 rather than 1 shows that the fade in returns to the graphic's own
            // alpha, not to full opacity.
            image.color = new Color(1f, 1f, 1f, 0.8f);
            GameObject g = image.gameObject;
            BaseTransitionUI transition = g.AddComponent<BaseTransitionUI>();
            transition.transitionInWait = 0.2f;
            // The object starts hidden; TransitionIn below both shows it and starts the fade.
            g.SetActive(false);

            // The 0.7 returned is the 0.2 s wait plus the 0.5 s fade that TransitionOut returns
            // later.
            Assert.Equal(0.7f, g.TransitionIn(), 4);
            Assert.True(g.activeSelf && g.IsOnTransitionIn());
            // The fade in starts from an alpha of 0 as soon as it is called.
            Assert.Equal(0f, image.color.a);
            Engine.Step(4, 0.1f);
            // At 0.4 s the 0.2 s wait is over and the alpha lies between 0 and 0.8.
            Assert.InRange(image.color.a, 0.1f, 0.7f);
            Engine.Step(5, 0.1f);
            Assert.False(g.IsOnTransitionIn());
            // At 0.9 s, past the 0.7 s total, the transition is over and the alpha is exactly 0.8
            // again.
            Assert.Equal(0.8f, image.color.a);

            Assert.Equal(0.5f, g.TransitionOut());
            Assert.True(g.IsOnTransitionOut());
            Engine.Step(7, 0.1f);
            // 0.7 s covers the 0.5 s fade out; the object ends inactive with its alpha at 0.
            Assert.False(g.activeSelf || g.IsOnTransitionOut());
            Assert.Equal(0f, image.color.a);

            g.TransitionIn();
            Engine.Step();
            // Removing during a fade in ends that fade and returns the fade-out time, 0.5.
            Assert.Equal(0.5f, g.RemoveWithTransition(true, false));
            Assert.False(g.IsOnTransitionIn());
            Engine.Step(7, 0.1f);
            // The comparison with null turns true once the object is destroyed, here within 0.7 s
            // of frames after a 0.5 s fade.
            Assert.True(g == null);
        }

        [Fact]
        public void Without_a_transition_objects_just_show_hide_or_go()
        {
            GameObject g = new GameObject("Plain");
            // With no transition component, TransitionOut returns 0 and hides the object at once.
            Assert.Equal(0f, g.TransitionOut());
            Assert.False(g.activeSelf);
            Assert.Equal(0f, g.TransitionIn());
            Assert.True(g.activeSelf);
            // With no transition, false as the second argument leaves the object alive after a
            // frame, while true destroys it on the next Step.
            g.RemoveWithTransition(true, false);
            Engine.Step();
            Assert.True(g != null);
            g.RemoveWithTransition(true, true);
            Engine.Step();
            Assert.True(g == null);
        }

        [Fact]
        public void BaseQuick_shows_and_removes_everything_under_a_parent_and_returns_the_longest_time()
        {
            GameObject parent = new GameObject("Parent"), outside = Add<SpriteRenderer>("Outside").gameObject;
            outside.AddComponent<BaseTransition2D>();
            BaseTransition2D[] children = new BaseTransition2D[2];
            for (int i = 0; i < 2; i++)
            {
                children[i] = Add<SpriteRenderer>("Child").gameObject.AddComponent<BaseTransition2D>();
                children[i].transform.SetParent(parent.transform);
                // The two children fade for 1 s and 2 s, so the longest time is 2.
                children[i].transitionInTime = children[i].transitionOutTime = i + 1;
            }
            // The call returns that longest time and starts each child under parent, but not the
            // object outside it, though it has a transition too.
            Assert.Equal(2f, BaseQuick.ShowAllWithTransition(parent));
            Assert.True(children[0].onTransitionIn && children[1].onTransitionIn);
            Assert.False(outside.IsOnTransitionIn());

            Assert.Equal(2f, BaseQuick.RemoveAllWithTransition(parent));
            Assert.True(children[1].onTransitionOut);
            // 21 frames of 0.1 s make 2.1 s, past the longest 2 s fade; both children are gone
            // while parent and the outside object remain.
            Engine.Step(21, 0.1f);
            Assert.True(children[0] == null && children[1] == null);
            Assert.True(parent != null && outside != null);
        }

        [Fact]
        public void Child_helpers_hide_show_and_remove_every_child()
        {
            GameObject parent = new GameObject("Parent");
            List<GameObject> children = new List<GameObject>();
            for (int i = 0; i < 3; i++)
            {
                children.Add(new GameObject("Child"));
                children[i].transform.SetParent(parent.transform);
            }
            // ActivateChilds sets the active state of each child, not of parent itself.
            parent.ActivateChilds(false);
            Assert.True(children.TrueForAll(c => !c.activeSelf));
            parent.ActivateChilds(true);
            Assert.True(children.TrueForAll(c => c.activeSelf));
            // The children are destroyed on the next Step, which also removes them from parent's
            // child list, so childCount falls to 0.
            parent.RemoveChilds();
            Engine.Step();
            Assert.Equal(0, parent.transform.childCount);
            Assert.True(children.TrueForAll(c => c == null) && parent != null);
        }

        [Fact]
        public void Floating_texts_show_travel_then_remove_themselves()
        {
            Camera cam = Add<Camera>("Camera");
            // A tilted camera shows whether the 3D text copies its angles.
            cam.transform.localEulerAngles = new Vector3(10f, 20f, 0f);
            BaseFloatingText text3D = Add<TextMesh>("Text", new Vector3(0f, 0f, 1f)).gameObject.AddComponent<BaseFloatingText>();
            text3D.gameObject.AddComponent<BaseTransition>();
            BaseFloatingText2D text2D = Add<TextMesh>("Text2D", new Vector3(0f, 0f, 1f)).gameObject.AddComponent<BaseFloatingText2D>();
            text2D.gameObject.AddComponent<BaseTransition2D>();
            text3D.text = text2D.text = "+10";
            text3D.fontSize = text2D.fontSize = 20;
            text3D.color = text2D.color = Color.red;
            text3D.travelTime = text2D.travelTime = 1f;
            text3D.speedY = text2D.speedY = 2f;
            // Only the 3D text gets a z speed.
            text3D.speedZ = 2f;

            // One frame copies the text, size and color onto each TextMesh.
            Engine.Step(0.1f);
            foreach (TextMesh mesh in new[] { text3D.GetComponent<TextMesh>(), text2D.GetComponent<TextMesh>() })
            {
                Assert.Equal("+10", mesh.text);
                Assert.Equal(20, mesh.fontSize);
                Assert.Equal(Color.red, mesh.color);
            }
            // The 3D text takes the camera's Euler angles, (10, 20, 0).
            Assert.Equal(cam.transform.localEulerAngles, text3D.transform.localEulerAngles);
            Engine.Step(12, 0.1f);
            // After 1.3 s both have moved for their 1 s travel time: y goes to 2 × 1 = 2, the 3D
            // text's z goes from 1 to 1 + 2 = 3, and the 2D text's z stays 1.
            Assert.Equal(new Vector3(0f, 2f, 3f).ToString(), text3D.transform.position.ToString());
            Assert.Equal(new Vector3(0f, 2f, 1f).ToString(), text2D.transform.position.ToString());

            Engine.Step(12, 0.1f);
            // By 2.5 s both texts have removed themselves.
            Assert.True(text3D == null && text2D == null);
        }

        [Fact]
        public void Fill_bars_scale_follow_and_show_on_their_parent()
        {
            Camera cam = Add<Camera>("Camera");
            // These (30, 0, 0) angles reappear on the 3D bar's parent below.
            cam.transform.localEulerAngles = new Vector3(30f, 0f, 0f);
            GameObject target = new GameObject("Target"), holder = new GameObject("Holder");
            target.transform.position = new Vector3(3f, 1f, 0f);
            BaseFillBar bar3D = NewBar<BaseFillBar>();
            BaseFillBar2D bar2D = NewBar<BaseFillBar2D>();

            bar3D.percent = 1.5f;
            bar2D.percent = 0.25f;
            // A percent above 1 is held at 1.
            Assert.Equal(1f, bar3D.percent);
            // The percent becomes the bar's x scale; y and z stay 1.
            Assert.Equal(new Vector3(0.25f, 1f, 1f), bar2D.transform.localScale);
            bar3D.percent = 0.5f;
            Assert.Equal(new Vector3(0.5f, 1f, 1f), bar3D.transform.localScale);

            bar3D.FollowObject(target, new Vector3(0f, 1f, 0f));
            bar2D.FollowObject(target, new Vector2(0f, -1f));
            Engine.Step();
            // Following puts the bar's parent at the target plus the offset: (3, 1, 0) + (0, 1, 0)
            // = (3, 2, 0), and the 2D bar's (0, -1) offset gives (3, 0, 0).
            Assert.Equal(new Vector3(3f, 2f, 0f), bar3D.transform.parent.position);
            Assert.Equal(new Vector3(3f, 0f, 0f), bar2D.GetParent().transform.position);
            Assert.Equal(cam.transform.localEulerAngles, bar3D.transform.parent.localEulerAngles);

            bar2D.SetBarColor(Color.green);
            Assert.Equal(Color.green, bar2D.GetComponent<SpriteRenderer>().color);
            bar3D.Show(false);
            // Show(false) hides the bar's parent object, not just the bar.
            Assert.False(bar3D.transform.parent.gameObject.activeSelf);
            bar2D.SetParent(holder);
            // IsChildOf is also true for the holder itself, so this checks that the bar's parent
            // is the holder or under it.
            Assert.True(bar2D.GetParent().transform.IsChildOf(holder.transform));
            bar2D.Delete();
            Engine.Step();
            // Delete destroys the bar on the next Step and leaves the holder.
            Assert.True(bar2D == null && holder != null);
        }

        /// <summary>
        /// Each bar gets its own parent, which the bar classes move, turn and hide, and a
        /// SpriteRenderer for its color.
        /// </summary>
        static T NewBar<T>() where T : Component
        {
            GameObject bar = new GameObject("Bar");
            bar.transform.SetParent(new GameObject("BarParent").transform);
            bar.AddComponent<SpriteRenderer>();
            return bar.AddComponent<T>();
        }

        [Fact]
        public void Hud_counters_count_toward_their_value_and_show_the_lives()
        {
            BaseCounterLabelUI counter = Add<Text>("Coins").gameObject.AddComponent<BaseCounterLabelUI>();
            Text label = counter.GetComponent<Text>();
            // Before any frame the label already reads 0.
            Assert.Equal("0", label.text);
            counter.count = 100;
            // A time scale of 0 stops scaled time only; the counter, on unscaled time by default,
            // still counts: 50 after 0.05 s and the full 100 after another 0.1 s.
            Time.timeScale = 0f;
            Engine.Step(0.05f);
            Assert.Equal("50", label.text);
            Engine.Step(0.1f);
            Assert.Equal("100", label.text);
            counter.useScaledTime = true;
            counter.count = 200;
            Engine.Step(0.1f);
            // On scaled time with the scale still 0, the label stays at 100 though the target is
            // 200.
            Assert.Equal("100", label.text);
            counter.useScaledTime = false;
            counter.step = 10;
            counter.count = 101;
            Engine.Step(3, 0.04f);
            // Counting in steps of 10 from 100 ends exactly on 101 within 0.12 s instead of
            // passing it.
            Assert.Equal("101", label.text);

            BaseLivesCounterUI lives = new GameObject("Lives").AddComponent<BaseLivesCounterUI>();
            lives.activeLife = new Sprite();
            lives.inactiveLife = new Sprite();
            lives.lifeImages = new List<Image>();
            for (int i = 0; i < 4; i++) lives.lifeImages.Add(Add<Image>("Life"));
            Engine.Step();
            // After the first frame three of the four images show the active sprite.
            Assert.Equal(3, lives.lifeImages.FindAll(image => image.sprite == lives.activeLife).Count);
            lives.currentLives = 1;
            // Setting currentLives updates the images at once, with no frame: the first is active
            // and the other three are inactive.
            Assert.Same(lives.activeLife, lives.lifeImages[0].sprite);
            Assert.True(lives.lifeImages.GetRange(1, 3).TrueForAll(image => image.sprite == lives.inactiveLife));
        }
    }
}
