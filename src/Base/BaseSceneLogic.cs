using UnityEngine;

namespace Base {
    public class BaseSceneLogic : BaseMonoBehaviour {

        // cache access
	    protected Game.StateManager stateManager;
        protected Game.SoundManager soundManager;
        protected Game.InputManager inputManager;	
	
		protected virtual void Awake() {
            stateManager = BaseSingleton<Game.StateManager>.instance;
            soundManager = BaseSingleton<Game.SoundManager>.instance;
            inputManager = BaseSingleton<Game.InputManager>.instance;
        }
    }
}
