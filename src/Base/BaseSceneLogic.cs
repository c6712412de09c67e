/*
 * Caches the state, sound and input manager singletons in Awake so derived scene scripts can use
 * these protected fields.
 */
using UnityEngine;

namespace Base {
    public class BaseSceneLogic : BaseMonoBehaviour {

        // cache access
	    protected Game.StateManager stateManager;
        protected Game.SoundManager soundManager;
        protected Game.InputManager inputManager;	
	
		/// <summary>
		/// Overrides must call base.Awake, or the three manager fields stay null.
		/// </summary>
		protected virtual void Awake() {
            stateManager = Game.StateManager.instance;
            soundManager = Game.SoundManager.instance;
            inputManager = Game.InputManager.instance;
        }
    }
}
