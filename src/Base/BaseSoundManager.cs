/*
 * Singleton audio manager that plays one music track on the object's own AudioSource and effects
 * on a pool of child AudioSources capped at maxConcurrentEffects. Music changes run as coroutines
 * started by name, so StopCoroutine with the same names can cancel a fade before the next one
 * starts. Update eases AudioListener.volume toward masterVolume, or toward zero while master is
 * muted, at one unit per real second. The effects dictionary records what each pooled source last
 * played, and PlaySound uses that for group and priority.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace Base
{
    public abstract class BaseSoundManager<T> : BaseSingleton<T> where T : BaseSoundManager<T>
    {
        [HideInInspector] public float masterVolume = 1;
        /// <summary>
        /// Upper bound on pooled effect sources; once it is reached, a new effect must reuse or
        /// take over an existing one.
        /// </summary>
        [HideInInspector] public int maxConcurrentEffects = 3;

        protected bool muteMusic;
        protected bool muteEffects;
        protected bool muteMaster;
        /// <summary>
        /// The volume currently applied to AudioListener. It starts at 0, so audio fades in from
        /// silence toward masterVolume after start.
        /// </summary>
        protected float realVolume;

        protected AudioSource musicAudioSource;
        /// <summary>
        /// The key is a pooled source; the value is the element last assigned to it.
        /// </summary>
        protected Dictionary<AudioSource, BaseAudioElement> effectsAudioSources;


        // Base Methods //////////////////////////////////////////////////////////////////////////////////////////////


        #region Base Methods

        protected BaseSoundManager()
        {
        }


        protected override void Awake()
        {
            base.Awake();

            musicAudioSource = GetComponent<AudioSource>();
            effectsAudioSources = new Dictionary<AudioSource, BaseAudioElement>();

            // An AudioSource already on the object is reused for music, and one is added only if
            // none exists.
            if (musicAudioSource == null)
            {
                musicAudioSource = gameObject.AddComponent<AudioSource>();
            }
        }


        protected virtual void Update()
        {
            if (muteMaster)
            {
                // The change is limited to Time.unscaledDeltaTime per frame, so a drop from 1 to 0
                // takes one real second, even while Time.timeScale is 0.
                if (realVolume > 0)
                {
                    realVolume -= Time.unscaledDeltaTime;
                    realVolume = Mathf.Clamp(realVolume, 0, 1);

                    AudioListener.volume = realVolume;
                }
            }
            else if (realVolume < masterVolume)
            {
                realVolume += Time.unscaledDeltaTime;
                realVolume = Mathf.Clamp(realVolume, 0, 1);

                AudioListener.volume = realVolume;
            }
            else if (realVolume > masterVolume)
            {
                realVolume -= Time.unscaledDeltaTime;
                realVolume = Mathf.Clamp(realVolume, 0, 1);

                AudioListener.volume = realVolume;
            }
        }

        #endregion Base Methods


        // Mute //////////////////////////////////////////////////////////////////////////////////////////////////////


        #region Mute

        public virtual void MuteMaster(bool mute, bool immediate = false)
        {
            muteMaster = mute;

            if (immediate)
            {
                // An immediate mute silences at once, but unmuting later still fades back up
                // through Update.
                realVolume = 0;
                AudioListener.volume = 0;
            }
        }


        public virtual void MuteMusic(bool mute)
        {
            muteMusic = mute;

            if (mute)
            {
                musicAudioSource.volume = 0;
            }
            else
            {
                // Unmuting restores the volume of the last element passed to PlayMusic, not
                // whatever value the source had before.
                musicAudioSource.volume = lastMusicVolume;
            }
        }


        public virtual void MuteEffects(bool mute)
        {
            // This only blocks new effects in PlaySound; sounds already playing continue.
            muteEffects = mute;
        }

        #endregion Mute


        // Music /////////////////////////////////////////////////////////////////////////////////////////////////////


        #region Music

        protected float lastMusicVolume = 1;
        public virtual void PlayMusic(BaseAudioElement audioElement)
        {
            // A null clip is ignored, and so is a request for the clip already playing, so calling
            // this every frame does not restart the track.
            if (audioElement.audioClip != null && (musicAudioSource.clip != audioElement.audioClip || !musicAudioSource.isPlaying))
            {
                lastMusicVolume = audioElement.volume;

                // Any fade in flight is stopped first, so a new request cancels the old transition
                // rather than running alongside it.
                StopCoroutine("ChangeMusic");
                StopCoroutine("FadeOutMusic");
                StopCoroutine("FadeInMusic");

                // A playing track is faded out before the new one fades in; from silence, the new
                // track fades straight in.
                if (musicAudioSource.isPlaying)
                {
                    StartCoroutine("ChangeMusic", audioElement);
                }
                else
                {
                    StartCoroutine("FadeInMusic", audioElement);
                }
            }
        }


        protected virtual IEnumerator FadeOutMusic()
        {
            // Steps down by 10% of the starting volume every 0.1 real seconds, about one second in
            // total: from 0.8, each step removes 0.08.
            float delta = musicAudioSource.volume;
            while (musicAudioSource.isPlaying && musicAudioSource.volume > 0)
            {
                musicAudioSource.volume -= delta*0.1f;
                yield return new WaitForSecondsRealtime(0.1f);
            }

            // The fade ends at exactly zero with the source stopped, whatever the loop left.
            musicAudioSource.volume = 0;
            musicAudioSource.Stop();
        }


        protected virtual IEnumerator ChangeMusic(BaseAudioElement changeMusicData)
        {
            yield return StartCoroutine("FadeOutMusic");
            yield return StartCoroutine("FadeInMusic", changeMusicData);
        }


        protected virtual IEnumerator FadeInMusic(BaseAudioElement changeMusicData)
        {
            musicAudioSource.clip = changeMusicData.audioClip;
            musicAudioSource.loop = changeMusicData.loop;
            musicAudioSource.Play();
            // The clip starts silent and rises by a tenth of the target volume every 0.1 real
            // seconds: a target of 0.5 rises 0.05 per step.
            musicAudioSource.volume = 0;


            float delta = changeMusicData.volume;
            // Muting music mid-fade ends the loop, and the final assignment then leaves the volume
            // at 0.
            while (!muteMusic && musicAudioSource.isPlaying && musicAudioSource.volume < changeMusicData.volume)
            {
                musicAudioSource.volume += delta*0.1f;
                yield return new WaitForSecondsRealtime(0.1f);
            }

            musicAudioSource.volume = muteMusic ? 0 : changeMusicData.volume;
        }


        /// <summary>
        /// Cancels any change in progress and fades the current music out.
        /// </summary>
        public virtual void StopMusic()
        {
            StopCoroutine("ChangeMusic");
            StopCoroutine("FadeOutMusic");
            StopCoroutine("FadeInMusic");

            StartCoroutine("FadeOutMusic");
        }

        #endregion Music


        // Sound /////////////////////////////////////////////////////////////////////////////////////////////////////


        #region Sound

        public virtual void PlaySound(BaseAudioElement audioElement)
        {
            // Effects that are muted, missing or at zero volume are skipped entirely.
            if (!muteEffects && audioElement != null && audioElement.audioClip != null && audioElement.volume > 0)
            {
                AudioSource source = null;
                int minPrio = int.MaxValue;
                // The first source that is idle, or whose element shares the new sound's group, is
                // taken, so a new sound in a group can replace that group's current one instead of
                // layering.
                foreach (KeyValuePair<AudioSource, BaseAudioElement> pair in effectsAudioSources)
                {
                    if (source == null)
                    {
                        if (!pair.Key.isPlaying || pair.Value.group == audioElement.group)
                        {
                            source = pair.Key;
                        }

                        minPrio = Mathf.Min(minPrio, pair.Value.priority);
                    }
                }

                // With no such source, the pool grows if it is under the cap. Otherwise a source
                // whose element has the lowest priority is taken, but only if that priority is not
                // above the new sound's. Example: with priorities 1, 2 and 5 playing, a new
                // priority-2 sound takes the priority-1 source, and a priority-0 sound is dropped.
                if (source == null)
                {
                    if (effectsAudioSources.Count < maxConcurrentEffects)
                    {
                        GameObject newSource = new GameObject("AudioSource");
                        newSource.transform.SetParent(transform);
                        source = newSource.AddComponent<AudioSource>();
                        effectsAudioSources.Add(source, audioElement);
                    }
                    else if (minPrio <= audioElement.priority)
                    {
                        foreach (KeyValuePair<AudioSource, BaseAudioElement> pair in effectsAudioSources)
                        {
                            if (source == null && pair.Value.priority == minPrio)
                            {
                                source = pair.Key;
                            }
                        }
                    }
                }

                if (source != null)
                {
                    source.Stop();
                    // The new element is recorded against the source, so later calls see its group
                    // and priority.
                    effectsAudioSources[source] = audioElement;
                    source.volume = audioElement.volume;
                    source.loop = audioElement.loop;
                    source.clip = audioElement.audioClip;
                    source.Play();
                }
            }
        }


        public virtual void StopSound(BaseAudioElement audioElement)
        {
            if(audioElement != null && audioElement.audioClip != null)
            {
                foreach(KeyValuePair<AudioSource, BaseAudioElement> pair in effectsAudioSources)
                {
                    // Matches by clip, so every pooled source playing that clip is stopped,
                    // whichever element started it.
                    if(pair.Key.clip == audioElement.audioClip && pair.Key.isPlaying)
                    {
                        pair.Key.Stop();
                    }
                }
            }
        }


        public virtual void StopAllSounds()
        {
            foreach (KeyValuePair<AudioSource, BaseAudioElement> pair in effectsAudioSources)
            {
                if (pair.Key.isPlaying)
                {
                    pair.Key.Stop();
                }
            }
        }


        public virtual bool IsPlayingSound(BaseAudioElement audioElement)
        {
            if (audioElement != null && audioElement.audioClip != null)
            {
                foreach (KeyValuePair<AudioSource, BaseAudioElement> pair in effectsAudioSources)
                {
                    if (pair.Key.clip == audioElement.audioClip && pair.Key.isPlaying)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion  Sound
    }
}
