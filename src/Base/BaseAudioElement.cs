using UnityEngine;

namespace Base {

    /// <summary>
    /// Serializable class that can be drawn in the inspector. 
    /// </summary>
    [System.Serializable]
    public class BaseAudioElement {
		public bool loop;
		public int group;
		public int priority;
		public AudioClip audioClip;
        /// <summary>
        /// Defaults to full volume so a newly created element is audible.
        /// </summary>
        public float volume = 1f;
	}
}
