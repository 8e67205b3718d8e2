/*
 * Places starting cats on roof slots: Initialize takes two cats from the game's queue into the
 * first two slots, spawns each at the StartPosition child and sends it walking left. Clean removes
 * a cat and frees every slot once the newest one goes. Start must run and catGame must be set
 * before Initialize.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatRoof : MonoBehaviour {

	public List<Transform> slots = new List<Transform>();

	[HideInInspector]
	public bool[] availableSlots;
	[HideInInspector]
	public Transform startPos;
	[HideInInspector]
	public List<CatManager> objects = new List<CatManager>();
	[HideInInspector]
	public CatGame catGame;

	void Start () {
		startPos = transform.FindChild("StartPosition");

		// One flag per slot, true meaning free; the array always has five entries, whatever the
		// length of the slots list.
		availableSlots = new bool[]{true,true,true,true,true};
	}
	
	public void Reset () {
		availableSlots = new bool[]{true,true,true,true,true};
		objects.Clear();
	}

	public void Initialize () {
		for(int i=0; i<2; i++) {
			availableSlots[i] = false;
            GenerateCat(slots[i]);
		}
	}

	public void GenerateCat (Transform slot) {
		CatManager catTmp = catGame.queue.Dequeue();
		// The label is refreshed after the dequeue, so the count shown already excludes this cat.
		catGame.deckCounter.text = catGame.queue.Count + " " + catGame.gameManager.GetText ("CatTextPlr");
		catGame.deckCounter.Commit();
        catGame.objectInGrid.Add(catTmp);
		objects.Add(catTmp);
		catTmp.isStartingCat = true;
		catTmp.locationMarker = slot;
		catTmp.transform.parent = catTmp.locationMarker;
		catTmp.transform.position = startPos.position;
		catTmp.SetOverlay(CatOverlay.None);
		catTmp.Init();
		catTmp.nextState = CatState.MovingLeft;
	}

	public void Clean (CatManager cat) {
		// Only the most recently generated cat frees all slots; objects must hold at least one
		// cat, since an empty list makes the index -1 and the lookup throws.
		if(cat == objects[objects.Count - 1])
			availableSlots = new bool[]{true,true,true,true,true};

		objects.Remove(cat);
		cat.Reset();
	}
}
