/*
 * Runs a poker-like game in which cats act as playing cards, and also keeps the game's token
 * wallet, experience levels and reward queue. Play resets a game's counters and starts a
 * countdown. Launch builds a 52-cat deck and lays out the branches and roof. GameUpdate, driven
 * from outside, advances grid objects, puts random cats to sleep and ends the game once actions
 * are spent and nothing moves. ValidateHand ranks the roof cats with CheckHand, credits points
 * through ApplyBonus and GainScore and updates levels in ManageLevel; CancelHand then tweens the
 * cats to the discard pile, and EndExitMove refills the board once all have left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Single component that owns the deck, discard pile, grid lists, scoring, levels, tokens and
/// pending rewards; branches, roof, countdown and feedbacks get a back-reference to it.
/// </summary>
public class CatGame : MonoBehaviour {

	/// <summary>
	/// Awake replaces the cats list with whatever this instantiator's Load returns.
	/// </summary>
	public CatInstantiator instantiator;

	#region Game Vars
	/// <summary>
	/// Fetched from this same GameObject in Awake; ValidateHand and ApplyBonus report hands and
	/// lover bonuses to it.
	/// </summary>
	[HideInInspector]
	public ScoreEventManager scoreEvtManager;
	[HideInInspector]
	public GameManager gameManager;
	public GameObject Nest;
	[HideInInspector]
	public CollectionMenu colMenu;
	public Countdown countdown;
	
	/// <summary>
	/// True from Launch until the end-of-game menu; Launch does nothing while it is set, so a
	/// running game cannot be rebuilt.
	/// </summary>
	[HideInInspector]
	public bool played = false;
	/// <summary>
	/// Only cleared here, in EndExitMove, once every discarded hand cat has finished its exit
	/// tween.
	/// </summary>
	[HideInInspector]
	public bool lockHand = false;
	/// <summary>
	/// Gates the game-over check, grid updates, sleep picks and the board refill in EndExitMove;
	/// GameOver clears it so the end sequence starts once.
	/// </summary>
	[HideInInspector]
	public bool isRunning = false;
	[HideInInspector]
	public bool isManagingHand = false;
	[HideInInspector]
	public string colorExtend;

	[HideInInspector]
	public string paidActionsPrice;
	#endregion
	
	#region Cat & Grid Variables
	public CatRoof roof;
	/// <summary>
	/// Each branch's free slots are refilled in EndExitMove, and GetVicinity treats branches whose
	/// ids differ by one as neighbours.
	/// </summary>
	public List<CatBranch> branches = new List<CatBranch> ();
	[HideInInspector]
	public Queue<CatManager> queue = new Queue<CatManager>(); // Pile
	[HideInInspector]
	public List<CatManager> trash = new List<CatManager> (); // Défausse
	[HideInInspector]
	public List<GridObject> objectInGrid = new List<GridObject>();
	/// <summary>
	/// The game cannot end while this holds anything, and cats in it are never chosen to fall
	/// asleep.
	/// </summary>
	[HideInInspector]
	public List<GridObject> movingObjects = new List<GridObject> ();
	[HideInInspector]
	public List<CatManager> availableCats = new List<CatManager> ();
	/// <summary>
	/// Starts at initialActions each game; GameUpdate ends the game once it is zero or below.
	/// </summary>
	[HideInInspector]
	public int actions;
	/// <summary>
	/// Passive regeneration only runs while this is below gameTokenCost * 5; PayToken spends it.
	/// </summary>
	[HideInInspector]
	public int tokens;
	/// <summary>
	/// Cleared in Play; EndExitMove drops each discarded cat's GridObject from it.
	/// </summary>
	[HideInInspector]
	public List<GridObject> specialObjects = new List<GridObject>();
	#endregion
	
	#region Gameplay Variable
	[HideInInspector]
	public List<CatManager> cats = new List<CatManager> ();
	[HideInInspector]
	public int level;
	[HideInInspector]
	public int experience = 0;
	[HideInInspector]
	public int totalGamePlayed = 0;
	/// <summary>
	/// Time.time deadline for the next forced sleep; reset to Time.time + sleepTimeout at launch
	/// and after each pick.
	/// </summary>
	[HideInInspector]
	public float currentSleepTimeout = 0;

	[Range(1, 1440)]
	public int petFoodDuration;
	[Range(0, 60)]
	public float sleepTimeout;
	public int maxStatValue;
	/// <summary>
	/// Upper bound applied by the timed regeneration only; the catch-up overload caps at
	/// gameTokenCost * 5 instead.
	/// </summary>
	public int tokensMax;
	/// <summary>
	/// Besides pricing, gameTokenCost * 5 is the level below which tokens regenerate.
	/// </summary>
	public int gameTokenCost;
	/// <summary>
	/// Wall-clock moment at which the next free token is due.
	/// </summary>
	private DateTime nextTicToken;
	/// <summary>
	/// Seconds per regenerated token. Must be above zero: the catch-up overload divides by it and
	/// the timed overload's loop subtracts it until below it.
	/// </summary>
	public int tokenRegenDelay;
	
	public int initialActions;
	public int paidActions;
	/// <summary>
	/// Actions granted on every level up (levels 2 to 99).
	/// </summary>
	public int rewardActions;
	
	/// <summary>
	/// Points added per cat with an active food bonus in a validated hand.
	/// </summary>
	public int foodBonusValue;
	public int multiplyBonusValue;

	[Range(0.1f, 1f)]
	public float catSpeed;
	[Range(0.1f, 1f)]
	public float catJumpSpeed;

	/// <summary>
	/// Evaluated at the current level and rounded up, it gives the experience span of that level.
	/// </summary>
	public AnimationCurve progressionCurve;
	public AnimationCurve rewardCurve;
	public AnimationCurve specialObjectLimitationCurve;
	public AnimationCurve specialObjectAppearanceCurve;
	#endregion

	#region Special Objects
	[Range(0, 50)]
	public int nestAppearanceLevel;
	[Range(0, 50)]
	public int bombAppearanceLevel;
	[Range(0, 50)]
	public int dogAppearanceLevel;
	[Range(0, 50)]
	public int loverAppearanceLevel;
	[Range(0, 50)]
	public int angryAppearanceLevel;
	[Range(0, 100)]
	public int scratchPercentChances;
	public int scratchActionsLose;
	#endregion
	
	#region Score Values
	/// <summary>
	/// Base points per hand type; ValidateHand adds the hand's rank minus one.
	/// </summary>
	public int scorePaire;
	public int scoreDoublePaire;
	public int scoreBrelan;
	public int scoreQuinte;
	public int scoreCouleur;
	public int scoreFull;
	public int scoreCarre;
	public int scoreQuinteFlush;
	#endregion

	/// <summary>
	/// Points of the current game only; experience carries the same gains across games.
	/// </summary>
	public int score { get; private set; }

	private int bestScore;
	public int startingFoodQuantity;

	public GameObject basicFoodReward, energyFoodReward, loveFoodReward, moodFoodReward, dietFoodReward, packFoodReward;
	public Color energyBoost, loveBoost, moodBoost, dietBoost;
	[HideInInspector]
	public int scoreToReach, scoreToLevel, levelRoofScore;
	public tk2dAnimatedSprite satellite;
	public tk2dAnimatedSprite fallingStar;
	public tk2dAnimatedSprite birds;
	#region GUI Elements
	public tk2dTextMesh scoreCounter;
	public tk2dTextMesh deckCounter;
	public tk2dTextMesh actionCounter;
	public tk2dTextMesh tokenCounter;
	public tk2dTextMesh levelText;
	public tk2dTextMesh gameOverTitle;
	public tk2dTextMesh endLevel;
	public tk2dTextMesh finalScore;
	public tk2dTextMesh handsCount;

	public Food petFoodScript;
	public Food petFoodEnergyScript;
	public Food petFoodAffectionScript;
	public Food petFoodMoodScript;
	public Food petFoodDietScript;

	public tk2dSprite progressBar;
	
	public GameObject levelParticle;
	public GameObject scoreFeedback; // Feedback for score gain
	public GameObject scoreEventFeedback;
	public GameObject actionFeedback;
	public GameObject textFeedback;
	public GameObject levelFeedback;
	public GameObject foodBonusFeedback;
	public GameObject loveBonusFeedback;

	public GameObject gameOverFirework;
	#endregion GUI Elements
	#region Internal Game Variable
	private int hands = 0; // Show counter
	[HideInInspector]
	public object[,] rewardList = new object[6, 2];

	/// <summary>
	/// Number of discarded roof cats still tweening off screen; EndExitMove refills the board only
	/// when it drops back to zero.
	/// </summary>
	private int handCatsMoving = 0;
	[HideInInspector]
	public List<GameObject> centralFeedbacks = new List<GameObject>();
	#endregion Internal Game Variable

	private PopUp popUp;

	#region Init & Save
	/// <summary>
	/// Wires the countdown back to this game, loads the cats, schedules the first token tick one
	/// tokenRegenDelay from now and seeds rewardList with zero quantities, which Start uses as the
	/// default when nothing is saved.
	/// </summary>
	private void Awake()
	{
		countdown.catGame = this;
		gameManager = GetComponent<GameManager>();
		cats = instantiator.Load (cats);
		scoreEvtManager = GetComponent<ScoreEventManager>();
		
		nextTicToken = System.DateTime.Now;
		nextTicToken = nextTicToken.Add(new TimeSpan(0, 0, tokenRegenDelay));

		rewardList[0, 0] = 1;
		rewardList[0, 1] = 0;
		rewardList[1, 0] = 2;
		rewardList[1, 1] = 0;
		rewardList[2, 0] = 3;
		rewardList[2, 1] = 0;
		rewardList[3, 0] = 4;
		rewardList[3, 1] = 0;
		rewardList[4, 0] = 5;
		rewardList[4, 1] = 0;
		rewardList[5, 0] = 6;
		rewardList[5, 1] = 0;
	}

	/// <summary>
	/// Restores best score and pending rewards, then GetReward shows the first saved reward or,
	/// with none pending, re-enables touch.
	/// </summary>
	private void Start()
	{
		bestScore = (int)SaveManagerScript.SaveManager.GetData("BestScore", 0);
		rewardList = (object[,])SaveManagerScript.SaveManager.GetData("RewardList", rewardList);
		GetReward ();
	}
	#endregion

	#region Game Methods
	/// <summary>
	/// Per-tick step. The game-over and token checks run in every state; the rest depends on the
	/// GameManager state.
	/// </summary>
	public void GameUpdate()
	{
		// All four conditions are needed so a hand still tweening out can refill the board or
		// grant actions before the game is declared over.
		if (isRunning && actions <= 0 && movingObjects.Count == 0 && handCatsMoving == 0) {
			GameOver ();
		}
		// Token gestion
		if (DateTime.Now > nextTicToken && tokens < gameTokenCost * 5) {
			RestoreFreeTokens();
		}

		switch (gameManager.GetState ()) {
			
		case GameState.Game:
			if (isRunning){
				// Indexed loop: a foreach would throw if a DoState call changed objectInGrid.
				for (int i = 0; i < objectInGrid.Count; i++){
					GridObject obj = objectInGrid [i];
					obj.DoState ();
	                
				}

				// Once per sleepTimeout seconds, one random eligible cat is told to sleep.
				// Eligible means a cat in the grid that is not moving, not a dog, has no lover, is
				// not already asleep, is not a starting cat and is not on the roof. The timer
				// restarts even when nobody qualified. The local list hides the cats field.
				if (currentSleepTimeout < Time.time){
					List<CatManager> cats= new List<CatManager>();
					foreach(GridObject go in objectInGrid){
						if(go.type == GridObjectType.Cat && !movingObjects.Contains(go)){
							CatManager neededCat = go.gameObject.GetComponent<CatManager>();
							if (neededCat != null && !neededCat.isDog && neededCat.lover == null && neededCat.currentState != CatState.Sleeping && !neededCat.isStartingCat && !neededCat.isOnRoof){
								cats.Add(neededCat);
							}
						}
					}
					if(cats.Count > 0) {
						int rnd = UnityEngine.Random.Range(0, cats.Count);
						cats[rnd].nextState = CatState.Sleeping;
					}

					currentSleepTimeout = Time.time + sleepTimeout;
				}
			}
			break;
			
		// Collection and HandHelp both run state and food upkeep for every loaded cat.
		case GameState.Collection:
			foreach (CatManager c in cats)
			{
				c.DoState();
				c.ManageFood();
			}
			break;
			
		case GameState.HandHelp:
			foreach (CatManager c in cats)
			{
				c.DoState();
				c.ManageFood();
			}
			break;

		case GameState.Debug:
			break;
		}
		
		// In the menu only food upkeep runs.
		if (gameManager.GetState () == GameState.Menu) {
			foreach (CatManager c in cats){
				c.ManageFood ();
			}
		}
	}

	public void ResetAll()
	{
		foreach (CatManager c in cats)
		{
			c.Reset();
		}
		foreach (CatBranch c in branches)
		{
			c.Reset();
		}
		roof.Reset();
	}
	#endregion

	#region Tokens Methods
	/// <summary>
	/// Grants one token for the tick just reached, plus one per whole tokenRegenDelay that passed
	/// since it was due. Example: delay 60 and the tick was due 130 s ago, so sec 130 becomes 70
	/// and then 10, giving 1 + 2 = 3 tokens. The result is capped at tokensMax, the next tick is
	/// set a full delay from now, and tokens and the time are saved.
	/// </summary>
	private void RestoreFreeTokens()
	{
		if(tokens < gameTokenCost * 5)
		{
			tokens++;
			TimeSpan elapsed = DateTime.Now.Subtract(nextTicToken);
			int sec = Mathf.FloorToInt((float)elapsed.TotalSeconds);
			while (sec >= tokenRegenDelay) {
				sec -= tokenRegenDelay;
				tokens ++;
			}
			if (tokens > tokensMax)
				tokens = tokensMax;
			nextTicToken = System.DateTime.Now;
			nextTicToken = nextTicToken.Add(new TimeSpan(0, 0, tokenRegenDelay));
			SaveManagerScript.SaveManager.SetData("Tokens", tokens); SaveManagerScript.SaveManager.SetData("LastDate", DateTime.Now.ToString()); SaveManagerScript.SaveManager.Save();
			GameManager.PrintData(tokenCounter, tokens.ToString());
		}
	}

	/// <summary>
	/// Catch-up for time spent away, from a saved date string. num is the number of whole delays
	/// elapsed (integer division). Example: 250 s away, delay 60, gameTokenCost 2 gives a ceiling
	/// of 10; with tokens at 7, rest is 3 and num is 4, so tokens become 10, while num 2 would give
	/// 9.
	/// </summary>
	public void RestoreFreeTokens(string lastDate){
		TimeSpan elapsed = DateTime.Now.Subtract(DateTime.Parse(lastDate));
		int sec = Mathf.FloorToInt((float)elapsed.TotalSeconds);
		float rest = (gameTokenCost * 5) - tokens;
		int num = Mathf.FloorToInt (sec / tokenRegenDelay);

		if (num > 0 && tokens < gameTokenCost * 5) {
		
			if (num > rest){
				tokens = gameTokenCost * 5;
			}
			else{
				tokens += num;
			}
			SaveManagerScript.SaveManager.SetData("Tokens", tokens); SaveManagerScript.SaveManager.SetData("LastDate", DateTime.Now.ToString()); SaveManagerScript.SaveManager.Save();
			GameManager.PrintData(tokenCounter, tokens.ToString());
		}
		else{
			// Nothing granted: the pending tick moves earlier by the time away, so GameUpdate pays
			// it sooner, at once if it now lies in the past.
			nextTicToken = nextTicToken.Subtract(elapsed);
		}
	}

	/// <summary>
	/// Returns false and changes nothing when the balance is too low. On success the regeneration
	/// timer restarts from now, so a partly elapsed tick is lost, and the new balance is saved and
	/// shown. A cost of zero always succeeds.
	/// </summary>
	public bool PayToken(int cost)
	{
		bool ret = false;
		if (tokens - cost >= 0) {
			nextTicToken = System.DateTime.Now;
			nextTicToken = nextTicToken.Add(new TimeSpan(0, 0, tokenRegenDelay));
			tokens -= cost;
			SaveManagerScript.SaveManager.SetData("Tokens", tokens); SaveManagerScript.SaveManager.Save();
			GameManager.PrintData(tokenCounter, tokens.ToString());
			ret = true;
		}
		return ret;
	}
	#endregion

	#region Beginning and End of Games
	/// <summary>
	/// When no game is in progress: starts a 3-step countdown and resets hands, score and actions.
	/// It then loads the saved level thresholds, defaulting scoreToReach to the rounded-up curve
	/// value at the current level and the floor to zero, and refreshes the HUD.
	/// </summary>
	public void Play()
	{
		if (!played) {
			countdown.LaunchCountdown (3);
			hands = 0;
			score = 0;
			actions = initialActions;
			specialObjects.Clear ();
			scoreToReach = (int)SaveManagerScript.SaveManager.GetData("ScoreToReach", Mathf.CeilToInt(progressionCurve.Evaluate(level)));
			levelRoofScore = (int)SaveManagerScript.SaveManager.GetData("LevelRoofScore", 0);
			scoreToLevel = scoreToReach - levelRoofScore;

			GameManager.PrintData (actionCounter, actions.ToString ());
			GameManager.PrintData (scoreCounter, score + " " + gameManager.GetText ("PointsExt"));
			// Shows the deck size GenerateDeck fills to at launch.
			GameManager.PrintData (deckCounter, 52.ToString ()); // Paquet de cartes
			GameManager.PrintData (handsCount, hands.ToString ());
			GameManager.PrintData (levelText, level.ToString ());
			// Also levels up at once if experience saved earlier already passes scoreToReach.
			ManageLevel (); // Refresh current lvl
		} else {
			Launch();
		}
	}

	/// <summary>
	/// Sets up a new board: marks the game played, clears moving objects, starts the sleep timer
	/// and shows the first-game info once. It then empties grid, deck and discard pile, deals a
	/// fresh deck from the loaded cats and initializes each branch and the roof after giving them a
	/// back-reference.
	/// </summary>
	public void Launch()
	{
		if (!played) {
			played = true;
			movingObjects.Clear ();
			currentSleepTimeout = Time.time + sleepTimeout;
			isRunning = true;
			if (gameManager.firstGame)
			{
				gameManager.ShowInfos(); 
				SaveManagerScript.SaveManager.SetData("Tuto_FirstGame", false); 
				gameManager.firstGame = false;
			}

			scoreEvtManager.Reset (); // Init alerts

			while (objectInGrid.Count > 0) {
				GridObject go = objectInGrid[0];
				objectInGrid.Remove(go);
			}
			queue.Clear (); // Reset Deck
			trash.Clear(); // Reset Discarded pile

			GenerateDeck (cats);

			foreach (CatBranch b in branches) {
				b.catGame = this;
				b.Initialize();
			}

			roof.catGame = this;
			roof.Initialize ();
		}
	}
	#endregion

	#region Cat Selection Methods
	/// <summary>
	/// Notifies every grid object except the sender that the sender became active.
	/// </summary>
	public void ObjectActivated(GridObject sender)
	{
		for (int i = 0; i < objectInGrid.Count; i++){
			if (objectInGrid[i] != sender)
				objectInGrid[i].OtherActive_Callback(sender);
		}
	}
	
	/// <summary>
	/// Discards the whole roof. Roof cats whose lover is not also on the roof first break up. Then
	/// each cat in turn frees its roof slot and leaves its branch (starting cats skip both), leaves
	/// the grid, goes to the discard pile and slides off to x = -500 in 0.3 s. EndExitMove receives
	/// the cat when each slide ends.
	/// </summary>
	public void CancelHand()
	{
		foreach (CatManager cat in roof.objects)
		{
			if (cat.lover != null && !roof.objects.Contains(cat.lover))
				cat.lover.LoveBreak();
		}

		int rCount = 0;
		while (roof.objects.Count > 0) {
			// roof.slots needs at least as many entries as there are roof cats, because one slot
			// is detached per removed cat, starting at slot 0.
			roof.slots[rCount ++].DetachChildren();
			CatManager temp = roof.objects [0];
			if (!temp.isStartingCat) 
			{
				roof.availableSlots [temp.roofIndex] = true;
				temp.branch.objects.Remove (temp);
			}
			objectInGrid.Remove (temp);
			roof.objects.Remove (temp);
			trash.Add (temp);
			LeanTween.moveX (temp.gameObject, -500f, 0.3f, new object[] { "ease", LeanTweenType.easeInQuart, "onComplete", "EndExitMove", "onCompleteTarget", gameObject, "onCompleteParam", temp });
			// Counted up here and down in EndExitMove, so the refill waits for the last cat.
			handCatsMoving ++;
			GameManager.PrintData (deckCounter, queue.Count + " " + gameManager.GetText ("CatTextPlr"));
		}
	}

	/// <summary>
	/// CheckHand returns {hand type, rank}; points are the type's base plus rank minus one, and a
	/// high card scores its rank alone. Example: a pair of sevens gives scorePaire + 6. ApplyBonus
	/// then credits the points, the event manager is told, levels are updated and the roof is
	/// discarded. The local score hides the score property.
	/// </summary>
	public void ValidateHand()
	{
		AudioController.Play("hand_validate");
		isManagingHand = true;
		// CheckHand reads five cats by index, so the roof must hold at least five, and it sorts
		// roof.objects in place.
		int[] hand = CheckHand (roof.objects);
		int score = 0;
		switch (hand[0]) {
		case 0: // High Card
			score = hand[1];
			break;
		case 1: // 1 Pair
			score = scorePaire + (hand[1] - 1);
			break;
		case 2: // 2 Pair
			score = scoreDoublePaire + (hand[1] - 1);
			break;
		case 3: // 3 Of a Kind
			score = scoreBrelan + (hand[1] - 1);
			break;
		case 4: // Straight
			score = scoreQuinte + (hand[1] - 1);
			break;
		case 5: // Flush
			score = scoreCouleur + (hand[1] - 1);
			break;
		case 6: // FullHouse
			score = scoreFull + (hand[1] - 1);
			break;
		case 7: // 4 Of a Kind
			score = scoreCarre + (hand[1] - 1);
			break;
		case 8: // Straigt Flush
			score = scoreQuinteFlush + (hand[1] - 1);
			break;
		case 9: // Royal Flush
			// A royal flush uses the straight-flush base, and code 10, the Ace-to-Five straight,
			// uses the straight base.
			score = scoreQuinteFlush + (hand[1] - 1);
			break;
		case 10: // Weak Straight
			score = scoreQuinte + (hand[1] - 1);
			break;
		}
		score = ApplyBonus(score, roof.objects);
		scoreEvtManager.HandEvent (hand[0], score);

		ManageLevel(); // Level update
		hands ++; // Update hand count
		
		CancelHand(); // Reset
	}

	/// <summary>
	/// Love doubles the score once if any cat's lover is also in the hand; each cat with an active
	/// food bonus then adds foodBonusValue. Example: base 20 with lovers and two bonus cats at
	/// foodBonusValue 5 gives 20 * 2 + 10 = 50. The total is credited through GainScore, with the
	/// food feedback when any food bonus applied.
	/// </summary>
	private int ApplyBonus(int baseScore, List<CatManager> hand)
	{
		int toFood = 0;
		int toLove = 0;
		GameObject prefab = scoreFeedback;
		foreach (CatManager c in hand)
		{
			if (c.bonusActive)
				toFood ++;
			// toLove == 0 limits the lover count to one per hand even when several pairs are
			// present.
			if (c.lover != null && hand.Contains(c.lover) && toLove == 0)
			{
				toLove ++;
				scoreEvtManager.lovers ++;
			}
		}
		int bScore = baseScore;

		if (toLove > 0)
		{
			Feedback F = CreateFeedback(loveBonusFeedback);
			F.Zoom();
			bScore *= 2;
		}

		if (toFood > 0)
		{
			bScore += (toFood * foodBonusValue);
			prefab = foodBonusFeedback;
		}

		GainScore (bScore, prefab);

		return bScore;
	}
	
	/// <summary>
	/// Completion callback of the exit tweens set in CancelHand. Each finished cat is dropped from
	/// specialObjects and reset. When the last one arrives, a running game with actions left fills
	/// every free branch slot and tops the roof up to two cats, reshuffling the discard pile into
	/// the deck whenever it is empty. lockHand is released once the count reaches zero, running or
	/// not.
	/// </summary>
	private void EndExitMove(CatManager tempCat)
	{
		handCatsMoving --;
		if (tempCat != null) {
			if (specialObjects.Contains(tempCat.gameObject.GetComponent<GridObject>()))
				specialObjects.Remove (tempCat.gameObject.GetComponent<GridObject>());
			tempCat.Reset();
		}
		if (handCatsMoving == 0) {
			if (isRunning && actions > 0) {
				int rCount = 0;
				foreach (CatBranch b in branches) {
					rCount = 0;
					foreach(bool n in b.availableSlots){
						if (n) {
							if (queue.Count == 0)
								GenerateDeck (trash); // Fill deck when it's empty
							b.GenerateObject (b.slots [rCount]); // Appear new object
						}
						rCount++;
					}
				}
				int akCount = 0;
				// Roof cats are generated into slots 0, 1 and so on; the loop only ends once
				// GenerateCat has raised the roof count to two.
				while (roof.objects.Count < 2){
					if (queue.Count == 0)
						GenerateDeck (trash); // Fill deck when it's empty
					roof.GenerateCat (roof.slots [akCount++]); // Appear new object
				}
			}
			lockHand = false;
		}
	}

	/// <summary>
	/// The mode is chosen by reference identity. Given the trash list, every discarded cat moves to
	/// the queue in random order and trash ends empty. Given any other list, random cats are drawn
	/// until the queue holds 52, skipping ones already queued, so that list must contain at least
	/// 52 distinct cats not yet queued or the loop never ends.
	/// </summary>
	public void GenerateDeck(List<CatManager> list)
	{
		if (list == trash) {
			while(list.Count > 0){
				CatManager C = (list [UnityEngine.Random.Range(0, list.Count)]);
				queue.Enqueue (C); // Add random cat
				list.Remove (C);
			}
			list.Clear ();
		} else {
			while (queue.Count < 52) {
				CatManager C = (list [UnityEngine.Random.Range(0, list.Count)]);
				if (!queue.Contains(C))
					queue.Enqueue (C); // Add random cat
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the queue in a random order, resetting each cat as it is re-enqueued.
	/// </summary>
	private void ShuffleQueue(Queue<CatManager> target)
	{
		List<CatManager> cats = new List<CatManager> ();
		foreach (CatManager c in target)
		{
			cats.Add(c);
		}
		System.Random r = new System.Random();
		target.Clear();
		
		while (cats.Count > 0)
		{
			CatManager c = cats[r.Next(cats.Count)];
			c.Reset();
			target.Enqueue(c);
			cats.Remove(c);
		}
	}
	#endregion

	#region GUI Methods
	/// <summary>
	/// Levels up when experience reaches scoreToReach, up to level 99. It then grants level
	/// rewards, saves the reward list and level, gives rewardActions, and makes the next span the
	/// rounded-up progressionCurve value at the new level. Example: reaching 100 on the way to
	/// level 5 with a curve value of 130.2 sets levelRoofScore 100 and scoreToReach 231.
	/// </summary>
	private void ManageLevel()
	{
		// level <= 98 before the increment makes 99 the top level.
		if (experience >= scoreToReach && level <= 98) { // Level up
			AudioController.Play("level_up");
			level ++;

			Feedback F = CreateFeedback(levelFeedback);
			GameManager.PrintData(F.transform.GetComponent<tk2dTextMesh>(), gameManager.GetText("EvtLevel") + " " + level);
			F.Zoom ();

			// Map of rewards
			if (level == 2)
				GainReward(0, 5);
			else if (level == 4 || level == 5)
				GainReward(0, 1);
			else if (level == 10)
				GainReward(0, 5);
			else if (level == 15){
				// From here, rows of rewardList: 0 basic food, 1 energy, 2 affection, 3 mood, 4
				// diet, 5 pack of all five. The ones digit picks the row for most levels.
				// Examples: level 16 gives row 1, level 12 gives row 2 (ones digit 2 counts only
				// above 10), level 9 gives row 4, level 30 falls through to the pack lists.
				GainReward(0, 3);
				GainReward(2, 1);
				GainReward(3, 1);
			}
			else if (level == 20) {
				GainReward(0, 3);
				GainReward(1, 1);
				GainReward(4, 1);
			}
			else if (level % 10 == 6 || level % 10 == 1)
				GainReward(1, 1);
			else if (level % 10 == 7 || (level % 10 == 2 && level > 10))
				GainReward(2, 1);
			else if (level % 10 == 8 || (level % 10 == 3 && level > 10))
				GainReward(3, 1);
			else if (level % 10 == 9  && level < 90 || (level % 10 == 4 && level > 10))
				GainReward(4, 1);
			else {
				// Levels not matched above are looked up in three lists giving one, two or three
				// packs; level 80 gives four, and level 99 gives seven packs plus one diet.
				List<int> temp = new List<int>();
				temp.Add(3); temp.Add(30); temp.Add(35); temp.Add(40); temp.Add(45);
				if (temp.Contains(level))
					GainReward(5, 1);
				else {
					temp = new List<int>();
					temp.Add(25); temp.Add(55); temp.Add(60); temp.Add(65); temp.Add(70); temp.Add(75);
					if (temp.Contains(level)) 
						GainReward(5, 2);
					else {
						temp = new List<int>();
						temp.Add(50); temp.Add(85); temp.Add(90); temp.Add(95);
						if (temp.Contains(level))
							GainReward(5, 3);
						else if (level == 80)
							GainReward(5, 4);
						else if (level == 99){
							GainReward(5, 7);
							GainReward(4, 1);
						}
					}
				}
			}

			SaveManagerScript.SaveManager.SetData("RewardList", rewardList);

			Vector3 fetePos = levelText.transform.position; fetePos.z -= 5;
			Instantiate (levelParticle, fetePos, Quaternion.identity);
			SaveManagerScript.SaveManager.SetData("Level", level);
			GameManager.PrintData (levelText, level.ToString());
			GameManager.PrintData (gameManager.level.GetComponentInChildren<tk2dTextMesh> (), level.ToString());
			// The old target becomes the new floor. Example: floor 100, target 231 and curve(6) =
			// 150 give floor 231, target 381 and span 150.
			levelRoofScore = scoreToReach;
			scoreToReach = levelRoofScore + Mathf.CeilToInt(progressionCurve.Evaluate(level));
			scoreToLevel = scoreToReach - levelRoofScore;
			SaveManagerScript.SaveManager.SetData("ScoreToReach", scoreToReach);
			SaveManagerScript.SaveManager.SetData("LevelRoofScore", levelRoofScore);
			GainAction (rewardActions);
		}
		else if (experience >= scoreToReach) {
			GainReward(5, 1);
			levelRoofScore = scoreToReach;
			scoreToReach += Mathf.CeilToInt(scoreToLevel * 1.05f);
			scoreToLevel = scoreToReach - levelRoofScore;
		}

		// Fraction of the current span already earned; the bar's x scale shrinks from 0.5 at the
		// level's start to 0 at its end. Example: floor 100, span 200 and experience 150 give
		// 0.25, so the scale is 0.375.
		float lerp = (experience - levelRoofScore)/(float)scoreToLevel;
		float value = Mathf.Lerp(0.5f, 0, lerp);
		progressBar.scale = new Vector3(value, 0.5f, 1);

		// Recursion handles several levels gained by a single score.
		if (experience >= scoreToReach) { // Manage level if score bypass limits
			ManageLevel ();
		}
	}

	/// <summary>
	/// Every GainScore overload forwards to the four-argument one; Vector3.zero means that
	/// CreateFeedback picks the position.
	/// </summary>
	public void GainScore(int num)
	{
		GainScore (num, null, null, Vector3.zero);
	}
	
	public void GainScore(int num, Vector3 pos)
	{
		GainScore (num, null, null, pos);
	}

	public void GainScore(int num, GameObject feedback)
	{
		GainScore (num, null, feedback, Vector3.zero);
	}

	public void GainScore(int num, string subText)
	{
		GainScore (num, subText, null, Vector3.zero);
	}

	/// <summary>
	/// Prefab choice: any subText forces scoreEventFeedback, whose "Text" child shows the subText;
	/// otherwise the given feedback, or scoreFeedback when none is given. Points go to both
	/// experience and score, and XP is stored without calling Save. ManageLevel is not called here.
	/// </summary>
	public void GainScore(int num, string subText, GameObject feedback, Vector3 pos)
	{
		GameObject GO = feedback;
		if (subText != null)
			GO = scoreEventFeedback;
		else if (feedback == null)
			GO = scoreFeedback;

		Feedback F = null;
		// A requested position of exactly the world origin is treated as no position.
		if (pos == Vector3.zero) {
			F = CreateFeedback(GO);
		}
		else {
			F = CreateFeedback(GO, pos);
		}

		GameManager.PrintData (F.gameObject.GetComponent<tk2dTextMesh> (), "+" + num);
		if (subText != null) {
			AudioController.Play("score_event");
			tk2dTextMesh subTXT = F.gameObject.transform.FindChild ("Text").GetComponent<tk2dTextMesh> ();
			GameManager.PrintData (subTXT, subText); }

		F.Zoom ();

		experience += num; // int type
		score += num;
		GameManager.PrintData (scoreCounter, score + " " + gameManager.GetText ("PointsExt"));
		SaveManagerScript.SaveManager.SetData("XP", experience);
	}
	
	public Feedback CreateFeedback (GameObject prefab)
	{
		return CreateFeedback (prefab, Vector3.zero);
	}

	/// <summary>
	/// The prefab's feedback type decides the spawn point when pos is zero. Central uses the main
	/// anchor with z forced to 10, standard a random point between the top-left and bottom-right
	/// anchors, actions a random point between the action anchors, bonus the bonus anchor. Central
	/// feedbacks are then restacked with the others.
	/// </summary>
	public Feedback CreateFeedback (GameObject prefab, Vector3 pos) {
		Vector3 wishPos = pos;
		Feedback F = prefab.GetComponent<Feedback> ();
		if (wishPos == Vector3.zero) {
			if (F.type == FeedbackType.central) {
				wishPos = gameManager.mainAnchor.transform.position; wishPos.z = 10;
			}
			else if (F.type == FeedbackType.standard) {
				wishPos = GameManager.GetRandomPos(gameManager.TopLeftAnchor.transform.position, gameManager.BottomRightAnchor.transform.position);
			} 
			else if (F.type == FeedbackType.actions) {
				wishPos = GameManager.GetRandomPos(gameManager.T_AnchorAction.transform.position, gameManager.B_AnchorAction.transform.position);
			}
			else if (F.type == FeedbackType.bonus){
				wishPos = gameManager.BonusAnchor.transform.position;
			}
		}

		GameObject GO = Instantiate (prefab, wishPos, Quaternion.identity) as GameObject;
		F = GO.GetComponent<Feedback> ();
		F.cGame = this;
		
		if (F.type == FeedbackType.central) 
			CentralFeedbackPos (F);
		return F;
	}

	/// <summary>
	/// Adds the new central feedback and respaces every listed one as a ladder around the main
	/// anchor (300 apart, by the GetLadderPosition arguments), so simultaneous messages do not
	/// overlap.
	/// </summary>
	private void CentralFeedbackPos(Feedback feedback)
	{
		centralFeedbacks.Add (feedback.gameObject);
		for (int i = 0; i < centralFeedbacks.Count; i ++) {
			centralFeedbacks[i].transform.position = GameManager.GetLadderPosition(gameManager.mainAnchor.transform.position, 300, centralFeedbacks.Count, i);
		}
	}
    
	/// <summary>
	/// No clamp at zero here; GameUpdate's check of zero or below still ends the game.
	/// </summary>
	public void UseAction(Vector3 objectPos)
	{
		actions --; // Consume action point
		actionCounter.GetComponent<Animation> ().Play ();
		GameManager.PrintData (actionCounter, actions.ToString ());
	}

	public void GainAction(int num)
	{
		GainAction (num, Vector3.zero);
	}
	
	/// <summary>
	/// Adds the actions, shows "+num" in an action feedback that lasts 0.8 s, and refreshes the
	/// counter; a zero pos means automatic placement.
	/// </summary>
	public void GainAction(int num, Vector3 pos)
	{
		actions += num;
		Feedback F = null;
		if (pos == Vector3.zero) {
			F = CreateFeedback (actionFeedback);
		}
		else {
			F = CreateFeedback (actionFeedback, pos);
		}
		F.duration = 0.8f;
		GameManager.PrintData (F.GetComponent<tk2dTextMesh>(), "+" + num);
		F.Zoom ();
		GameManager.PrintData (actionCounter, actions.ToString ());
	}

	/// <summary>
	/// Shows "-num", then clamps actions at zero, so losing 5 with 3 left leaves 0.
	/// </summary>
	public void LooseAction(int num, Vector3 objectPos)
	{
		actions -= num;
		Feedback F = CreateFeedback (actionFeedback);
		F.duration = 0.8f;
		GameManager.PrintData (F.GetComponent<tk2dTextMesh> (), "-" + num);
		F.Zoom ();
		if (actions < 0)
			actions = 0;
		GameManager.PrintData (actionCounter, actions.ToString ());
	}

	/// <summary>
	/// Positive values get a "+" prefix and negative ones already carry "-"; move chooses a
	/// pop-and-rise animation over an elastic zoom.
	/// </summary>
	private void CreateActionFeedback(int num, Vector3 objectPos, bool move)
	{
		GameObject FF = Instantiate (actionFeedback, objectPos, Quaternion.identity) as GameObject;
		Feedback F = FF.GetComponent<Feedback> ();
		F.cGame = this;
		string symbole = (num > 0)? "+" : string.Empty;
		GameManager.PrintData (FF.GetComponent<tk2dTextMesh> (), symbole + num);
		if (move) F.PopAndUp ();
		else  { F.easeType1 = LeanTweenType.easeOutElastic; F.Zoom (); }
	}

	private void OnCompleteActionFeedback(GameObject obj)
	{
		Destroy (obj);
	}
	#endregion

	#region End level Methods
	/// <summary>
	/// Adds to the pending quantity of one rewardList row (0 to 5); the boxed int is unboxed,
	/// summed and stored back.
	/// </summary>
	public void GainReward(int index, int quantity)
	{
		rewardList [index, 1] = (int)rewardList [index, 1] + quantity;
	}

	/// <summary>
	/// Clearing isRunning first stops GameUpdate from calling this again and stops board refills;
	/// the end menu opens one second later.
	/// </summary>
	public void GameOver()
	{
		isRunning = false;
		StartCoroutine ("EndGameMenu", 1f);
	}

	/// <summary>
	/// Fills the end screen, counts the game, saves XP and thresholds, switches to the GameOver
	/// state and clears the board over 0.5 s. Resetting played lets the next Play start a fresh
	/// game. A better score is stored as best, and score and level go to the leaderboards.
	/// </summary>
	IEnumerator EndGameMenu(float waitTime)
	{
		yield return new WaitForSeconds (waitTime);

		gameManager.gameInfos.GetComponent<Parallaxer> ().Pause (gameManager.transitionDuration);
		GameManager.PrintData (gameOverTitle, gameManager.GetText ("GameOver"));
		GameManager.PrintData (endLevel, gameManager.GetText ("LvlReached") + " : " + level);
		GameManager.PrintData (finalScore, gameManager.GetText ("Score") + " : " + score);
		GameManager.PrintData (handsCount, gameManager.GetText ("Hands") + " : " + hands);
		totalGamePlayed ++;
		SaveManagerScript.SaveManager.SetData ("PlayedNum", totalGamePlayed); SaveManagerScript.SaveManager.SetData("XP", experience);
		SaveManagerScript.SaveManager.SetData("ScoreToReach", scoreToReach); SaveManagerScript.SaveManager.SetData("LevelRoofScore", levelRoofScore);
		gameManager.ChangeState (GameState.GameOver);
		gameOverFirework.SetActive (true);

		CleanGame(0.5f);
		played = false;
		gameManager.pauseMenu.SetAllActive(false);

		if (score > bestScore) {
			SaveManagerScript.SaveManager.SetData ("BestScore", score);
			bestScore = score;
		}
		gameManager.leaderboardManager.SubmitScore (score);
		gameManager.leaderboardManager.SubmitLevel (level);
	}
	
	/// <summary>
	/// Shows at most one pending reward per call. It finds the first row with a quantity, credits
	/// the matching food stores and saves them, then spawns the reward prefab at the main anchor,
	/// 70 units nearer on z. The row is zeroed and saved, and the loop stops. Touch stays off until
	/// a call reaches the last row with nothing pending; then it is re-enabled and, in the GameOver
	/// state, the game is left.
	/// </summary>
	public void GetReward()
	{
		gameManager.touchEnabled = false;
		// Length / Rank is 12 / 2 = 6, the number of rows.
		for (int i = 0; i < (rewardList.Length / rewardList.Rank); i ++) {
			if ((int)rewardList[i, 1] > 0)
			{
				GameObject reward = null;
				switch ((int)rewardList[i, 0])
				{
				case 1:
					petFoodScript.Add ((int)rewardList [i, 1]);
					petFoodScript.SaveFood ();
					reward = basicFoodReward;
					break;

				case 2:
					petFoodEnergyScript.Add ((int)rewardList [i, 1]);
					petFoodEnergyScript.SaveFood ();
					reward = energyFoodReward;
					break;

				case 3:
					petFoodAffectionScript.Add ((int)rewardList [i, 1]);
					petFoodAffectionScript.SaveFood ();
					reward = loveFoodReward;
					break;

				case 4:
					petFoodMoodScript.Add ((int)rewardList [i, 1]);
					petFoodMoodScript.SaveFood ();
					reward = moodFoodReward;
					break;

				case 5:
					petFoodDietScript.Add ((int)rewardList [i, 1]);
					petFoodDietScript.SaveFood ();
					reward = dietFoodReward;
					break;
				// Kind 6 is the pack: the quantity goes to all five food stores.
				case 6:
					petFoodScript.Add ((int)rewardList [i, 1]);
					petFoodEnergyScript.Add ((int)rewardList [i, 1]);
					petFoodAffectionScript.Add ((int)rewardList [i, 1]);
					petFoodMoodScript.Add ((int)rewardList [i, 1]);
					petFoodDietScript.Add ((int)rewardList [i, 1]);
					petFoodScript.SaveFood();
					petFoodEnergyScript.SaveFood ();
					petFoodAffectionScript.SaveFood ();
					petFoodMoodScript.SaveFood ();
					petFoodDietScript.SaveFood();
					reward = packFoodReward;
					break;
				}
				GameObject GO = Instantiate (reward, gameManager.mainAnchor.transform.position, Quaternion.identity) as GameObject;
				GO.transform.Translate(0, 0, -70);
				GameManager.PrintData (GO.GetComponentInChildren<tk2dTextMesh>(), gameManager.GetText("RwrdMltp") + rewardList[i, 1]);
				LeanTween.scale(GO, Vector3.one, 0.5f);
				GO.tag = "Reward";
				rewardList [i, 1] = 0;
				SaveManagerScript.SaveManager.SetData("RewardList", rewardList); SaveManagerScript.SaveManager.Save();
				break;
			} else if (i == (rewardList.Length / rewardList.Rank) - 1) {
				gameManager.touchEnabled = true;
				if (gameManager.GetState() == GameState.GameOver)
					gameManager.LeaveGame();
			}
		}
	}

	/// <summary>
	/// Removes the reward on screen and shows the next one, so rewards are handed out one after
	/// another.
	/// </summary>
	public void NextReward(GameObject previous)
	{
		Destroy (previous);
		GetReward ();
	}

	/// <summary>
	/// Slides roof cats off to the left and each branch 1300 units out to its own side (negative
	/// when fromLeft), calling Clean on the roof or branch when each slide ends.
	/// </summary>
	public void CleanGame(float time)
	{
		foreach (CatManager c in roof.objects) {
			LeanTween.moveX (c.gameObject, -500f, time, new object[] { "ease", LeanTweenType.easeInQuart, "onComplete", "Clean", "onCompleteTarget", roof.gameObject, "onCompleteParam", c });
		}
		foreach(CatBranch b in branches)
		{
			float s = -1300f;
			if (!b.fromLeft) s *= -1;
			LeanTween.moveX(b.gameObject, s, time, new object[] { "ease", LeanTweenType.easeInQuart, "onComplete", "Clean", "onCompleteTarget", b.gameObject });
		}
	}
	#endregion

	#region Gameplay Methods
	/// <summary>
	/// Neighbours of origin: on the same branch, index plus or minus one; on a branch whose id
	/// differs by one, the same index, or also plus or minus one when diagonal. Example: branch 2,
	/// index 3, no diagonal gives indices 2 and 4 on branch 2 and index 3 on branches 1 and 3.
	/// Objects without a branch are skipped, and origin needs a branch whenever any grid object has
	/// one.
	/// </summary>
	public List<GridObject> GetVicinity (bool diagonal, GridObject origin)
	{
		List<GridObject> ret = new List<GridObject>();
		foreach (GridObject go in objectInGrid){
			if (go != origin && go.branch != null){
				if (go.branch == origin.branch) {
					if (go.branchIndex == (origin.branchIndex + 1) || go.branchIndex == (origin.branchIndex - 1))
						ret.Add(go); }
				if (go.branch != origin.branch){
					if (go.branchIndex == origin.branchIndex || (diagonal && (go.branchIndex == origin.branchIndex + 1 || go.branchIndex == origin.branchIndex - 1))){
						if (go.branch.id == origin.branch.id + 1 || go.branch.id == (origin.branch.id - 1))
							ret.Add (go); } } } }
		return ret;
	}
	#endregion

	#region Check Methods
	/// <summary>
	/// One-time tutorial pop-up per special object type; the matching first-seen flag is cleared in
	/// memory and in the save so it is not shown again. Other types get the pop-up without a
	/// message.
	/// </summary>
	public void FirstInfos(GridObjectType type)
	{
		PopUp popUp = gameManager.CreatePopUp ();
		popUp.HideRedButton (true);
		popUp.HideCloseButton (true);
		popUp.HideErrorText (true);
		popUp.SetTitle (gameManager.GetText ("PopUpTitle"));
		popUp.SetGreenText (gameManager.GetText ("PopUpOK"));

		switch (type) 
		{
		case GridObjectType.Angry:
			gameManager.firstAngry = false;
			SaveManagerScript.SaveManager.SetData("Tuto_FirstAngry", false); 
			popUp.SetMessage (gameManager.GetText ("FirstAngryMsg"));
			break;
			
		case GridObjectType.Bomb:
			gameManager.firstBomb = false;
			SaveManagerScript.SaveManager.SetData("Tuto_FirstBomb", false); 
			popUp.SetMessage (gameManager.GetText ("FirstBombMsg"));
			break;
			
		case GridObjectType.Dog:
			gameManager.firstDog  = false;
			SaveManagerScript.SaveManager.SetData("Tuto_FirstDog", false); 
			popUp.SetMessage (gameManager.GetText ("FirstDogMsg"));
			break;
			
		case GridObjectType.Lover:
			gameManager.firstLove = false;
			SaveManagerScript.SaveManager.SetData("Tuto_FirstLove", false); 
			popUp.SetMessage (gameManager.GetText ("FirstLoveMsg"));
			break;
			
		case GridObjectType.Nest:
			gameManager.firstNest = false;
			SaveManagerScript.SaveManager.SetData("Tuto_FirstNest", false); 
			popUp.SetMessage (gameManager.GetText ("FirstNestMsg"));
			break;

		case GridObjectType.Sleeper:
			gameManager.firstSleeper = false;
			SaveManagerScript.SaveManager.SetData("Tuto_FirstSleeper", false); 
			popUp.SetMessage (gameManager.GetText ("FirstSleeperMsg"));
			break;
		}
		popUp.showingSpeed = 0.2f;
		popUp.Show ();
	}

	#region Check Hand Methods
	// Check la main et renvoi le type de main et le rang (carte haute ou non) de la main
	// -> Calcul du ranking de la main
	private int[] CheckHand(List<CatManager> hand)
	{
		// Sorting ascending by rank and then suit makes equal ranks adjacent, and it also reorders
		// the caller's list.
		OrderHand (hand);
		int[] ret = new int[2]; // Code de retour du type de main, et du rang
		bool straight = false;
		bool flush = false;
	
		// Exemple de main retournée :  {1, 10} (pop 10)  ---  {2, 1} (double 1)  ---  {4, 14} (as Straight)
		int[] composite = new int[2] {0, 0};
		// Counts start at 1 because a group of n equal cards shows n - 1 adjacent matches.
		int[] pairCard = new int[2] {1, 1}; // Nombre de cartes pour les paires
	
		// First pass: the lowest-ranked group of equal cats fixes composite[0] and its size.
		// Example: 3,3,8,8,8 gives pairCard[0] = 2 with composite[0] = 3.
		for (int i = 0; i < 4; i++) {
			if (hand [i].rank == hand [i + 1].rank) {
				if (composite [0] == 0 || composite [0] == ((int)hand [i].rank)) {
					pairCard [0]++ ;
					composite [0] = (int)hand [i].rank;
				}
			}
		}

		// Second pass: any other group. In the same example, 8,8,8 gives pairCard[1] = 3 and
		// composite[1] = 8, which becomes a full house of eights.
		for (int i = 0; i < 4; i++) {
			if (hand [i].rank == hand [i + 1].rank && ((int)hand[i].rank) != composite[0]) {
				pairCard [1]++ ;
				composite [1] = (int)hand [i].rank;
			}
		}
	
		// Check Straight
		for (int i = 0; i < 4; i ++) {
			// A break in the run is forgiven only at the last step when the top cat is an Ace
			// and the run starts at Two, which makes A-2-3-4-5 count. The high rank is then
			// hand[3], so the wheel reports 5 and is sorted as the weak straight (type 10).
			if (((int)hand[i].rank) != ((int)(hand [i + 1].rank) - 1))  {
				if (i == 3 && hand[4].rank == CatRank.Ace && hand[0].rank == CatRank.Two){
					straight = true;
					ret[1] = (int)hand[3].rank;
				}
				else{
					break;}
			} else if (i == 3) {
				straight = true;
				ret [1] = (int)hand [4].rank;
			}
		}
	
		// A flush takes the top rank, unless the straight already gave it (5 for A-2-3-4-5).
		for (int i = 0; i < 4; i++) {
			if (hand [i].suit != hand [i + 1].suit)
				break;
			else if (i == 3) {
				flush = true;
				if (!straight)
					ret [1] = (int)hand [4].rank;
			}
		}
	
		// Sort Type of Hand //
		if (flush && straight && ret [1] == 14) { // Royal Flush
			ret [0] = 9;
			return ret;
		} else if (flush && straight) { // Straight Flush
			ret [0] = 8;
			return ret;
		} else if (pairCard [0] == 4) { // Carré
			ret [0] = 7;
			ret [1] = composite [0];
			return ret;
		} else if ((pairCard [0] == 3 && pairCard [1] == 2) || (pairCard [0] == 2 && pairCard [1] == 3)) { // Full House
			ret [0] = 6;
			if (pairCard [0] == 3)
				ret [1] = composite [0];
			else
				ret [1] = composite [1];
			return ret;
		} else if (flush) { // Flush
			ret [0] = 5;
			return ret;
		} else if (straight && ret[1] == 5) { // Petite Quinte
			ret [0] = 10;
			return ret;
		} else if (straight) { // Quinte
			ret [0] = 4;
			return ret;
		} else if (pairCard [0] == 3) { // 3 Of a Kind
			ret [1] = composite [0];
			ret [0] = 3;
			return ret;
		} else if (pairCard [1] == 3) { // 3 Of a Kind
			ret [1] = composite [1];
			ret [0] = 3;
			return ret;
		} else if (pairCard [0] == 2 && pairCard [1] == 2) { // 2 Paire
			// Two pairs report the higher pair. Example: 4,4,9,9,K reports 9.
			if (composite [0] > composite [1])
				ret [1] = composite [0];
			else
				ret [1] = composite [1];
			ret [0] = 2;
			return ret;
		} else if (pairCard [0] == 2) { // 1 Paire
			ret [1] = composite [0];
			ret [0] = 1;
			return ret;
		}
	
		// No combination: the highest cat, last after sorting, gives the rank.
		ret [0] = 0;
		ret [1] = (int)hand[4].rank;
		return ret; // High Card
	}
	
	private void OrderHand(List<CatManager> hand)
	{
		hand.Sort(CompareCat);
	}
	
	/// <summary>
	/// Orders nulls first, then by rank, with suit breaking ties, all ascending.
	/// </summary>
	private static int CompareCat(CatManager x, CatManager y)
	{
		if (x == null)
		{
			if (y == null) return 0;
			else return -1;
		}
		else
		{
			if (y == null) return 1;
		}
		int retval = x.rank.CompareTo(y.rank);
		if (retval != 0)
		{
			return retval;
		}
		else
		{
			return CompareCatBySuit (x, y);
		}
	}
	
	private static int CompareCatBySuit(CatManager x, CatManager y)
	{
		if (x == null)
		{
			if (y == null) return 0;
			else return -1;
		}
		else
		{
			if (y == null) return 1;
		}
		return x.suit.CompareTo(y.suit);
	}
	#endregion // Check Hand
	
	#region Translate Check Result Methods
	/// <summary>
	/// Turns a CheckHand result into display text: the card name for a high card, otherwise a
	/// localized hand name. Codes 4 and 10 share the straight text.
	/// </summary>
	private string HandToString (int[] valeur) // Traitement du résultat de check court
	{
		string retval = string.Empty;
		switch (valeur [0]) {
		case 0: // HComp : High Card
			retval += ValStr (valeur [1]);
			break;
		case 1: // Pair
			retval += gameManager.GetText("HandPair");
			break;
		case 2: // DPair
			retval += gameManager.GetText("HandTwoPairs");
			break;
		case 3: // Brelan
			retval += gameManager.GetText("HandThreeKnd");
			break;
		case 4: // Quinte
			retval += gameManager.GetText("HandStrgt");
			break;
		case 5: // Couleur
			retval += gameManager.GetText("HandFlush");
			break;
		case 6: // Full
			retval += gameManager.GetText("HandFullHs");
			break;
		case 7: // Carré
			retval += gameManager.GetText("HandFourKnd") ;
			break;
		case 8: // Quinte Couleur
			retval += gameManager.GetText("HandStrgtFlush");
			break;
		case 9: // Quinte Flush Royale
			retval += gameManager.GetText("HandRoyFlush");
			break;
		case 10: // Petite Quinte
			retval += gameManager.GetText("HandStrgt");
			break;
		}
		return retval;
	}

	/// <summary>
	/// Returns French connecting words; rank 14 gets the elided forms for types 0 and 2, and any
	/// type other than 0 or 1 takes the last branch.
	/// </summary>
	private string SuffixStr(int type, int highRank)
	{
		if (type == 0) { // of
			if (highRank == 14)
				return (" d'");
			else
				return (" de ");
		}
		else if (type == 1) { // as
			return " aux ";
		}
		else { // An
			if (highRank == 14)
				return (" a l'");
			else
				return " au ";
		}
	}

	/// <summary>
	/// Maps ranks 2 to 14 to localized card names, 14 being the Ace key; any other value returns an
	/// "Invalid Value" string containing the number.
	/// </summary>
	public string ValStr(int highRank)
	{
		switch (highRank)
		{
		case 2: return gameManager.GetText("Card2");
		case 3: return gameManager.GetText("Card3");
		case 4: return gameManager.GetText("Card4");
		case 5: return gameManager.GetText("Card5");
		case 6: return gameManager.GetText("Card6");
		case 7: return gameManager.GetText("Card7");
		case 8: return gameManager.GetText("Card8");
		case 9: return gameManager.GetText("Card9");
		case 10: return gameManager.GetText("Card10");
		case 11: return gameManager.GetText("CardJ");
		case 12: return gameManager.GetText("CardQ");
		case 13: return gameManager.GetText("CardK");
		case 14: return gameManager.GetText("CardA");
		default: return "Invalid Value : " + highRank;
		}
	}
	#endregion // Translate Results
	#endregion
}
