/*
 * Marks an object as an input receiver. It registers with Game.InputManager on Start and raises
 * the manager's change flag whenever it is enabled, disabled or destroyed. On destroy it only
 * flags itself as toRemove and leaves the actual removal to the manager.
 */
using UnityEngine;
using Base;

namespace Base {
	public class BaseInputListener : MonoBehaviour {

		public int inputGroup = 0;
		[HideInInspector]
		public bool toRemove = false;
		public bool inputEnabled = true;

		protected virtual void Start()
		{
			Game.InputManager.instance.AddInputListener(this);
			Game.InputManager.inputListenerChanged = true;
		}

		protected virtual void OnEnable()
		{
			Game.InputManager.inputListenerChanged = true;
		}

		protected virtual void OnDisable()
		{
			Game.InputManager.inputListenerChanged = true;
		}

		protected virtual void OnDestroy()
		{
			toRemove = true;
			Game.InputManager.inputListenerChanged = true;
		}

		public virtual bool CanReceiveInput()
		{
			return inputEnabled && gameObject.activeInHierarchy && enabled;
		}

		public virtual bool ShouldReactToInput()
		{
			// Group 0 reacts whatever group is on top; any other group reacts only while it is the
			// manager's topGroup.
			return inputEnabled && gameObject.activeInHierarchy && enabled && (inputGroup == 0 || inputGroup == Game.InputManager.instance.topGroup);
		}
	}
}
