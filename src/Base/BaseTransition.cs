/*
 * Fades the object's alpha in or out with a coroutine started by name: it waits the configured
 * delay, then lerps over the configured time. StartTransition stops any running fade before
 * starting the next one and sets the two flags, which the coroutine clears when it ends. A fade-in
 * aims for the alpha read in Awake, so Awake must run first. A fade-out ends by destroying or
 * deactivating the object.
 */
using UnityEngine;
using System.Collections;

namespace Base
{
    /// <summary>
    /// Fades the object in (activating it) or out (deactivating or destroying it) after a wait.
    /// Starting one transition ends the other.
    /// </summary>
    public class BaseTransition : BaseMonoBehaviour
    {
        public float transitionInWait;
        public float transitionInTime = 0.5f;
        public float transitionOutWait;
        public float transitionOutTime = 0.5f;
        public bool transitionOutDestroy;

        [HideInInspector] public bool onTransitionIn;
        [HideInInspector] public bool onTransitionOut;

        protected float awakeAlpha = 1f;

        protected virtual void Awake()
        {
            awakeAlpha = GetColorAlpha();
        }

        public virtual void StartTransitionIn()
        {
            // The object is activated first, because an inactive object's coroutines are stopped.
            gameObject.SetActive(true);
            StartTransition(true);
        }

        public virtual void StartTransitionOut()
        {
            StartTransition(false);
        }

        protected virtual void StartTransition(bool transitionIn)
        {
            StopCoroutine("Transition");
            onTransitionIn = transitionIn;
            onTransitionOut = !transitionIn;
            StartCoroutine("Transition", transitionIn);
        }

        protected virtual IEnumerator Transition(bool transitionIn)
        {
            if (transitionIn)
            {
                // Only a fade-in jumps to transparent before the wait. A fade-out starts from the
                // current alpha, which may be part way through an interrupted fade-in.
                SetColorAlpha(0f, false);
            }
            yield return new WaitForSeconds(transitionIn ? transitionInWait : transitionOutWait);

            float time = transitionIn ? transitionInTime : transitionOutTime;
            float from = GetColorAlpha();
            float to = transitionIn ? awakeAlpha : 0f;
            // With a time of 0.5 and 0.1 s frames, the steps go 0, 20, 40 percent of the way and
            // on. The loop can stop short of the end, so the line after sets the end value
            // exactly. Time.deltaTime is scaled, so a timeScale of 0 holds the fade.
            for (float t = 0; t < time; t += Time.deltaTime)
            {
                SetColorAlpha(Mathf.Lerp(from, to, t / time), false);
                yield return null;
            }
            SetColorAlpha(to, false);
            onTransitionIn = false;
            onTransitionOut = false;

            if (!transitionIn)
            {
                if (transitionOutDestroy)
                {
                    Destroy(gameObject);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
