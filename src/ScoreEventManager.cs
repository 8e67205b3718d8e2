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
		CountEvent(awake, ref seenAwake, "EvtAwake");
		CountEvent(nest, ref seenNest, "EvtNest");
	}

	/// <summary>
	/// Called after each scored hand, once its lover pair has been counted.
	/// </summary>
	public void HandEvent (int handType, int score) {
		CountEvent(lovers, ref seenLovers, "EvtLovers");
	}

	/// <summary>
	/// A count that has grown since it was last seen gives the bonus when it reaches a multiple of eventStep.
	/// </summary>
	private void CountEvent (int count, ref int seen, string textKey) {
		if(count != seen) {
			seen = count;
			if(count % eventStep == 0)
				catGame.GainScore(eventBonus, catGame.gameManager.GetText(textKey));
		}
	}
}
