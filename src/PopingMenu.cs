using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A button whose child items pop out when it is opened and hide when it is closed. Subclasses hook
/// OnStart, OnOpen and OnClose.
/// </summary>
public class PopingMenu : MonoBehaviour {

	public List<GameObject> items = new List<GameObject>();

	protected ActionDelegate OnStart;
	protected ActionDelegate OnOpen;
	protected ActionDelegate OnClose;

	public bool IsOpen { get; private set; }

	/// <summary>
	/// The transforms of the items, to tell a tap on an item from a tap elsewhere.
	/// </summary>
	public List<Transform> Childs {
		get {
			List<Transform> childs = new List<Transform>();
			foreach(GameObject item in items)
				childs.Add(item.transform);
			return childs;
		}
	}

	void Start () {
		if(OnStart != null)
			OnStart();
	}

	public void Init () {
		IsOpen = false;
	}

	public void OpenMenu () {
		IsOpen = true;
		SetChildActive(true);
		if(OnOpen != null)
			OnOpen();
	}

	public void CloseMenu () {
		IsOpen = false;
		SetChildActive(false);
		if(OnClose != null)
			OnClose();
	}

	/// <summary>
	/// Shows or hides the button itself; its items keep their own state.
	/// </summary>
	public void SetMainActive (bool val) {
		Show(gameObject, val);
	}

	/// <summary>
	/// Shows or hides the items; an item switched off by the game stays off.
	/// </summary>
	public void SetChildActive (bool val) {
		foreach(GameObject item in items)
			Show(item, val);
	}

	void Show (GameObject target, bool val) {
		target.renderer.enabled = val;
		target.collider.enabled = val;
	}

	public void SetAllActive (bool val) {
		SetMainActive(val);
		SetChildActive(val);
	}
}
