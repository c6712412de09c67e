/*
 * Shows a lives count as a row of images; setting currentLives switches each image between the
 * active and the inactive sprite at once.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Base;

namespace Base {
public class BaseLivesCounterUI : BaseMonoBehaviour {

	public Sprite activeLife, inactiveLife;

	public List<Image> lifeImages;

	protected int _currentLives = 3;

	public int currentLives 
	{ 
		get { return _currentLives; } 
		set { _currentLives = value;  UpdateLives();}
	}

	// Use this for initialization
	protected virtual void Start () 
	{
		UpdateLives();
	}

	protected virtual void UpdateLives()
	{
		for (int i = 0; i < lifeImages.Count; i++) {
			// Example: with five images and 3 lives, images 0 to 2 are lit; with 0 or fewer lives,
			// none are lit.
			if (i < currentLives) lifeImages[i].sprite = activeLife;
			else lifeImages[i].sprite = inactiveLife;
		}
	}
	
}
}
