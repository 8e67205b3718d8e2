/*
 * Fills one row of the grid with grid objects and sends them moving across it. Objects come from
 * one of three sources: a random draw from the game's deck with occasional special objects, a
 * fixed rank across all suits for a collection view, or a fixed five-cat poker hand for a help
 * screen. Every placed object is parented to its slot marker, put at the StartPosition child's
 * world position, and given a left or right move state according to fromLeft. Start must run
 * before any generation, because it finds that child and allocates the slot flags. Reset and Clean
 * both empty the object list and free all four slots, but only Clean resets the objects
 * themselves.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatBranch : MonoBehaviour {
	public int id;
	public Vector3 initPos {get; private set;}
	/// <summary>
	/// The order matters: a slot's index becomes the object's branchIndex and its entry in
	/// availableSlots, and GenerateCat(slot, rank) picks the suit by that index (0 Heart, 1 Leaf, 2
	/// Diamond, 3 Spike).
	/// </summary>
	public List<Transform> slots = new List<Transform>();
	/// <summary>
	/// InitializeHelp reads indices 0 to 4, so this list needs at least five entries.
	/// </summary>
	public List<Transform> helpSlots = new List<Transform>();
	public tk2dTextMesh helpHandName;
	/// <summary>
	/// True gives objects MovingRight and false gives MovingLeft, in every generate path.
	/// </summary>
	public bool fromLeft;

	[HideInInspector]
	public bool[] availableSlots; 
	[HideInInspector]
	public List<GridObject> objects = new List<GridObject>();
	[HideInInspector]
	public CatGame catGame;
	
	/// <summary>
	/// Every spawned object starts at this child's world position, so a row without a StartPosition
	/// child cannot generate.
	/// </summary>
	private Transform startPos;
	private static Dictionary<string, int> rp;


	void Start () {
		initPos = this.transform.localPosition;
		startPos = this.transform.FindChild("StartPosition");
		availableSlots = new bool[4] { true, true, true ,true };
	}

	/// <summary>
	/// Unlike Clean, this only forgets the objects and does not call Reset on them.
	/// </summary>
	public void Reset () {
		availableSlots = new bool[4] { true, true, true ,true };
		objects.Clear();
	}

	/// <summary>
	/// Places one object per slot via GenerateObject, in slot order.
	/// </summary>
	public void Initialize () {
		foreach (Transform slot in slots) {
			GenerateObject(slot);
		}
	}

	/// <summary>
	/// With four slots, this places the given rank once in each suit, because the suit follows slot
	/// position.
	/// </summary>
	public void InitializeCollection (int rank) {
		foreach (Transform slot in slots) {
			GenerateCat(slot, rank);
		}
	}

	/// <summary>
	/// branchIndex 0 to 9 runs from royal flush down to high card, and any other value does
	/// nothing. Each case prints the hand's text and places five fixed cats through the overlay
	/// overload, which disables their colliders. Cards forming the hand get primaryHelpColor, a
	/// second group gets secondaryHelpColor, and kickers get no overlay. For example, case 3 gives
	/// three 13s in primary and two 7s in secondary. Ace is rank 14, as in the 14 to 10 royal
	/// flush.
	/// </summary>
	public void InitializeHelp (int branchID) {
		switch (branchID) {
		case 0:
			GameManager.PrintData(helpHandName, catGame.gameManager.GetText("HandRoyFlush"));
			GenerateCat(helpSlots[0], 14, CatSuit.Heart, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[1], 13, CatSuit.Heart, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[2], 12, CatSuit.Heart, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[3], 11, CatSuit.Heart, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[4], 10, CatSuit.Heart, catGame.gameManager.primaryHelpColor);
			break;
		case 1:
			GameManager.PrintData(helpHandName, catGame.gameManager.GetText("HandStrgtFlush"));
			GenerateCat(helpSlots[0], 9, CatSuit.Spike, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[1], 8, CatSuit.Spike, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[2], 7, CatSuit.Spike, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[3], 6, CatSuit.Spike, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[4], 5, CatSuit.Spike, catGame.gameManager.primaryHelpColor);
			break;
		case 2:
			GameManager.PrintData(helpHandName, catGame.gameManager.GetText("HandFourKnd"));
			GenerateCat(helpSlots[0], 4, CatSuit.Diamond, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[1], 4, CatSuit.Leaf, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[2], 4, CatSuit.Spike, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[3], 4, CatSuit.Heart, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[4], 10, CatSuit.Diamond);
			break;
		case 3:
			GameManager.PrintData(helpHandName, catGame.gameManager.GetText("HandFullHs"));
			GenerateCat(helpSlots[0], 13, CatSuit.Diamond, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[1], 13, CatSuit.Leaf, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[2], 13, CatSuit.Spike, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[3], 7, CatSuit.Diamond, catGame.gameManager.secondaryHelpColor);
			GenerateCat(helpSlots[4], 7, CatSuit.Heart, catGame.gameManager.secondaryHelpColor);
			break;
		case 4:
			GameManager.PrintData(helpHandName, catGame.gameManager.GetText("HandFlush"));
			GenerateCat(helpSlots[0], 7, CatSuit.Leaf, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[1], 6, CatSuit.Leaf, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[2], 11, CatSuit.Leaf, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[3], 8, CatSuit.Leaf, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[4], 14, CatSuit.Leaf, catGame.gameManager.primaryHelpColor);
			break;
		case 5:
			GameManager.PrintData(helpHandName, catGame.gameManager.GetText("HandStrgt"));
			GenerateCat(helpSlots[0], 12, CatSuit.Diamond, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[1], 11, CatSuit.Spike, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[2], 10, CatSuit.Leaf, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[3], 9, CatSuit.Leaf, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[4], 8, CatSuit.Diamond, catGame.gameManager.primaryHelpColor);
			break;
		case 6:
			GameManager.PrintData(helpHandName, catGame.gameManager.GetText("HandThreeKnd"));
			GenerateCat(helpSlots[0], 2, CatSuit.Spike, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[1], 2, CatSuit.Leaf, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[2], 2, CatSuit.Heart, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[3], 5, CatSuit.Diamond);
			GenerateCat(helpSlots[4], 11, CatSuit.Diamond);
			break;
		case 7:
			GameManager.PrintData(helpHandName, catGame.gameManager.GetText("HandTwoPairs"));
			GenerateCat(helpSlots[0], 6, CatSuit.Heart, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[1], 6, CatSuit.Diamond, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[2], 3, CatSuit.Spike, catGame.gameManager.secondaryHelpColor);
			GenerateCat(helpSlots[3], 3, CatSuit.Heart, catGame.gameManager.secondaryHelpColor);
			GenerateCat(helpSlots[4], 2, CatSuit.Diamond);
			break;
		case 8:
			GameManager.PrintData(helpHandName, catGame.gameManager.GetText("HandPair"));
			GenerateCat(helpSlots[0], 14, CatSuit.Diamond, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[1], 14, CatSuit.Spike, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[2], 3, CatSuit.Leaf);
			GenerateCat(helpSlots[3], 12, CatSuit.Spike);
			GenerateCat(helpSlots[4], 8, CatSuit.Heart);
			break;
		case 9:
			GameManager.PrintData(helpHandName, catGame.gameManager.GetText("HandHighCard"));
			GenerateCat(helpSlots[0], 12, CatSuit.Leaf, catGame.gameManager.primaryHelpColor);
			GenerateCat(helpSlots[1], 10, CatSuit.Spike);
			GenerateCat(helpSlots[2], 9, CatSuit.Heart);
			GenerateCat(helpSlots[3], 5, CatSuit.Heart);
			GenerateCat(helpSlots[4], 3, CatSuit.Diamond);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Picks either a special or a normal object for the slot, then wires it to this row and the
	/// grid and starts its movement.
	/// </summary>
	public void GenerateObject (Transform slot) {
		GridObject newObject = null;
		int rndValue = Random.Range(0, 100);
		// Random.Range with ints returns 0 to 99, so the curve value reads as a percentage. A
		// second check caps how many special objects can be live at this level.
		if (rndValue < catGame.specialObjectAppearanceCurve.Evaluate(catGame.level) && catGame.specialObjects.Count < catGame.specialObjectLimitationCurve.Evaluate(catGame.level)) {
			// Only types whose unlock level has been reached are candidates. For example, a level
			// that has reached the nest and bomb thresholds but no others gives two candidates,
			// each chosen half the time.
			List<string> sampleObjects = new List<string>();
			
			if (catGame.level >= catGame.nestAppearanceLevel)
				sampleObjects.Add("Nest");
			
			if (catGame.level >= catGame.bombAppearanceLevel)
				sampleObjects.Add("Bomb");
			
			if (catGame.level >= catGame.dogAppearanceLevel)
				sampleObjects.Add("Dog");
			
			if (catGame.level >= catGame.loverAppearanceLevel)
				sampleObjects.Add("Lover");
			
			if (catGame.level >= catGame.angryAppearanceLevel)
				sampleObjects.Add("Angry");
			
			// The queue is rebuilt from the trash before dequeuing, because Dequeue on an
			// empty queue throws; dog, lover and angry draw from it too.
			if (catGame.queue.Count == 0)
				catGame.GenerateDeck(catGame.trash);
			
			// With no specials unlocked, a normal deck object is used. The loop below then never
			// runs, so nothing is added to specialObjects.
			if (sampleObjects.Count == 0) {
				newObject = catGame.queue.Dequeue();
			}
			
			// The candidate names are distinct, so the first entry matching the picked index is
			// the picked one.
			int rndObject = Random.Range(0, sampleObjects.Count);
			foreach (string obj in sampleObjects) {
				if (obj == sampleObjects[rndObject]) {
					switch (sampleObjects[rndObject]) {
					case "Nest":
						// The object spawns far below the view and is moved to startPos further
						// down.
						GameObject theNest = Instantiate(catGame.Nest, new Vector3(0, -500, 0), Quaternion.identity) as GameObject;
						newObject = theNest.GetComponent<NestManager>();
						break;
					case "Bomb":
						// A bomb is the Nest prefab with isBomb set.
						GameObject theBomb = Instantiate(catGame.Nest, new Vector3(0, -500, 0), Quaternion.identity) as GameObject;
						newObject = theBomb.GetComponent<NestManager>();
						NestManager bombNest = (NestManager)newObject;
						bombNest.isBomb = true;
						break;
					case "Dog":
						newObject = catGame.queue.Dequeue();
						// Dog, lover and angry take the next deck object and cast it to CatManager
						// before flagging it.
						CatManager dogCat = (CatManager)newObject;
						dogCat.isDog = true;
						break;
					case "Lover":
						newObject = catGame.queue.Dequeue();
						CatManager loverCat = (CatManager)newObject;
						loverCat.isLover = true;
						break;
					case "Angry":
						newObject = catGame.queue.Dequeue();
						CatManager angryCat = (CatManager)newObject;
						angryCat.isAngry = true;
						angryCat.TurnAngry();
						break;
					}
					
					// This count is what the limitation curve check compares against on later
					// calls.
					catGame.specialObjects.Add(newObject);
					break;
				}
			}
		} else {
			// Normal path: the deck is refilled from the trash when empty, then the next object is
			// drawn.
			if (catGame.queue.Count == 0)
				catGame.GenerateDeck(catGame.trash);
			newObject = catGame.queue.Dequeue();
		}
		
		if (newObject != null) {
			newObject.cGame = catGame;
			newObject.gManager = catGame.gameManager;
			// The slot must belong to slots, or this index would not match an availableSlots
			// entry.
			newObject.branchIndex = slots.IndexOf(slot);
			availableSlots[newObject.branchIndex] = false;
			newObject.branch = this;
			objects.Add(newObject);
			catGame.objectInGrid.Add(newObject);
			newObject.locationMarker = slot;
			// Parenting to the slot marker while placing the object at the start point lets the
			// move state carry it from there into the slot.
			newObject.transform.parent = newObject.locationMarker;
			newObject.transform.position = startPos.position;
			newObject.collider.enabled = true;
			
			// Nests get Set and cats get Init; any other type gets neither.
			if (newObject.type == GridObjectType.Nest)
				newObject.Set();
			
			else if (newObject.type == GridObjectType.Cat)
				newObject.Init();
			
			// Only cats get their overlay cleared here, and both cats and nests get a direction
			// from fromLeft.
			switch (newObject.type) {
			case GridObjectType.Cat:
				CatManager cm = (CatManager)newObject;
				cm.SetOverlay(CatOverlay.None);
				if (!fromLeft) {
					cm.nextState = CatState.MovingLeft;
				}
				else {
					cm.nextState = CatState.MovingRight;
				}
				break;
			case GridObjectType.Nest:
				NestManager nm = (NestManager)newObject;
				if (!fromLeft) {
					nm.nextState = NestState.MovingLeft;
				}
				else {
					nm.nextState = NestState.MovingRight;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Builds one cat for the collection view. The suit follows slot position, and a slot outside
	/// the first four keeps Heart. The cat is looked up in catGame.cats by rank and suit, so that
	/// pair must exist there. Its collider stays enabled, and unlike GenerateObject this does not
	/// touch availableSlots, branchIndex or objectInGrid.
	/// </summary>
	public void GenerateCat (Transform slot, int rank) {
		CatSuit suit = CatSuit.Heart;
		if (slot == slots[1])
			suit = CatSuit.Leaf;
		else if (slot == slots[2])
			suit = CatSuit.Diamond;
		else if (slot == slots[3])
			suit = CatSuit.Spike;
		
		CatManager newCat = catGame.cats.Find(cm => (int)cm.rank == rank && cm.suit == suit);
		newCat.branch = this;
		objects.Add(newCat);
		newCat.locationMarker = slot;
		newCat.transform.parent = newCat.locationMarker;
		newCat.transform.position = startPos.position;
		newCat.collider.enabled = true;
		newCat.SetOverlay(CatOverlay.None);
		if (!fromLeft) {
			newCat.nextState = CatState.MovingLeft;
		}
		else {
			newCat.nextState = CatState.MovingRight;
		}
	}
	
	/// <summary>
	/// Forwards with no overlay, so the cat's collider is disabled as in the four-argument version.
	/// </summary>
	public void GenerateCat (Transform slot, int rank, CatSuit suit) {
		GenerateCat(slot, rank, suit, CatOverlay.None);
	}
	
	/// <summary>
	/// Used for help display cats: same placement as the collection version, but the collider is
	/// disabled and the given overlay is applied.
	/// </summary>
	public void GenerateCat (Transform slot, int rank, CatSuit suit, CatOverlay overlay) {
		CatManager newCat = catGame.cats.Find(cm => (int)cm.rank == rank && cm.suit == suit);
		newCat.branch = this;
		objects.Add(newCat);
		newCat.locationMarker = slot;
		newCat.transform.parent = newCat.locationMarker;
		newCat.transform.position = startPos.position;
		newCat.collider.enabled = false;
		newCat.SetOverlay(overlay);
		if (!fromLeft) {
			newCat.nextState = CatState.MovingLeft;
		}
		else {
			newCat.nextState = CatState.MovingRight;
		}
	}

	public void Clean() {
		// Every object is taken from the front and reset, the five of a hand help row included.
		while (objects.Count > 0) {
			GridObject go = objects[0];
			objects.Remove(go);
			go.Reset();
		}
		
		// After the objects are released, all four slots are marked free again.
		availableSlots = new bool[4] { true, true, true ,true };
	}
}
