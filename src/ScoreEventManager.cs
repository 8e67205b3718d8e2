using UnityEngine;

/// <summary>
/// Counts the special events of a game; every eventStep-th awakening, hatched nest and scored lover
/// pair gives a score bonus with its text.
/// </summary>
public class ScoreEventManager : MonoBehaviour {

	public int eventStep;
	public int eventBonus;

	[HideInInspector]
	public int lovers;
	[HideInInspector]
	public int scratch;
	[HideInInspector]
	public int awake;
	[HideInInspector]
	public int nest;

	// The counts already looked at, so each event is seen once.
	private int seenLovers, seenAwake, seenNest;
	private CatGame catGame;

	void Awake () {
		catGame = GetComponent<CatGame>();
	}

	public void Reset () {
		lovers = scratch = awake = nest = 0;
		seenLovers = seenAwake = seenNest = 0;
	}

	/// <summary>
	/// Called after an awakening, a hatched nest or a scratch has been counted.
	/// </summary>
	public void ObjectEvent () {
		if(awake != seenAwake) {
			seenAwake = awake;
			if(awake % eventStep == 0)
				catGame.GainScore(eventBonus, catGame.gameManager.GetText("EvtAwake"));
		}
		if(nest != seenNest) {
			seenNest = nest;
			if(nest % eventStep == 0)
				catGame.GainScore(eventBonus, catGame.gameManager.GetText("EvtNest"));
		}
	}

	/// <summary>
	/// Called after each scored hand, once its lover pair has been counted.
	/// </summary>
	public void HandEvent (int handType, int score) {
		if(lovers != seenLovers) {
			seenLovers = lovers;
			if(lovers % eventStep == 0)
				catGame.GainScore(eventBonus, catGame.gameManager.GetText("EvtLovers"));
		}
	}
}
