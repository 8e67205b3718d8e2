/*
 * Debug controls drawn with immediate-mode GUI that drive the CatManager on the same GameObject:
 * two buttons set a target and a movement state, one makes it jump, and two cycle its rank or suit
 * and make it dance.
 */
using UnityEngine;

public class CatTester : MonoBehaviour {

	CatManager cat;
	public Transform targetLeft;
	public Transform targetRight;

	// Use this for initialization
	void Start () {
		cat = gameObject.GetComponent<CatManager>();
	}
	
	void OnGUI () {
		if(GUI.Button(new Rect(0,Screen.height - 100,100,100), "Left")) {
			cat.locationMarker = targetLeft;
			cat.nextState = CatState.MovingRight;
		}

		if(GUI.Button(new Rect(Screen.width - 100,Screen.height - 100,100,100), "Right")) {
			cat.locationMarker = targetRight;
			cat.nextState = CatState.MovingLeft;
		}

		if(GUI.Button(new Rect(100,Screen.height - 100,100,100), "Jumping")) {
			cat.nextState = CatState.Jumping;
		}

		if(GUI.Button(new Rect(0,Screen.height - 200,100,100), "Rank")) {
			// Steps to the next declared rank by adding one, wrapping Ace back to Two; the suit
			// button below wraps Leaf back to Heart the same way.
			if(cat.rank == CatRank.Ace)
				cat.rank = CatRank.Two;
			else
				cat.rank = cat.rank + 1;

			cat.nextState = CatState.Dancing;
		}

		if(GUI.Button(new Rect(Screen.width - 100,Screen.height - 200,100,100), "Suit")) {
			if(cat.suit == CatSuit.Leaf)
				cat.suit = CatSuit.Heart;
			else
				cat.suit = cat.suit + 1;

			cat.nextState = CatState.Dancing;
		}
	}
}
