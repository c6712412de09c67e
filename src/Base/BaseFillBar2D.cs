/*
 * Drives a 2D or UI fill bar whose x scale shows a percent clamped to 0..1, while its parent
 * object follows a target and is shown, hidden, reparented or destroyed. Awake caches the first
 * SpriteRenderer and the first Image found under the bar, so SetBarColor can tint either kind.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Base {
public class BaseFillBar2D: BaseMonoBehaviour {

	protected float _percent = 1;
	public float percent { get { return _percent; } set { _percent = value; UpdatePercent(); } }
		
	protected GameObject follow = null;
	protected Vector3 followOffset;

	protected GameObject parent;

	protected SpriteRenderer spriteRenderer = null;
	protected Image image = null;

	protected virtual void Awake () {
		parent = gameObject.transform.parent.gameObject;
		spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		image = GetComponentInChildren<Image>();
	}
	
	protected virtual void UpdatePercent() {
		_percent = Mathf.Clamp(_percent,0,1);
		// Example: a percent of 1.3 is stored as 1, and a percent of 0.25 scales x to a quarter; y
		// and z are always reset to 1.
		transform.localScale = new Vector3(_percent, 1, 1);
	}

	protected virtual void UpdatePosition()
	{
		if (follow!=null) {
			parent.transform.position = follow.transform.position + followOffset;
		}
	}

	public virtual GameObject GetParent()
	{
		return parent;
	}

	public virtual void SetParent(GameObject g)
	{
		parent.transform.SetParent(g.transform);
	}

	public virtual void FollowObject(GameObject g, Vector2 offset)
	{
		follow = g;
		// The 2D offset becomes a Vector3 with z set to 0.
		followOffset = offset;
	}

	// Update is called once per frame
	protected virtual void Update () {
		UpdatePosition();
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

	public virtual void SetBarColor(Color c)
	{
		if (spriteRenderer != null) spriteRenderer.color = c;
		if (image != null) image.color = c;
	}
}
}
