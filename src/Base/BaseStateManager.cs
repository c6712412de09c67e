/*
 * Singleton that owns game-wide pause, scene loading and a string-keyed stateData dictionary.
 * Pause freezes Time.timeScale and restores the previous scale on resume. LoadScene starts an
 * asynchronous load with activation held back. A coroutine then activates the scene after the
 * minimum time has passed, the load has reached Unity's 0.9 ready point, the optional callback has
 * run and any transition wait is over. A new LoadScene call replaces the tracked load and lets the
 * previous one activate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;


namespace Base
{
    public abstract class BaseStateManager<T> : BaseSingleton<T> where T : BaseStateManager<T>
    {
        public bool paused;
        public Dictionary<string, object> stateData = new Dictionary<string, object>();

        /// <summary>
        /// The time scale is saved on pause, so resuming restores slow motion or speed-up rather
        /// than forcing 1.
        /// </summary>
        private float unpausedTimeScale = 1;
        private AsyncOperation sceneLoadOperation;


        // Base Methods //////////////////////////////////////////////////////////////////////////////////////////////


        #region Base Methods

        protected BaseStateManager()
        {
        }

        #endregion Base Methods


        // Pause /////////////////////////////////////////////////////////////////////////////////////////////////////


        #region Pause

        public virtual void Pause(bool p)
        {
            // This guard matters: without it, a second Pause(true) would save the current 0 as the
            // unpaused scale, and resuming would leave time frozen.
            if (p != paused)
            {
                paused = p;

                if (paused)
                {
                    unpausedTimeScale = Time.timeScale;
                    Time.timeScale = 0;
                }
                else
                {
                    Time.timeScale = unpausedTimeScale;
                }
            }
        }


        public virtual void TogglePause()
        {
            Pause(!paused);
        }

        #endregion Pause


        // Load //////////////////////////////////////////////////////////////////////////////////////////////////////


        #region Load

        public virtual void LoadScene(string sceneName, bool removeCurrentScene, bool removeWithTransition, Action onLoadFunction, float waitAfterLoaded, float minLoadTime, bool useScaledTime = false)
        {
            // Stop all scene change operations, letting a held load activate so that it does not block this one
            StopCoroutine("WaitForSceneToLoad");
            if (sceneLoadOperation != null) sceneLoadOperation.allowSceneActivation = true;

            // Single mode replaces the loaded scenes and Additive keeps them; activation is held
            // so that WaitForSceneToLoad decides when the switch happens.
            AsyncOperation asyncOp = sceneLoadOperation = SceneManager.LoadSceneAsync(sceneName, removeCurrentScene ? LoadSceneMode.Single : LoadSceneMode.Additive);
            asyncOp.allowSceneActivation = false;

            // The arguments are bundled because a coroutine started by name accepts only one
            // parameter.
            SceneChangeData sceneChangeData = new SceneChangeData(asyncOp, removeCurrentScene, removeWithTransition, onLoadFunction, waitAfterLoaded, minLoadTime, useScaledTime);
            StartCoroutine("WaitForSceneToLoad", sceneChangeData);
        }


        /// <summary>
        /// Waits at least minLoadTime, then polls every 0.1 seconds. With useScaledTime these waits
        /// stop while Time.timeScale is 0, so a load requested during pause does not activate until
        /// resume; the default uses real time.
        /// </summary>
        protected virtual IEnumerator WaitForSceneToLoad(SceneChangeData sceneChangeData)
        {
            if(sceneChangeData.useScaledTime)
            {
                yield return new WaitForSeconds(sceneChangeData.minLoadTime);
            }
            else
            {
                yield return new WaitForSecondsRealtime(sceneChangeData.minLoadTime);
            }

            while (true)
            {
                // With activation disallowed, Unity reports progress up to 0.9 and holds there, so
                // 0.9 means ready to activate.
                if (sceneChangeData.asyncOperation.progress >= 0.9f)
                {
                    if (sceneChangeData.onLoadFunction != null)
                    {
                        sceneChangeData.onLoadFunction();
                    }

                    float time = 0;
                    // The transition applies only when the current scene is replaced. The wait is
                    // the longer of its duration and waitAfterLoaded: 0.5 and 1 give 1 second.
                    if (sceneChangeData.removeCurrentScene && sceneChangeData.removeWithTransition)
                    {
                        time = BaseQuick.RemoveAllWithTransition();
                    }
                    if (sceneChangeData.useScaledTime)
                    {
                        yield return new WaitForSeconds(Mathf.Max(time, sceneChangeData.waitAfterLoaded));
                    }
                    else
                    {
                        yield return new WaitForSecondsRealtime(Mathf.Max(time, sceneChangeData.waitAfterLoaded));
                    }

                    // Releasing activation completes the switch; the callback has already run
                    // before the new scene becomes active.
                    sceneChangeData.asyncOperation.allowSceneActivation = true;
                    break;
                }
                else
                {
                    if(sceneChangeData.useScaledTime)
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                    else
                    {
                        yield return new WaitForSecondsRealtime(0.1f);
                    }
                }
            }
        }


        /// <summary>
        /// Carries the settings of one LoadScene call into its coroutine.
        /// </summary>
        protected class SceneChangeData
        {
            public AsyncOperation asyncOperation;
            public bool removeCurrentScene = true;
            public bool removeWithTransition;
            public Action onLoadFunction;
            public float waitAfterLoaded;
            public float minLoadTime;
            public bool useScaledTime;

            public SceneChangeData(AsyncOperation asyncOperation, bool removeCurrentScene, bool removeWithTransition, Action onLoadFunction, float waitAfterLoaded, float minLoadTime, bool useScaledTime)
            {
                this.asyncOperation = asyncOperation;
                this.removeCurrentScene = removeCurrentScene;
                this.removeWithTransition = removeWithTransition;
                this.onLoadFunction = onLoadFunction;
                this.waitAfterLoaded = waitAfterLoaded;
                this.minLoadTime = minLoadTime;
                this.useScaledTime = useScaledTime;
            }
        }
        #endregion Load
    }
}
