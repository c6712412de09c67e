using UnityEngine.UI;
using UnityEngine;

namespace Base {

    /// <summary>
    /// Use this class to create animated counter that count to some value. It can be useful in UI and its usage is recommended for coin count in HUD.
    /// </summary>
    public class BaseCounterLabelUI : BaseMonoBehaviour {

		public bool useScaledTime;
		public int count;
        public int step = 1000;
		protected int showCount;		
		protected float showValue;

		protected Text text;

		protected virtual void Awake() {
			
			text = GetComponent<Text>();	
		}

		protected virtual void Update() {
			
			if(count != showCount) {
				// Moves at most step units per second; with step 1000, going from 0 to 500 takes
				// half a second.
				showCount = Mathf.RoundToInt(showValue = Mathf.MoveTowards(showValue, count, step * (useScaledTime ? Time.deltaTime : Time.unscaledDeltaTime)));				
				text.text = showCount.ToString();
			}
		}

		void OnEnable() {

			// Enabling snaps straight to count without animating.
			showValue = showCount = count;
			text.text = showCount.ToString();
		}
	}
}
