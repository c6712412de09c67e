/*
 * Drives a fill bar that scales itself by a percent clamped to 0..1, while its parent object
 * carries it around. The parent follows a target with an offset, turns to face the main camera
 * every frame, and is shown, reparented or destroyed as a whole.
 */
using UnityEngine;

namespace Base {
public class BaseFillBar: BaseMonoBehaviour {

	protected float _percent = 1;
	[HideInInspector]
	public float percent { get { return _percent; } set { _percent = value; UpdatePercent(); } }
		
	protected GameObject follow = null;
	protected Vector3 followOffset;

	protected GameObject parent;

	// Use this for initialization
	protected virtual void Awake () {
		// The bar needs a parent transform; that parent, not this object, is what gets moved,
		// rotated, shown and destroyed.
		parent = gameObject.transform.parent.gameObject;
	}
	
	protected virtual void UpdatePercent() {
		_percent = Mathf.Clamp(_percent,0,1);
		SetScaleX(_percent, false);
	}

	protected virtual void UpdatePosition()
	{
		if (follow!=null) {
			parent.transform.position = follow.transform.position + followOffset;
		}
	}

	public virtual void SetParent(GameObject g)
	{
		parent.transform.parent = g.transform;
	}

	public virtual void FollowObject(GameObject g, Vector3 offset)
	{
		follow = g;
		followOffset = offset;
	}

	protected virtual void Update () {
		UpdatePosition();
		parent.transform.localRotation = Camera.main.transform.localRotation;
	}

	public virtual void Show(bool s)
	{
		parent.SetActive(s);
		if (s) UpdatePosition();
	}

	public virtual void Delete()
	{
		GameObject.Destroy(parent);
	}
}
}
