/*
 * Drives the game's menus, screen transitions and platform services around the CatGame component
 * on the same object. Awake loads saved data and parses the JSON text table; Start restores
 * settings, progress and tutorial flags from that save and registers the Twitter and
 * interstitial-ad listeners. A small state machine, in which ChangeState calls ExitState and then
 * StartState, is stepped by coroutines. Each coroutine first enters Transition, runs parallax
 * layers for transitionDuration, then switches to the target state. Touch gestures arrive through
 * OnFingerDown, OnFingerUp and OnDrag, which route taps to the OnPress handlers and move food cans
 * onto cats; touchEnabled gates most of that input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using Spine;
using UnionAssets.FLE;

/// <summary>
/// Expects CatGame and LeaderboardManager components on the same GameObject, since Start fetches
/// both with GetComponent. It also expects the option, social, pause and cards buttons to carry
/// PopingMenu or PauseMenu components.
/// </summary>
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// When true, OnGUI draws a Debug toggle button; the level-editing buttons appear only after
	/// that toggle sets debug.
	/// </summary>
	public		bool							debugMenu = false;
	/// <summary>
	/// JSON text parsed in Awake; GetText expects top-level "FR" and "EN" keys, each holding a list
	/// of objects that map line IDs to strings.
	/// </summary>
	public		TextAsset						textData;
	
	public		tk2dSprite						titleSprite;
	public		tk2dButton						playButton;
	public		tk2dButton						pauseButton;
	public		tk2dButton						optionButton;
	public		tk2dButton						leaveButton;
	public		tk2dButton						helpButton;
	public		tk2dButton						colorButton;
	public		tk2dButton						cardsButton;
	public		tk2dButton						collectionButton;
	public		tk2dButton						handHelpButton;
	public		tk2dButton						shopButton;
	public		tk2dButton						socialButton;
	public		tk2dButton						gameCenterButton;
	public		tk2dButton						facebookButton;
	public		tk2dButton						twitterButton;
	public		tk2dButton						facebookScoreButton;
	public		tk2dButton						twitterScoreButton;
	
	public		GameObject						gameInfosLayer;
	public		GameObject						collectionMenuLayer;
	public		GameObject						inspectorLayer;
	
	public		GameObject						gameInfos;
	public		GameObject						gameOverMenu;
	public		CollectionMenu					collectionMenu;
	public		StoreMenu						storeMenu;
	public		GameObject						collectionWarning;
	public		GameObject 						helpWarning;
	
	public		GameObject						level;
	public		GameObject						tokens;
	
	public		GameObject						title;
	public		GameObject						titleMoon;
	public		GameObject						tokenIcone;
	public		tk2dTextMesh					loadingText;
	
	public		GameObject						background;
	public		GameObject						popUpPrefab;
	
	public		GameObject						mainAnchor;
	public		Transform						TopLeftAnchor;
	public		Transform						BottomRightAnchor;
	public		Transform						T_AnchorAction;
	public		Transform						B_AnchorAction;
	public		Transform						BonusAnchor;
	
	/// <summary>
	/// Seconds spent in the Transition state: parallaxers play or pause over this duration, and
	/// WaitAndState switches to the target state after the same delay.
	/// </summary>
	[Range(0.1f,1f)]
	public		float							transitionDuration;
	[Range(0.1f,1f)]
	public		float							scalingSpeed;
	[Range(0.1f,1f)]
	public		float							backgroundSpeed;
	/// <summary>
	/// Volume given to the Music category while music is on; SetMusic uses 0 when it is off.
	/// </summary>
	[Range(0f,1f)]
	public		float							musicVolume;
	/// <summary>
	/// Volume given to the SFX category while sound is on; SetSound uses 0 when it is off.
	/// </summary>
	[Range(0f,1f)]
	public		float							soundVolume;
	/// <summary>
	/// Games between rating prompts. ExitState(GameOver) replaces a value of zero or less with the
	/// games played plus one, and adds 10 after each prompt.
	/// </summary>
	public		int								gamesBeforeRating;
	public		float							infosLayerTimeout;
	
	public		tk2dTextMesh					CM_Basic;
	public		tk2dTextMesh					CM_Energy;
	public		tk2dTextMesh					CM_Mood;
	public		tk2dTextMesh					CM_Love;
	public		tk2dTextMesh					CM_Diet;
	public		tk2dTextMesh					GI_Actions;
	public		tk2dTextMesh					GI_Score;
	public		tk2dTextMesh					GI_Lvl;
	public		tk2dTextMesh					GI_Hand;
	public		tk2dTextMesh					GI_Grid;
	
	public		CatOverlay						primaryHelpColor;
	public		CatOverlay						secondaryHelpColor;
	
	//SHARING VARIABLES
	public		string							iOSAppLink;  
	public		string							androidAppLink;
	public		string							imgLink;
	public		Texture2D						img;
	
	//LEADERBOARD VARIABLES	
	public		string							idIOS;
	public		string							idAndroid;
	
	//GOOGLE ADMOB ID
	public		string							AdmobIdW8;
	public		string							AdmobIdIOS; 
	public		string							AdmobIdAndroid; 
	
	//SCOREOID ADS ID
	public		string							scoreoidApiKey;
	public		string							scoreoidGameId;	
	
	//PLUGIN VAR
	string										appLink																	;
	/// <summary>
	/// Parsed text table from Awake, mapping a language key to a list of dictionaries; read through
	/// GetText.
	/// </summary>
	Dictionary<string, object>					jsonTextData																;  
	/// <summary>
	/// These arrays are expected to hold two buttons each: SetSound and SetMusic give index 0 the
	/// paw sprite variant and index 1 the plain one, and OnFingerUp checks both indices.
	/// </summary>
	public		tk2dButton[]					musicButtons = new tk2dButton[2]							;
	public		tk2dButton[]					soundButtons = new tk2dButton[2]							;
	/// <summary>
	/// Layers played when leaving the main menu for the game or the collection, and paused when
	/// returning to it.
	/// </summary>
	public		List<Parallaxer>				mainMenuParallaxers = new List<Parallaxer>()				;
	/// <summary>
	/// Layers played on the way into a game and paused by GoToMenu after Game or GameOver.
	/// </summary>
	public		List<Parallaxer>				parallaxers = new List<Parallaxer>()						;
	/// <summary>
	/// Layers played on the way into Collection or HandHelp and paused by GoToMenu after those
	/// states.
	/// </summary>
	public		List<Parallaxer>				collectionParallaxers = new List<Parallaxer>()				;
	/// <summary>
	/// Food can being dragged. CreateDragObject creates it when a drag starts on a stocked food
	/// counter, and OnDrag moves it. OnFingerUp destroys it after its unit either feeds a cat or
	/// goes back to its source.
	/// </summary>
	GameObject									dragObject																	;
	/// <summary>
	/// Last pop-up made by CreatePopUp, hidden before a new one is created.
	/// </summary>
	GameObject									tempPopUp																	;
	/// <summary>
	/// Current state; in this class it is assigned only in ChangeState, so each switch runs the
	/// exit and start actions.
	/// </summary>
	GameState									state																		;
	
	//GAME VARIABLES
	[HideInInspector]
	public		CatGame							catGame																		;
	/// <summary>
	/// Taken from the same GameObject in Start; OnPressRank asks it to show the leaderboard.
	/// </summary>
	[HideInInspector]
	public		LeaderboardManager				leaderboardManager															;
	
	/// <summary>
	/// Color mode for the cats. Start builds it from the saved ColorMode int, OnPressColor cycles
	/// it and SetColorMode applies it.
	/// </summary>
	[HideInInspector]
	public		ColorMod						cMode																		;
	/// <summary>
	/// Holds Costume.None plus every costume whose Suit flag is true in the save, filled in Start.
	/// </summary>
	[HideInInspector]
	public		List<Costume>					availableCostumes																;
	
	/// <summary>
	/// Tutorial flags: a missing save entry counts as true, and Start loads each one from its Tuto_
	/// key.
	/// </summary>
	[HideInInspector]
	public		bool							firstGame = false															;
	[HideInInspector]
	public		bool							firstCollection = false														;
	[HideInInspector]
	public		bool							firstHandHelp = false														;
	[HideInInspector]
	public		bool							firstInspector = false														;
	[HideInInspector]
	public		bool							firstNest = false															;
	[HideInInspector]
	public		bool							firstLove = false															;
	[HideInInspector]
	public		bool							firstDog = false															;
	[HideInInspector]
	public		bool							firstAngry = false															;
	[HideInInspector]
	public		bool							firstBomb = false															;
	[HideInInspector]
	public		bool							firstSleeper = false															;
	/// <summary>
	/// Loaded from the VIP save key; VIP players get the gold title sprite, a hidden token counter
	/// and no flying-token animation in Play.
	/// </summary>
	[HideInInspector]
	public		bool							isVIP																		;		
	/// <summary>
	/// When true, OnPressPlay starts a game without calling PayToken.
	/// </summary>
	[HideInInspector]
	public		bool							gameIsFree																	;
	[HideInInspector]
	public		bool							colorIsActive																;
	/// <summary>
	/// When true, Start skips ad setup and LeaveGame goes to Leave without ShowAdvert.
	/// </summary>
	[HideInInspector]
	public		bool							advertIsInactive															;
	/// <summary>
	/// Gate for touch input: OnFingerDown and OnDrag ignore everything while it is false, and
	/// OnFingerUp then reacts only to the pause button and Reward-tagged objects. Play, the
	/// Collection and HandHelp states and an opened interstitial clear it. OnEndPlayAnimation and
	/// OnIntAdClose set it again.
	/// </summary>
	[HideInInspector]
	public 		bool							touchEnabled = true															;
	
	/// <summary>
	/// Current sound and music switches, loaded in Start and flipped by OnPressSound and
	/// OnPressMusic, which also save them.
	/// </summary>
	bool							soundIsActive;
	bool							musicIsActive;
	
	[HideInInspector]
	public		PopingMenu						optionMenu;
	[HideInInspector]
	public		PopingMenu						socialMenu;
	[HideInInspector]
	public		PopingMenu						cardsMenu;
	[HideInInspector]
	public		PauseMenu						pauseMenu;
	
	//REVIEW
	bool											remindRating																;
	
	//DEBUG
	bool											debug																		;
	
	//ADS
	string											adStatus																	;
	/// <summary>
	/// Set when an interstitial finishes loading and cleared when one closes; ShowAdvert shows an
	/// ad only while it is true.
	/// </summary>
	bool											intBannerIsCached															;
	
	/// <summary>
	/// Handle to the intro track; StartState pauses it at Countdown and recreates or unpauses it on
	/// returning to Menu.
	/// </summary>
	AudioObject										introMusic																	;
	
	/// <summary>
	/// Lets OnLoadingComplete shift the menu elements only the first time it is called.
	/// </summary>
	bool											isLoaded = false															;
	/// <summary>
	/// Set once an FB.Init callback has run, so later presses skip FB.Init and go straight to login
	/// or posting.
	/// </summary>
	bool											isFBInit = false															;
	bool											isTwitterAuth = false														;

	/// <summary>
	/// Immediate-mode debug overlay. The Debug button toggles debug; while it is on, a row of
	/// buttons Screen.width/7 wide sits to its right and a label shows the current level. The
	/// else-if chain lets at most one of those buttons act per OnGUI call.
	/// </summary>
	void OnGUI()
	{
		if(debugMenu)
		{
			if(GUI.Button(new Rect(0, Screen.height / 15, Screen.width/6, Screen.height / 15), "Debug"))
			{
				debug = !debug;
			}
		}
		if(debug)
		{
			if (GUI.Button(new Rect(Screen.width/6, Screen.height / 15, Screen.width/7, Screen.height / 15), "Reset"))
			{
				// Reset wipes all saved data and quits the application.
				SaveManagerScript.SaveManager.ResetAll();
				Application.Quit();
			}
			else if(GUI.Button(new Rect(Screen.width/6 + Screen.width/7 * 1, Screen.height / 15, Screen.width/7, Screen.height / 15), "+1"))
			{
				UpLevel(1);
			}
			else if(GUI.Button(new Rect(Screen.width/6 + Screen.width/7 * 2, Screen.height / 15, Screen.width/7, Screen.height / 15), "+10"))
			{
				UpLevel(10);
			}
			else if(GUI.Button(new Rect(Screen.width/6 + Screen.width/7 * 3, Screen.height / 15, Screen.width/7, Screen.height / 15), "-10"))
			{
				DownLevel(10);
			}
			else if(GUI.Button(new Rect(Screen.width/6 + Screen.width/7 * 4, Screen.height / 15, Screen.width/7, Screen.height / 15), "-1"))
			{
				if(catGame.level > 1)
				{
					DownLevel(1);
				}
			}
			GUI.Label(new Rect(0, 0, Screen.width/7, Screen.height / 15), "L" + catGame.level);
		}
	}

	/// <summary>
	/// Raises the level num times, stopping at 99, then saves level, thresholds and XP. Each step
	/// adds the old level span to experience, makes the old target the new floor, and sets the new
	/// target from the rounded-up progression curve value. Example: at level 2 with floor 100,
	/// target 150 and span 50, a curve value of 72.4 at level 3 gives level 3, experience +50,
	/// floor 150, target 223 and span 73.
	/// </summary>
	void UpLevel(int num)
	{
		for(int i = 0; i < num; i++)
		{
			if(catGame.level < 99)
			{
				catGame.level++;
				catGame.experience += catGame.scoreToLevel;
				catGame.levelRoofScore = catGame.scoreToReach;
				catGame.scoreToReach = catGame.levelRoofScore + Mathf.CeilToInt(catGame.progressionCurve.Evaluate(catGame.level));
				catGame.scoreToLevel = catGame.scoreToReach - catGame.levelRoofScore;
			}
		}
		SaveManagerScript.SaveManager.SetData("Level", catGame.level);
		SaveManagerScript.SaveManager.SetData("ScoreToReach", catGame.scoreToReach);
		SaveManagerScript.SaveManager.SetData("LevelRoofScore", catGame.levelRoofScore);
		SaveManagerScript.SaveManager.SetData("XP", catGame.experience);
		SaveManagerScript.SaveManager.Save();	
	}
	
	/// <summary>
	/// Steps back down num times, never below level 1. The old floor becomes the target, the new
	/// floor is the target minus the rounded-up curve value at the lowered level, and experience
	/// drops by that span. Example: from level 3 with floor 150 and target 223, a curve value of 50
	/// at level 2 gives target 150, floor 100, span 50 and 50 less experience.
	/// </summary>
	void DownLevel(int num)
	{
		for(int i = 0; i < num; i++)
		{
			if(catGame.level > 1)
			{
				catGame.level--;
				catGame.scoreToReach = catGame.levelRoofScore;
				catGame.levelRoofScore = catGame.scoreToReach - Mathf.CeilToInt(catGame.progressionCurve.Evaluate(catGame.level));
				catGame.scoreToLevel = catGame.scoreToReach - catGame.levelRoofScore;
				catGame.experience -= catGame.scoreToLevel;
			}
		}
		SaveManagerScript.SaveManager.SetData("Level", catGame.level);
		SaveManagerScript.SaveManager.SetData("ScoreToReach", catGame.scoreToReach);
		SaveManagerScript.SaveManager.SetData("LevelRoofScore", catGame.levelRoofScore);
		SaveManagerScript.SaveManager.SetData("XP", catGame.experience);
		SaveManagerScript.SaveManager.Save();	
	}

	/// <summary>
	/// Runs before Start: loads the save and parses textData, so the GetText and GetData calls in
	/// Start already have data.
	/// </summary>
	void Awake()
	{
		//LOADING
		SaveManagerScript.SaveManager.Load();
		// The as-cast leaves jsonTextData null if the parsed top-level value is not a dictionary.
		jsonTextData = Json.Deserialize(new StringReader(textData.text)) as Dictionary<string, object>;
	}
	
	// Use this for initialization
	void Start ()
	{
		// Start restores the session from the save in a fixed order. CatGame is fetched before its
		// fields are filled, and the sound and music volumes are set before the intro track starts
		// playing.
		PrintData(loadingText,GetText("Loading"));
		
		availableCostumes = new List<Costume>();
		// None is always available, whatever the save holds.
		availableCostumes.Add(Costume.None);
		
		//INIT
		catGame = this.GetComponent<CatGame>();
		catGame.actionCounter.Commit();
		catGame.colMenu = collectionMenu;

		//AUDIO
		soundIsActive = (bool)SaveManagerScript.SaveManager.GetData("Sound", true);
		SetSound(soundIsActive);

		musicIsActive = (bool)SaveManagerScript.SaveManager.GetData("Music", true);
		SetMusic(musicIsActive);
		
		introMusic = AudioController.Play("intro");
		
		//VIP
		isVIP = (bool)SaveManagerScript.SaveManager.GetData("VIP", false);
		if(isVIP)
		{
			titleSprite.SetSprite("Title_Gold");
			tokenIcone.transform.parent.gameObject.SetActive(false);
		}
		
		//COSTUMES
		foreach (Costume costume in Enum.GetValues(typeof(Costume))) 
		{
			// Other costumes are added only if the save flag named "Suit" followed by the
			// costume's enum name is true.
			if(costume != Costume.None)
			{
				if((bool)SaveManagerScript.SaveManager.GetData("Suit" + costume, false))
				{
					availableCostumes.Add(costume);
				}
			}
		}
		
		//COLOR
		colorIsActive = (bool)SaveManagerScript.SaveManager.GetData("ColorActive", false);
		// cMode still holds its default, whose underlying value is 0, so adding the saved int
		// gives the mode with that underlying value; 3 is used when nothing is saved.
		cMode += (int)SaveManagerScript.SaveManager.GetData("ColorMode", 3);
		// The color mode, and the menu setup started further down, are applied by coroutines after
		// a 0.01 s wait rather than within this call.
		StartCoroutine(WaitAndColor(0.01f));

		//ADS
		gameIsFree = (bool)SaveManagerScript.SaveManager.GetData("FreeGame", false);
		advertIsInactive = (bool)SaveManagerScript.SaveManager.GetData("AdvertInactive", false);
		catGame.totalGamePlayed = (int)SaveManagerScript.SaveManager.GetData("PlayedNum", 0);
		
		//REVIEW
		remindRating = (bool)SaveManagerScript.SaveManager.GetData("RemindRating", true);
		
		//PROGRESSION
		catGame.tokens = (int)SaveManagerScript.SaveManager.GetData("Tokens", catGame.tokensMax);
		// Tokens default to tokensMax when no count is saved.
		PrintData(catGame.tokenCounter,catGame.tokens.ToString());
		
		catGame.experience = (int)SaveManagerScript.SaveManager.GetData("XP",0);
		catGame.level = (int)SaveManagerScript.SaveManager.GetData("Level",1);
		PrintData(catGame.levelText,catGame.level.ToString());	
		

		PrintData(level.GetComponentInChildren<tk2dTextMesh>(),catGame.level.ToString());
		// RestoreFreeTokens gets the saved LastDate string, or the current time as a string when
		// none is saved.
		catGame.RestoreFreeTokens((string)SaveManagerScript.SaveManager.GetData("LastDate",DateTime.Now.ToString()));
			
		//MENUS AND BUTTONS
		optionMenu = optionButton.GetComponent<PopingMenu>();
		socialMenu = socialButton.GetComponent<PopingMenu>();
		pauseMenu = pauseButton.GetComponent<PauseMenu>();
		cardsMenu = cardsButton.GetComponent<PopingMenu>();
		
		StartCoroutine(WaitAndInit(0.01f));
		
		//FOODS COUNTERS
		catGame.petFoodScript.LoadFood(catGame.startingFoodQuantity);
		catGame.petFoodEnergyScript.LoadFood(catGame.startingFoodQuantity);
		catGame.petFoodAffectionScript.LoadFood(catGame.startingFoodQuantity);
		catGame.petFoodMoodScript.LoadFood(catGame.startingFoodQuantity);
		catGame.petFoodDietScript.LoadFood(catGame.startingFoodQuantity);
		
		//TUTORIALS
		firstGame = (bool)SaveManagerScript.SaveManager.GetData("Tuto_FirstGame", true);
		firstCollection = (bool)SaveManagerScript.SaveManager.GetData("Tuto_FirstCollection", true);
		firstHandHelp = (bool)SaveManagerScript.SaveManager.GetData("Tuto_FirstHandHelp", true);
		firstInspector = (bool)SaveManagerScript.SaveManager.GetData("Tuto_FirstInspector", true);
		firstDog = (bool)SaveManagerScript.SaveManager.GetData("Tuto_FirstDog", true);
		firstAngry = (bool)SaveManagerScript.SaveManager.GetData("Tuto_FirstAngry", true);
		firstLove = (bool)SaveManagerScript.SaveManager.GetData("Tuto_FirstLove", true);
		firstNest = (bool)SaveManagerScript.SaveManager.GetData("Tuto_FirstNest", true);
		firstBomb = (bool)SaveManagerScript.SaveManager.GetData("Tuto_FirstBomb", true);
		firstSleeper = (bool)SaveManagerScript.SaveManager.GetData("Tuto_FirstSleeper", true);
		
		// The first-visit warnings on the collection and hand-help buttons stay visible until
		// OnPressCollection or OnPressHandHelp hides them.
		if(firstCollection)
		{
			collectionWarning.SetActive(true);
		}
		if(firstHandHelp)
		{
			helpWarning.SetActive(true);
		}
		
		//COLLECTION MENU PRINT
		PrintData(CM_Basic,GetText("CM_Basic"));
		PrintData(CM_Energy, GetText("CM_Energy"));
		PrintData(CM_Love, GetText("CM_Love"));
		PrintData(CM_Mood, GetText("CM_Mood"));
		PrintData(CM_Diet, GetText("CM_Diet"));
		
		//GAME INFO MENU PRINT
		PrintData(GI_Actions,GetText("GI_Actions"));
		PrintData(GI_Score, GetText("GI_Score"));
		PrintData(GI_Lvl, GetText("GI_Lvl"));
		PrintData(GI_Hand, GetText("GI_Hand"));
		PrintData(GI_Grid, GetText("GI_Grid"));
		
		// appLink is the link attached by the Facebook feed post and the main Twitter post.
		appLink = androidAppLink;
		
		//INIT TWITTER
		Console.WriteLine("Initializing Twitter");
		// Listeners are registered before Init, so the twitter_inited event can reach
		// OnTwitterInit, which then removes itself.
		SA_Singleton<AndroidTwitterManager>.instance.addEventListener("twitter_inited", OnTwitterInit);
		SA_Singleton<AndroidTwitterManager>.instance.addEventListener("post_succeeded", OnTwitterPost);
		SA_Singleton<AndroidTwitterManager>.instance.addEventListener("post_failed", OnTwitterPostFailed);
		SA_Singleton<AndroidTwitterManager>.instance.Init();
		
		//INIT LEADERBOARD
		leaderboardManager = this.gameObject.GetComponent<LeaderboardManager>();
		
		//INIT GOOGLE ADS
		if(!advertIsInactive)
		{
			// The interstitial listeners and the first ad request exist only when ads are active;
			// OnIntAdLoaded marks the ad as cached for ShowAdvert.
			GoogleMobileAd.Init();			
			GoogleMobileAd.addEventListener("on_interstitial_ad_loaded", OnIntAdLoaded);
			GoogleMobileAd.addEventListener("on_interstitial_ad_opened", OnIntAdOpen);
			GoogleMobileAd.addEventListener("on_interstitial_ad_closed", OnIntAdClose);
			
			//INTERSTITIAL
			GoogleMobileAd.LoadInterstitialAd();
			Console.WriteLine("Creating Interstitial Banner");
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		//GAME UPDATE
		catGame.GameUpdate();
	}
	
	//STATE MACHINE
	//TRANSITION FUNCTIONS

	public GameState GetState()
	{
		return state;
	}
	
	/// <summary>
	/// Runs the old state's exit actions, stores the new state, then runs its start actions, so
	/// every switch, including into Transition, goes through both. Switching to the same state runs
	/// both again. If the store menu is open, ShowStore is called on each change.
	/// </summary>
	public void ChangeState(GameState newState)
	{
		ExitState(state);
		state = newState;
		StartState(state);
		if(storeMenu.isOpen)
		{
			storeMenu.ShowStore();
		}
	}
	
	/// <summary>
	/// Undoes what StartState set up for the state being left; Countdown and Transition have no
	/// exit actions.
	/// </summary>
	void ExitState(GameState previousState)
	{
		switch(previousState)
		{
		case GameState.Menu:
			ShowPlayButton(false);
			optionMenu.CloseMenu();
			socialMenu.CloseMenu();
			cardsMenu.CloseMenu();
			break;
		case GameState.Game:
			AudioController.Stop("ingame");
			break;
		case GameState.Countdown:
			break;
		case GameState.GameOver:
			LeanTween.moveLocalY(gameOverMenu, 927, backgroundSpeed);
			
			// A non-positive interval becomes games played plus one, which this check cannot meet,
			// since games played is less than that.
			if(gamesBeforeRating <= 0)
			{
				gamesBeforeRating = catGame.totalGamePlayed + 1;
			}
			// The prompt fires only when reminders are on and games played is a whole multiple of
			// the interval; each prompt raises the interval by 10. Example: interval 5 and 10
			// games give div 2.0, so the pop-up shows and the interval becomes 15; 12 games give
			// 2.4 and no prompt.
			float div = (float)catGame.totalGamePlayed / gamesBeforeRating;
			if(remindRating && catGame.totalGamePlayed >= gamesBeforeRating && div == (int)div)
			{
				gamesBeforeRating = gamesBeforeRating + 10;
				ShowRatePopUp();
			}
			break;
		case GameState.Collection:
			collectionMenu.CleanCollection(0.1f);
			collectionMenu.cardInspector.Hide();
			collectionMenu.EnablePetFood(false);
			break;
		case GameState.HandHelp:
			collectionMenu.CleanCollection(0.1f);
			break;
		}
	}
	
	/// <summary>
	/// Performs the entry actions of the new state; most cases pair with a case in ExitState that
	/// undoes them.
	/// </summary>
	void StartState(GameState newState)
	{
		switch(newState)
		{
		case GameState.Menu:
			// Returning to Menu creates the intro track if there is none and music is on, or
			// unpauses it if Countdown paused it.
			if(introMusic == null && musicIsActive)
			{
				introMusic = AudioController.Play("intro");
			}
			if(introMusic != null)
			{
				if(introMusic.IsPaused(true) && musicIsActive)
				{
					introMusic.Unpause();
				}
			}
			// Frees unreferenced assets, restores the play button, rotates it back to 0 degrees
			// from the 270 set by PlayAnimation, and resets the game.
			Resources.UnloadUnusedAssets();
			ShowPlayButton(true);
			pauseMenu.SetAllActive(false);
			LeanTween.rotateZ(playButton.gameObject,0, 0.7f,
			                  new object[]{
				"ease", LeanTweenType.easeInOutSine
			});
			catGame.ResetAll();
			break;
		case GameState.Game:
			pauseMenu.SetMainActive(true);
			catGame.Launch();
			AudioController.Play("ingame");
			break;
		case GameState.Countdown:
			if(introMusic != null)
			{
				introMusic.Pause();
			}
			catGame.Play();
			break;
		case GameState.GameOver:
			// Removes the object named Fight(Clone), the name Unity gives an instantiated copy,
			// and stops the fight and snoring loops before the game-over sound. The menu slides to
			// local y 0 here, and ExitState slides it back to 927.
			Destroy(GameObject.Find("Fight(Clone)"));
			AudioController.Stop("fight");
			AudioController.Stop("cat_snoring");
			AudioController.Play("game_over");
			LeanTween.moveLocalY(gameOverMenu, 0, backgroundSpeed);
			break;
		case GameState.Collection:
			touchEnabled = false;
			pauseMenu.SetMainActive(true);
			collectionMenu.Launch();
			break;
		case GameState.HandHelp:
			touchEnabled = false;
			pauseMenu.SetMainActive(true);
			collectionMenu.LaunchHelp();
			break;
		case GameState.Transition:
			AudioController.Play("cat_moving");
			break;
		}
	}
	
	/// <summary>
	/// Returns to the menu from any screen. It closes the pause menu if it is open, or else slides
	/// the background to local y 980. After a game over it also stops the countdown, hides the
	/// counters and cleans the board. The save is written before the menu transition starts.
	/// </summary>
	public IEnumerator Leave()
	{
		if(pauseMenu.IsOpen)
		{
			OnPressPause(pauseButton);
			pauseMenu.SetAllActive(false);
		}
		else
		{
			LeanTween.moveLocalY(background, 980, backgroundSpeed);
		}
		 
		if(state == GameState.GameOver)
		{
			catGame.played = false;
			catGame.countdown.StopCountdown();
			catGame.isRunning = false;
			catGame.scoreCounter.renderer.enabled = false;
			catGame.deckCounter.renderer.enabled = false;
			catGame.actionCounter.renderer.enabled = false;
			catGame.CleanGame(0.1f);
			
		}
		SaveManagerScript.SaveManager.Save();
		yield return StartCoroutine(GoToMenu());
	}
	
	/// <summary>
	/// Starts a game from the menu. Touch stays off for the whole animation until
	/// OnEndPlayAnimation turns it back on. Branches return to their initial positions before the
	/// transition.
	/// </summary>
	public IEnumerator Play()
	{
		touchEnabled = false;
		catGame.scoreCounter.renderer.enabled = true;
		catGame.deckCounter.renderer.enabled = true;
		catGame.actionCounter.renderer.enabled = true;
		
		foreach(CatBranch branch in catGame.branches)
		{
			branch.transform.localPosition = branch.initPos;
		}
		
		if(!isVIP)
		{
			// The token clone flies from the token counter to the play button in 0.5 s. Its
			// onComplete calls PlayAnimation by name on this object, and the clone is destroyed
			// after the same 0.5 s wait.
			GameObject tempToken = Instantiate(tokenIcone, tokenIcone.transform.position, Quaternion.identity) as GameObject;
			LeanTween.move(tempToken, playButton.transform.position, 0.5f
			               ,new object[]{
				"ease", LeanTweenType.easeInSine,
				"onComplete", "PlayAnimation",
				"onCompleteTarget", this.gameObject
			});
			yield return new WaitForSeconds(0.5f);
			Destroy(tempToken);
		}
		else
		{
			// VIP players wait the same 0.5 s before the animation, without the token clone.
			yield return new WaitForSeconds(0.5f);
			PlayAnimation();
		}
	}

	/// <summary>
	/// Rotates the play button to 270 degrees over 0.7 s; LeanTween then calls OnEndPlayAnimation
	/// by name on this GameObject, so both names must stay methods reachable there.
	/// </summary>
	void PlayAnimation()
	{
		LeanTween.rotateZ(playButton.gameObject, 270f, 0.7f
		                  ,new object[]{
			"ease", LeanTweenType.easeInOutSine,
			"onComplete", "OnEndPlayAnimation",
			"onCompleteTarget", this.gameObject
		});
	}
	/// <summary>
	/// Starts the game transition and gives touch back to the player.
	/// </summary>
	void OnEndPlayAnimation()
	{
		StartCoroutine(GoToGame());
		touchEnabled = true;
	}
	
	/// <summary>
	/// Enters Transition and plays the collection and main-menu layers together; the caller
	/// switches to the final state after transitionDuration.
	/// </summary>
	void TransitionCollection()
	{
		ChangeState(GameState.Transition);
		foreach(Parallaxer parallaxer in collectionParallaxers)
		{
			parallaxer.Play(transitionDuration);
		}
		foreach(Parallaxer parallaxer in mainMenuParallaxers)
		{
			parallaxer.Play(transitionDuration);
		}
	}
	/// <summary>
	/// Enters Transition and plays the game and main-menu layers together.
	/// </summary>
	void TransitionGame()
	{
		ChangeState(GameState.Transition);
		foreach(Parallaxer parallaxer in parallaxers)
		{
			parallaxer.Play(transitionDuration);
		}
		foreach(Parallaxer parallaxer in mainMenuParallaxers)
		{
			parallaxer.Play(transitionDuration);
		}
	}

	/// <summary>
	/// Both collection screens share the same transition and differ only in the state entered
	/// afterward.
	/// </summary>
	public IEnumerator GoToCollection()
	{
		TransitionCollection();
		yield return StartCoroutine(WaitAndState(transitionDuration, GameState.Collection));
	}
	public IEnumerator GoToHandHelp()
	{
		TransitionCollection();
		yield return StartCoroutine(WaitAndState(transitionDuration, GameState.HandHelp));
	}
	
	/// <summary>
	/// The game transition ends in Countdown, whose start calls catGame.Play.
	/// </summary>
	public IEnumerator GoToGame()
	{
		TransitionGame();
		yield return StartCoroutine(WaitAndState(transitionDuration, GameState.Countdown));
	}
	
	/// <summary>
	/// The previous state is read before ChangeState overwrites it, since it decides which group
	/// pauses: game layers after Game or GameOver, collection layers after Collection or HandHelp,
	/// none otherwise. Main-menu layers always pause.
	/// </summary>
	public IEnumerator GoToMenu()
	{
		GameState previousState = state;
		ChangeState(GameState.Transition);
		if(previousState == GameState.Game || previousState == GameState.GameOver)
		{
			foreach(Parallaxer parallaxer in parallaxers)
			{
				parallaxer.Pause(transitionDuration);
			}
		}
		else if(previousState == GameState.Collection || previousState == GameState.HandHelp)
		{
			foreach(Parallaxer parallaxer in collectionParallaxers)
			{
				parallaxer.Pause(transitionDuration);
			}
		}
		
		foreach(Parallaxer parallaxer in mainMenuParallaxers)
		{
			parallaxer.Pause(transitionDuration);
		}
		
		yield return StartCoroutine(WaitAndState(transitionDuration, GameState.Menu));
	}
	
	//WAIT
	public IEnumerator WaitAndColor(float waitTime)
	{
		// SetColorMode updates colorButton and calls Init on each cat in catGame.cats once the
		// wait is over.
		yield return new WaitForSeconds(waitTime);
		SetColorMode();
	}
	/// <summary>
	/// Initialises the option and social pop-up menus with their children hidden, and hides the
	/// color button unless ColorActive is true in the save.
	/// </summary>
	public IEnumerator WaitAndInit(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		optionMenu.Init();
		optionMenu.SetChildActive(false);
		socialMenu.Init();
		socialMenu.SetChildActive(false);
		
		if(!colorIsActive)
		{
			colorButton.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// State change delayed by waitTime; the parameter shadows the state field.
	/// </summary>
	public IEnumerator WaitAndState(float waitTime, GameState state)
	{
		yield return new WaitForSeconds(waitTime);
		ChangeState(state);
	}

	/// <summary>
	/// Toggles the pause menu, with the matching open or close sound, based on its IsOpen flag at
	/// the moment of the call.
	/// </summary>
	void OnPressPause(tk2dButton source)
	{
		if(pauseMenu.IsOpen)
		{
			pauseMenu.CloseMenu();
			AudioController.Play("menu_close");
		}
		else
		{
			pauseMenu.OpenMenu();
			AudioController.Play("menu_open");
		}
	}
	
	void OnPressPlay(tk2dButton source)
	{
		AudioController.Play("chip_click");
		// && binds tighter than ||, so PayToken runs only in a paid game. A free game always
		// starts, and a paid one starts only if PayToken succeeds; otherwise the NoToken pop-up
		// shows with a single Ok button.
		if(!gameIsFree && catGame.PayToken(catGame.gameTokenCost) || gameIsFree)
		{
			StartCoroutine(Play());
		}
		else 
		{
			PopUp popUp = CreatePopUp();
			popUp.HideCloseButton(true);
			popUp.SetTitle(GetText("NoTokenTitle"));
			popUp.SetMessage(GetText("NoTokenMsg"));
			popUp.SetGreenText("Ok");
			popUp.HideRedButton(true);
			popUp.HideErrorText(true);
			popUp.showingSpeed = 0.2f;
			popUp.Show();
		}
	}
	
	/// <summary>
	/// Route back to the menu when ads are on: ShowAdvert either shows an interstitial, whose close
	/// handler calls Leave, or calls Leave itself.
	/// </summary>
	public void LeaveGame()
	{
		if(!advertIsInactive)
		{
			ShowAdvert();
		}
		else
		{
			StartCoroutine(Leave());
		}
	}
	
	/// <summary>
	/// Stops any pending HideInfos and hides the info layers first. In Game it ends the game
	/// through catGame.GameOver instead of leaving; in other states it leaves straight away.
	/// </summary>
	void OnPressLeave(tk2dButton source)
	{
		StopCoroutine("HideInfos");
		HideAll();
		if(state == GameState.Game)
		{
			catGame.GameOver();
		}
		else
		{
			StartCoroutine(Leave());
		}
	}
	
	/// <summary>
	/// Shows the help pop-up for the current state, then toggles the pause menu.
	/// </summary>
	void OnPressHelp(tk2dButton source)
	{
		ShowInfos();
		OnPressPause(pauseButton);
	}
	
	/// <summary>
	/// Hides the first-visit warning if it is still showing, then starts the collection transition.
	/// </summary>
	void OnPressCollection(tk2dButton source)
	{
		AudioController.Play("chip_click");
		if(collectionWarning.activeInHierarchy)
		{
			collectionWarning.SetActive(false);
		}
		StartCoroutine(GoToCollection());
	}
	void OnPressHandHelp(tk2dButton source)
	{
		AudioController.Play("chip_click");
		if(helpWarning.activeInHierarchy)
		{
			helpWarning.SetActive(false);	
		}
		StartCoroutine(GoToHandHelp());
	}
	
	/// <summary>
	/// OnFingerUp blocks this while the store menu is tweening.
	/// </summary>
	void OnPressShop(tk2dButton source)
	{
		storeMenu.ShowStore();
	}
	
	/// <summary>
	/// The option, social and cards handlers each toggle their PopingMenu with chip open or close
	/// sounds. OnFingerDown also calls them to close a menu when a tap lands outside it.
	/// </summary>
	void OnPressOption(tk2dButton source)
	{
		if(optionMenu.IsOpen)
		{
			AudioController.Play("chip_close");
			optionMenu.CloseMenu();
		}
		else
		{
			AudioController.Play("chip_open");
			optionMenu.OpenMenu();
		}
	}	
	
	void OnPressSocial(tk2dButton source)
	{
		if(socialMenu.IsOpen)
		{
			AudioController.Play("chip_close");
			socialMenu.CloseMenu();
		}
		else
		{
			AudioController.Play("chip_open");
			socialMenu.OpenMenu();
		}
	}	
	
	void OnPressCards(tk2dButton source)
	{
		if(cardsMenu.IsOpen)
		{
			AudioController.Play("chip_close");
			cardsMenu.CloseMenu();
		}
		else
		{
			AudioController.Play("chip_open");
			cardsMenu.OpenMenu();
		}
	}
			
	/// <summary>
	/// Closes the social menu before the leaderboard opens.
	/// </summary>
	void OnPressRank(tk2dButton source)
	{
		AudioController.Play("chip_click");
		
		socialMenu.CloseMenu();
		leaderboardManager.ShowLeaderboard();
	}
	
	/// <summary>
	/// Cycles color modes by adding one to the enum and wrapping to Normal once the value passes
	/// Bleu, then saves and applies the mode. While the mode is Lock, a press only plays the click
	/// sound.
	/// </summary>
	void OnPressColor(tk2dButton source)
	{
		AudioController.Play("chip_click");
		if(cMode != ColorMod.Lock)
		{
			cMode = cMode + 1;
			if(cMode > ColorMod.Bleu)
			{
				cMode = ColorMod.Normal;
			}
			SaveManagerScript.SaveManager.SetData("ColorMode", (int)cMode);
			SaveManagerScript.SaveManager.Save();
			SetColorMode();
		}
	}
	
	/// <summary>
	/// Applies cMode. Each mode has its own colorButton sprite set and sets catGame.colorExtend:
	/// empty for Normal and Lock, _ORANGE or _BLEU otherwise. Lock also disables the button. A
	/// value matching no case keeps the previous sprites and suffix. Afterward Init runs on every
	/// cat in catGame.cats.
	/// </summary>
	public void SetColorMode()
	{
		if(cMode == ColorMod.Normal)
		{
			colorButton.GetComponent<tk2dSprite>().SetSprite("Couleur1");
			colorButton.buttonDownSprite = "Couleur_active_1";
			colorButton.buttonUpSprite = "Couleur1";
			colorButton.buttonPressedSprite = "Couleur_active_1";
			colorButton.enabled = true;
			catGame.colorExtend = string.Empty;
		}
		else if(cMode == ColorMod.Orange)
		{
			colorButton.GetComponent<tk2dSprite>().SetSprite("Couleur2");
			colorButton.buttonDownSprite = "Couleur_active_2";
			colorButton.buttonUpSprite = "Couleur2";
			colorButton.buttonPressedSprite = "Couleur_active_2";
			colorButton.enabled = true;
			catGame.colorExtend = "_ORANGE";
		}
		else if(cMode == ColorMod.Bleu)
		{
			colorButton.GetComponent<tk2dSprite>().SetSprite("Couleur3");
			colorButton.buttonDownSprite = "Couleur_active_3";
			colorButton.buttonUpSprite = "Couleur3";
			colorButton.buttonPressedSprite = "Couleur_active_3";
			colorButton.enabled = true;
			catGame.colorExtend = "_BLEU";
		}
		else if(cMode == ColorMod.Lock)
		{
			colorButton.GetComponent<tk2dSprite>().SetSprite("Base_noir");
			colorButton.buttonDownSprite = "Base_active_noir";
			colorButton.buttonUpSprite = "Base_noir";
			colorButton.buttonPressedSprite = "Base_active_noir";
			catGame.colorExtend = string.Empty;
			colorButton.enabled = false;
		}
		
		// Refreshes the button's sprite ids after its sprite names change.
		colorButton.UpdateSpriteIds();
		foreach(CatManager cat in catGame.cats)
		{
			cat.Init();
		}
	}
	
	/// <summary>
	/// Passes the opposite of the current flag to SetSound, flips the flag, and saves it at once.
	/// </summary>
	void OnPressSound(tk2dButton source)
	{
		if(!soundIsActive)
		{
			SetSound(true, source);
		}
		else
		{
			SetSound(false, source);
		}
		soundIsActive = !soundIsActive;
		SaveManagerScript.SaveManager.SetData("Sound", soundIsActive);
		SaveManagerScript.SaveManager.Save();
	}
	
	/// <summary>
	/// Sets the SFX volume and rebuilds both sound buttons' sprite names: "Son", then "_patte" for
	/// index 0 only, then "_off" when muted, with "_active" added for the down and pressed names.
	/// pawPart is cleared on reaching index 1 and stays cleared. Example: muting gives
	/// Son_patte_off and Son_off. The pressed button keeps its current sprite; only its state names
	/// change.
	/// </summary>
	void SetSound(bool val, tk2dButton source = null)
	{
		if(val)
		{
			AudioController.GetCategory("SFX").Volume = soundVolume;
		}
		else
		{
			AudioController.GetCategory("SFX").Volume = 0f;	
		}
		string pawPart = "_patte"; 
		string offPart = val?string.Empty:"_off"; 
		
		foreach(tk2dButton button in soundButtons)
		{
			if(button == soundButtons[1])
				pawPart = string.Empty;
			if(source == null || button != source)
				button.GetComponent<tk2dSprite>().SetSprite("Son" + pawPart + offPart); 
			button.buttonDownSprite = "Son" + pawPart + offPart +"_active"; 
			button.buttonUpSprite = "Son" + pawPart + offPart; 
			button.buttonPressedSprite = "Son" + pawPart + offPart +"_active"; 
			button.UpdateSpriteIds();
		}
	}
	
	/// <summary>
	/// Music counterpart of OnPressSound, saved under the Music key.
	/// </summary>
	void OnPressMusic(tk2dButton source)
	{
		if(!musicIsActive)
		{
			SetMusic(true, source);
		}
		else
		{
			SetMusic(false, source);
		}
		musicIsActive = !musicIsActive;
		SaveManagerScript.SaveManager.SetData("Music", musicIsActive);
		SaveManagerScript.SaveManager.Save();
	}
	
	/// <summary>
	/// Uses the same naming scheme as SetSound with the prefix "Music". It also starts or stops the
	/// ingame track when toggled during Game.
	/// </summary>
	void SetMusic(bool val, tk2dButton source = null)
	{
		if(val)
		{
			AudioController.GetCategory("Music").Volume = musicVolume;
		}
		else
		{
			AudioController.GetCategory("Music").Volume = 0f;	
		}
		string pawPart = "_patte"; 
		string offPart = val ? string.Empty : "_off"; 
		
		foreach(tk2dButton button in musicButtons)
		{
			if(button == musicButtons[1])
				pawPart = string.Empty;
			
			if(source == null || button != source)
				button.GetComponent<tk2dSprite>().SetSprite("Music" + pawPart + offPart); 
			button.buttonDownSprite = "Music" + pawPart + offPart +"_active"; 
			button.buttonUpSprite = "Music" + pawPart + offPart; 
			button.buttonPressedSprite = "Music" + pawPart + offPart +"_active";
			button.UpdateSpriteIds();
		}
		if(val && state == GameState.Game)
		{
			AudioController.Play("ingame");
		}
		else if(!val && state == GameState.Game)
		{
			AudioController.Stop("ingame");
		}
	}	
	
	/// <summary>
	/// Tap-down handling. A touch on the game-over menu claims a reward, and a touch outside the
	/// pause menu and its items closes it. In Menu, a touch outside a popping menu's button and
	/// children closes that menu; a null selection counts as outside.
	/// </summary>
	void OnFingerDown(FingerDownEvent evt) 
	{
		if(!touchEnabled)
		{
			return;
		}
		if(evt.Selection == gameOverMenu && state == GameState.GameOver)
		{
			catGame.GetReward();		
		}
		
		if(pauseMenu.IsOpen && evt.Selection != pauseButton.gameObject &&  !pauseMenu.items.Contains(evt.Selection))
		{
			OnPressPause(pauseButton);
			pauseButton.GetComponent<tk2dSprite>().SetSprite("Pause");	
		}
		
		
		if(state == GameState.Menu)
		{
			if(optionMenu.IsOpen)
			{
				if(evt.Selection == null || (evt.Selection != optionButton.gameObject && !optionMenu.Childs.Contains(evt.Selection.transform)))
				{
					OnPressOption(optionButton);
				}
			}
			if(socialMenu.IsOpen)
			{
				if(evt.Selection == null ||(evt.Selection != socialButton.gameObject && !socialMenu.Childs.Contains(evt.Selection.transform)))
				{
					OnPressSocial(socialButton);
				}
			}
			if(cardsMenu.IsOpen)
			{
				if(evt.Selection == null ||(evt.Selection != cardsButton.gameObject && !cardsMenu.Childs.Contains(evt.Selection.transform)))
				{
					OnPressCards(cardsButton);
				}
			}
			// Touching any of the three menu buttons while the store is open calls ShowStore
			// again, the same call ChangeState makes when the store is open.
			if(evt.Selection == cardsButton.gameObject || evt.Selection == socialButton.gameObject || evt.Selection == optionButton.gameObject)
			{
				if(storeMenu.isOpen)
				{
					storeMenu.ShowStore();
				}
			}
		}
	}
		
	/// <summary>
	/// Release handling, in order: the touch-disabled case, dropping a dragged can, then one button
	/// action chosen by the first matching branch.
	/// </summary>
	void OnFingerUp(FingerUpEvent evt) 
	{
		if(!touchEnabled)
		{
			// With touch off, the pause button still works, and a Reward object shrinks to zero in
			// 0.1 s. NextReward then runs on catGame's object with that object as its argument.
			if(evt.Selection == pauseButton.gameObject)
			{
				OnPressPause(pauseButton);
			}
			else if(evt.Selection != null && evt.Selection.CompareTag("Reward"))
			{
				LeanTween.scale(evt.Selection, Vector3.zero, 0.1f
				                ,new object[]{
					"ease", LeanTweenType.linear,
					"onComplete", "NextReward",
					"onCompleteTarget", catGame.gameObject,
					"onCompleteParam", evt.Selection
				});
			}
			return;
		}
		// A can released over a cat feeds it; released anywhere else, its unit goes back to the
		// source counter through Add(1). Either way the can is destroyed.
		if(dragObject != null)
		{
			CatManager cat = null;
			if(evt.Selection != null)
			{
				cat = evt.Selection.GetComponent<CatManager>();
			}
			Food food = dragObject.GetComponent<Food>().source;
			
			if(cat != null && food != null)
			{
				cat.Feeding(food);
			}
			else if(food != null)
			{
				food.Add(1);
			}
			Destroy(dragObject);
		}
		
		// Closing the pause menu on an outside tap takes priority in Game, Collection and
		// HandHelp; because of the else below, no button fires on that same release.
		if(pauseMenu.IsOpen && evt.Selection != null && evt.Selection != pauseMenu && !pauseMenu.Childs.Contains(evt.Selection.transform) &&
		   (state == GameState.Game || state == GameState.Collection || state == GameState.HandHelp))
		{
			OnPressPause(pauseButton);
		}
		else
			//MENU
			if(evt.Selection == playButton.gameObject && state == GameState.Menu && !LeanTween.isTweening(storeMenu.gameObject) && !storeMenu.isOpen)
			{
				// Play responds only in Menu while the store is closed and not tweening.
				OnPressPlay(playButton);
			}
			else if(evt.Selection == pauseButton.gameObject)
			{
				OnPressPause(pauseButton);
			}
			else if(evt.Selection == leaveButton.gameObject)
			{
				OnPressLeave(leaveButton);
			}
			else if(evt.Selection == optionButton.gameObject && !LeanTween.isTweening(storeMenu.gameObject))
			{
				OnPressOption(optionButton);
			}
			else if(evt.Selection == colorButton.gameObject)
			{
				OnPressColor(colorButton);
			}	
			else if(evt.Selection == soundButtons[0].gameObject || evt.Selection == soundButtons[1].gameObject)
			{
				// The touched button itself is passed, so SetSound and SetMusic leave its current
				// sprite alone.
				OnPressSound(evt.Selection.GetComponent<tk2dButton>());
			}
			else if(evt.Selection == musicButtons[0].gameObject || evt.Selection == musicButtons[1].gameObject)
			{
				OnPressMusic(evt.Selection.GetComponent<tk2dButton>());
			}			
			else if(evt.Selection == helpButton.gameObject)
			{
				OnPressHelp(helpButton);
			}
			else if(evt.Selection == cardsButton.gameObject && !LeanTween.isTweening(storeMenu.gameObject))
			{
				OnPressCards(cardsButton);
			}
			else if(evt.Selection == collectionButton.gameObject)
			{
				OnPressCollection(collectionButton);
			}
			else if(evt.Selection == handHelpButton.gameObject)
			{
				OnPressHandHelp(handHelpButton);
			}
			else if(evt.Selection == shopButton.gameObject && !LeanTween.isTweening(storeMenu.gameObject))
			{
				OnPressShop(shopButton);
			}
			else if(evt.Selection == socialButton.gameObject && !LeanTween.isTweening(storeMenu.gameObject))
			{
				OnPressSocial(socialButton);
			}
			else if(evt.Selection == gameCenterButton.gameObject)
			{
				OnPressRank(gameCenterButton);
			}
			else if(evt.Selection == facebookButton.gameObject)
			{
				OnPressFB(facebookButton);
			}
			else if(evt.Selection == twitterButton.gameObject)
			{
				OnPressTwitter(twitterButton);
			}
			else if(evt.Selection == facebookScoreButton.gameObject)
			{
				OnPressFB(facebookScoreButton);
			}
			else if(evt.Selection == twitterScoreButton.gameObject)
			{
				OnPressTwitter(twitterScoreButton);
			}
			else if(evt.Selection == storeMenu.nextButton.gameObject)
			{
				storeMenu.NextPage();
			}
			else if(evt.Selection == storeMenu.previousButton.gameObject)
			{
				storeMenu.PreviousPage();
			}
	}
	
	/// <summary>
	/// Active only in Collection and HandHelp with touch on. On a gesture's first frame it may pick
	/// up a food can; without a can, the drag scrolls the collection menu; with one, the can
	/// follows the finger. value is the screen-space y of the world-space move, used as the scroll
	/// step.
	/// </summary>
	void OnDrag(DragGesture gesture) 
	{
		if(!touchEnabled)
		{
			return;
		}
		float value = Camera.main.WorldToScreenPoint(gesture.DeltaMove).y;			
		if(state == GameState.Collection || state == GameState.HandHelp)
		{
			// StartTime equal to Time.time marks the gesture's first frame, so a can is picked up
			// only when a drag starts on a counter with stock above 0.
			if(dragObject == null && gesture.StartTime == Time.time)
			{
				if(gesture.StartSelection == catGame.petFoodScript.transform.gameObject && catGame.petFoodScript.stock > 0)
				{
					CreateDragObject(catGame.petFoodScript.transform);
				}
				else if(gesture.StartSelection == catGame.petFoodEnergyScript.transform.gameObject && catGame.petFoodEnergyScript.stock > 0)
				{
					CreateDragObject(catGame.petFoodEnergyScript.transform);
				}
				else if(gesture.StartSelection == catGame.petFoodAffectionScript.transform.gameObject && catGame.petFoodAffectionScript.stock > 0)
				{
					CreateDragObject(catGame.petFoodAffectionScript.transform);
				}
				else if(gesture.StartSelection == catGame.petFoodMoodScript.transform.gameObject && catGame.petFoodMoodScript.stock > 0)
				{
					CreateDragObject(catGame.petFoodMoodScript.transform);
				}
				else if(gesture.StartSelection == catGame.petFoodDietScript.transform.gameObject && catGame.petFoodDietScript.stock > 0)
				{
					CreateDragObject(catGame.petFoodDietScript.transform);
				}
				if(dragObject != null)
				{
					dragObject.transform.parent = mainAnchor.transform;
					Vector3 dragPos = dragObject.transform.localPosition;
					dragPos.z = -1;
					dragObject.transform.localPosition = dragPos;
				}
			}
			else if(dragObject == null)
			{
				// With the card inspector up, a drag of more than 50 units up or down hides it;
				// smaller drags return without scrolling.
				if(collectionMenu.cardInspector.isUp && (gesture.TotalMove.y > 50f || gesture.TotalMove.y < -50f))
				{
					collectionMenu.cardInspector.Hide();
				}
				else if(collectionMenu.cardInspector.isUp)
				{
					return;
				}
				Vector3 curPos = collectionMenu.transform.localPosition;
				float curY = curPos.y;
				// The step is clamped so the menu stays between downY and topY. Example: with topY
				// 500, curY 480 and a step of 40, the step becomes 20; at curY 500 it becomes 0
				// and the Translate below is skipped.
				if(curY + value > collectionMenu.topY)
				{
					value = collectionMenu.topY - curY;
				}
				else if(curY + value < collectionMenu.downY)
				{
					value = collectionMenu.downY - curY;
				}
				
				if((value < 0 && curY > collectionMenu.downY) || (value > 0 && curY < collectionMenu.topY))
				{
					collectionMenu.transform.Translate(0f, value, 0f);
				}
			}
			else
			{
				// Turning off the can's collider lets raycasts reach what lies beneath it, so
				// OnFingerUp can find the cat at release.
				if(dragObject.collider.enabled)
				{
					dragObject.collider.enabled = false;
				}
				// The finger's screen position is mapped to world space while the can keeps its
				// own z.
				Vector3 targetPos = Camera.main.ScreenToWorldPoint(gesture.Position);
				targetPos.z = dragObject.transform.position.z;
				dragObject.transform.position = targetPos;
			}
		}
	}
	
	/// <summary>
	/// Takes one unit from the counter and spawns a can only if that succeeded; the can records its
	/// source, so OnFingerUp can feed with it or refund that counter.
	/// </summary>
	void CreateDragObject(Transform source)
	{
		Food food = source.GetComponent<Food>();
		
		if(food.Remove(1))
		{
			dragObject = Instantiate(food.foodCan, source.position, Quaternion.identity) as GameObject;
			dragObject.GetComponent<Food>().SetSource(source.gameObject);
		}
	}

	/// <summary>
	/// The invite button closes the social menu and runs the app-request path; the score button
	/// runs the feed path. FB.Init is called only until the first init callback has run, after
	/// which the path runs directly.
	/// </summary>
	void OnPressFB(tk2dButton source)
	{
		if(!isFBInit && source == facebookButton)
		{
			socialMenu.CloseMenu();
			FB.Init(OnFBInit_AppRequest, null);
		}
		else if(!isFBInit && source == facebookScoreButton)
		{
			FB.Init(OnFBInit_FeedRequest, null);
		}
		else if(source == facebookButton)
		{
			socialMenu.CloseMenu();
			OnFBInit_AppRequest();
		}
		else if(source == facebookScoreButton)
		{
			OnFBInit_FeedRequest();
		}
	}
	
	/// <summary>
	/// Shared by init and login: when not logged in, it asks for login, and the login callback
	/// re-enters here to post the score feed. A failed login leaves the callback with nothing to
	/// do.
	/// </summary>
	void OnFBInit_FeedRequest()
	{
		if(!isFBInit)
		{
			isFBInit = true;
			Console.WriteLine("FB is init");
		}
		
		if(!FB.IsLoggedIn)
		{
			FB.Login("email,publish_actions",AuthCallBack_FeedRequest);
		}
		else
		{
			FBFeedRequest();
		}
	}
	/// <summary>
	/// App-request counterpart of OnFBInit_FeedRequest, with the same login loop.
	/// </summary>
	void OnFBInit_AppRequest()
	{
		if(!isFBInit)
		{
			isFBInit = true;
			Console.WriteLine("FB is init");
		}
		
		if(!FB.IsLoggedIn)
		{
			FB.Login("email,publish_actions",AuthCallBack_AppRequest);
		}
		else
		{
			FBAppRequest();
		}
	}
	
	/// <summary>
	/// Re-entry after a login attempt; only a successful login continues to posting.
	/// </summary>
	void AuthCallBack_FeedRequest(FBResult result)
	{
		if (FB.IsLoggedIn)
		{
			OnFBInit_FeedRequest();
		}
	}
	
	void AuthCallBack_AppRequest(FBResult result)
	{
		if (FB.IsLoggedIn)
		{
			OnFBInit_AppRequest();
		}
	}
	
	/// <summary>
	/// Sends an app request whose message and title come from the text table.
	/// </summary>
	void FBAppRequest()
	{
		if (FB.IsLoggedIn)
		{
			string title = GetText("FBAppRqstTitle");
			FB.AppRequest (GetText("FBAppRqstMsg"), null, null, null, null,
			               string.Empty, title, null);
		}
		else
		{
			Console.WriteLine("User cancelled login");
		}
	}
	
	/// <summary>
	/// Posts a feed story with appLink, imgLink and a caption built from ScoreMsgStart, the score,
	/// PointsExt and ScoreMsgEnd.
	/// </summary>
	void FBFeedRequest()
	{
		if (FB.IsLoggedIn)
		{			
			FB.Feed (string.Empty, appLink, GetText("FBFeedRqstName"),
			         GetText("FBFeedRqstDesc"), GetText("ScoreMsgStart") + " " + catGame.score + GetText("PointsExt") + " "
			         + GetText("ScoreMsgEnd"), imgLink, string.Empty, string.Empty, 
			         string.Empty, string.Empty, null, null);
		}
		else
		{
			Console.WriteLine("User cancelled login");
		}
	}
	
	/// <summary>
	/// Reads the authentication state, then either authenticates first or opens the post pop-up at
	/// once. For authentication, the matching handler listens to both success and failure and
	/// checks IsAuthed itself. The invite button closes the social menu in both paths.
	/// </summary>
	void OnPressTwitter(tk2dButton source)
	{
		isTwitterAuth = SA_Singleton<AndroidTwitterManager>.instance.IsAuthed;
		
		if(!isTwitterAuth && source == twitterButton)
		{
			socialMenu.CloseMenu();
			
			Console.WriteLine("Twitter is being authentificated");
			SA_Singleton<AndroidTwitterManager>.instance.addEventListener("authentication_succeeded", TwitterMessage);
			SA_Singleton<AndroidTwitterManager>.instance.addEventListener("authentication_failed", TwitterMessage);
			SA_Singleton<AndroidTwitterManager>.instance.AuthenticateUser();
		}
		else if(!isTwitterAuth && source == twitterScoreButton)
		{
			socialMenu.CloseMenu();
			
			Console.WriteLine("Twitter is being authentificated");
			SA_Singleton<AndroidTwitterManager>.instance.addEventListener("authentication_succeeded", TwitterScore);
			SA_Singleton<AndroidTwitterManager>.instance.addEventListener("authentication_failed", TwitterScore);
			SA_Singleton<AndroidTwitterManager>.instance.AuthenticateUser();
		}
		
		if(isTwitterAuth &&  source == twitterButton)
		{
			socialMenu.CloseMenu();
			TwitterMessage();
		}
		else if(isTwitterAuth &&  source == twitterScoreButton)
		{
			TwitterScore();
		}
	}
	
	/// <summary>
	/// Removes itself after the first init event and records an existing authentication.
	/// </summary>
	void OnTwitterInit() 
	{
		SA_Singleton<AndroidTwitterManager>.instance.removeEventListener("twitter_inited", OnTwitterInit);
		if(SA_Singleton<AndroidTwitterManager>.instance.IsAuthed)
		{
			isTwitterAuth = true;
			Console.WriteLine("Twitter Initialized and Authentificated");
		}
		else
		{
			Console.WriteLine("Twitter Initialized");
		}
	}
	
	/// <summary>
	/// Drops both auth listeners, so a later authentication does not reopen this pop-up. If authed,
	/// it shows a confirm pop-up whose green button posts the invite.
	/// </summary>
	void TwitterMessage()
	{
		isTwitterAuth = true;
		SA_Singleton<AndroidTwitterManager>.instance.removeEventListener("authentication_succeeded", TwitterMessage);
		SA_Singleton<AndroidTwitterManager>.instance.removeEventListener("authentication_failed", TwitterMessage);
		
		if(SA_Singleton<AndroidTwitterManager>.instance.IsAuthed)
		{
			string message = GetText("FBAppRqstMsg") + " " + GetText("TwitterTag");
			PopUp popUp = CreatePopUp();
			popUp.HideRedButton(true);
			popUp.HideErrorText(true);
			popUp.SetTitle("Twitter");
			popUp.SetMessage(message);
			popUp.SetGreenText(GetText("SendBtn"));
			popUp.OnGreen = OnTwitterAuth_Main;
			popUp.Show();
		}
		else
		{
			Console.WriteLine("Twitter failed to authentificate");
		}
	}
	
	/// <summary>
	/// Posts the invite text, the tag and appLink.
	/// </summary>
	public void OnTwitterAuth_Main()
	{
		SA_Singleton<AndroidTwitterManager>.instance.PostWithAuthCheck(GetText("FBAppRqstMsg") + " " + GetText("TwitterTag") + " " + appLink);
	}
	
	/// <summary>
	/// Score version of TwitterMessage; the pop-up's green button posts through
	/// OnTwitterAuth_Score.
	/// </summary>
	void TwitterScore()
	{
		isTwitterAuth = true;
		SA_Singleton<AndroidTwitterManager>.instance.removeEventListener("authentication_succeeded", TwitterScore);
		SA_Singleton<AndroidTwitterManager>.instance.removeEventListener("authentication_failed", TwitterScore);
		
		if(SA_Singleton<AndroidTwitterManager>.instance.IsAuthed)
		{
			string message = GetText("ScoreMsgStart") + " " + catGame.score + GetText("PointsExt") + " "
				+ GetText("ScoreMsgEnd") + " " + GetText("TwitterTag");
			PopUp popUp = CreatePopUp();
			popUp.HideRedButton(true);
			popUp.HideErrorText(true);
			popUp.SetTitle("Twitter");
			popUp.SetMessage(message);
			popUp.SetGreenText(GetText("SendBtn"));
			popUp.OnGreen = OnTwitterAuth_Score;
			popUp.Show();
		}
		else
		{
			Console.WriteLine("Twitter failed to authentificate");
		}
	}
	
	/// <summary>
	/// Builds the score message from catGame.score at the moment of sending.
	/// </summary>
	public void OnTwitterAuth_Score()
	{
		isTwitterAuth = true;
		SA_Singleton<AndroidTwitterManager>.instance.PostWithAuthCheck(GetText("ScoreMsgStart") + " " + catGame.score + GetText("PointsExt") + " "
		                                                               + GetText("ScoreMsgEnd") + " " + GetText("TwitterTag"));
	}
	
	void OnTwitterPost() 
	{
		Console.WriteLine("Posted on Twitter");
	}
	
	void OnTwitterPostFailed() 
	{
		Console.WriteLine("Failed to post on Twitter");
	}
	
	/// <summary>
	/// Opens the Google Play connection through its singleton.
	/// </summary>
	void InitLeaderboard()
	{
		SA_Singleton<GooglePlayConnection>.instance.connect();   
	}
	
	//STATIC METHODS
	public static void PrintData(tk2dTextMesh mesh, string text)
	{
		// Commit applies the new text to the mesh.
		mesh.text = text;
		mesh.Commit();
	}
	
	/// <summary>
	/// Spreads quantity points evenly on a vertical line from origin+decal down to origin-decal,
	/// ends excluded, and returns the one at index. Point p sits at p/(quantity+1) of the way down.
	/// Example: quantity 3 and decal 2 give y offsets +1, 0 and -1. index must lie in 0 to
	/// quantity-1.
	/// </summary>
	public static Vector3 GetLadderPosition(Vector3 origin, float decal, int quantity, int index)
	{
		Vector3[] corners = new Vector3[quantity];
		
		Vector3 topCorner = origin + new Vector3(0 ,decal, 0);
		Vector3 bottomCorner = origin + new Vector3(0 ,-decal, 0);
		
		for(int p = 1 ; p <= quantity; p++)
		{
			float pos = p / (quantity + 1f);
			corners[p - 1] =  Vector3.Lerp(topCorner, bottomCorner, pos);
		}
		
		return corners[index]; 
	}

	/// <summary>
	/// Random point in the box between the two corners, with z taken from top.
	/// </summary>
	public static Vector3 GetRandomPos(Vector3 top, Vector3 bottom)
	{
		float x = UnityEngine.Random.Range(top.x, bottom.x);
		float y = UnityEngine.Random.Range(top.y, bottom.y);
		float z = top.z;
		return new Vector3(x,y,z); 
	} 
	
	/// <summary>
	/// Looks up lineID in the French list when the system language is French and in the English
	/// list otherwise. Every entry is scanned, so a later entry with the same key wins, and a
	/// missing key returns "Error".
	/// </summary>
	public string GetText(string lineID)
	{
		string lineText = "Error";
		List<object> text;
		SystemLanguage lang =	Application.systemLanguage;
		switch(lang)
		{
		case SystemLanguage.French:
			text = ((List<object>)jsonTextData["FR"]);
			break;
		default:
			text = ((List<object>)jsonTextData["EN"]);
			break;
		}
		foreach(Dictionary<string, object> entry in text)
		{
			
			if(entry.ContainsKey(lineID))
			{
				lineText = (string)entry[lineID];
			}	
		}
		return lineText;
	}
	
	/// <summary>
	/// Moves the background to local y 0 when shown and to y 1000 when hidden.
	/// </summary>
	public void ShowBackground(bool value)
	{
		Vector3 bgPos = background.transform.localPosition;
		
		if(value)
		{
			bgPos.y = 0;
		}
		else
		{
			bgPos.y = 1000;
		}
		
		background.transform.localPosition = bgPos;
	}
	
	/// <summary>
	/// Toggles both the play button's collider and its renderer, so a hidden button cannot be
	/// tapped either.
	/// </summary>
	public void ShowPlayButton(bool value)
	{
		
		if(value)
		{
			playButton.collider.enabled = true;
			playButton.renderer.enabled = true;
		}
		else
		{
			playButton.collider.enabled = false;
			playButton.renderer.enabled = false;		
		}
	}
	
	/// <summary>
	/// Its body runs only once: it shifts the menu buttons and the level and token displays along z
	/// by -110 or -120, and hides the loading text.
	/// </summary>
	public void OnLoadingComplete()
	{
		if(!isLoaded)
		{
			isLoaded = true;
			playButton.gameObject.transform.Translate(0f,0f,-110f);
			cardsButton.gameObject.transform.Translate(0f,0f,-120f);
			socialButton.gameObject.transform.Translate(0f,0f,-120f);
			shopButton.gameObject.transform.Translate(0f,0f,-120f);
			optionButton.gameObject.transform.Translate(0f,0f,-120f);
			level.transform.Translate(0f,0f,-120f);
			tokens.transform.Translate(0f,0f,-120f);
			loadingText.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Opens the native rate dialog with texts from the table and the store page; OnRatePopUpClose
	/// handles the answer.
	/// </summary>
	public void ShowRatePopUp()
	{
		AndroidRateUsPopUp rate = AndroidRateUsPopUp.Create(GetText("RateTitle"), 
		                                                    GetText("RateMsg"), 
		                                                    "https://play.google.com/store/apps/details?id=com.belrazo.PokerCats", 
		                                                    GetText("RateRate"), 
		                                                    GetText("RateRmd"), 
		                                                    GetText("RateDcl"));
		rate.addEventListener("complete", OnRatePopUpClose); 
	}
	
	/// <summary>
	/// Rating or declining stops future prompts and writes RemindRating false to the save data,
	/// which a later Save call, such as the one in Leave, persists. Remind keeps prompting.
	/// </summary>
	void OnRatePopUpClose(CEvent e)
	{
		AndroidRateUsPopUp rate = e.dispatcher as AndroidRateUsPopUp;
		rate.removeEventListener("complete", OnRatePopUpClose);
		
		AndroidDialogResult result = (AndroidDialogResult)   ((int) e.data);
		switch(result) {
		case AndroidDialogResult.RATED:
			remindRating = false;
			SaveManagerScript.SaveManager.SetData("RemindRating", false);
			break;
		case AndroidDialogResult.REMIND:
			break;
		case AndroidDialogResult.DECLINED:
			remindRating = false;
			SaveManagerScript.SaveManager.SetData("RemindRating", false);
			break;
		}
	}
	
	public PopUp CreatePopUp()
	{
		return CreatePopUp(popUpPrefab);
	}
	
	/// <summary>
	/// Keeps one pop-up at a time: the previous one is hidden, then the prefab is spawned at
	/// mainAnchor, parented to it and moved -80 on z.
	/// </summary>
	public PopUp CreatePopUp(GameObject prefab)
	{
		if(tempPopUp != null)
		{
			tempPopUp.GetComponent<PopUp>().Hide();
		}
		tempPopUp = Instantiate(prefab, mainAnchor.transform.position, Quaternion.identity) as GameObject;
		tempPopUp.transform.parent = mainAnchor.transform;
		tempPopUp.transform.Translate(0f,0f,-80f);
		return tempPopUp.GetComponent<PopUp>();
	}

	/// <summary>
	/// Shows the help pop-up matching the state. Game gets game help; Collection gets inspector
	/// help when the card inspector is up and collection help otherwise; HandHelp gets hand help.
	/// Other states show nothing.
	/// </summary>
	public void ShowInfos()
	{
		StopCoroutine("HideInfos");
		HideAll();
		PopUp p = null;
		switch(state)
		{
		case GameState.Game:
			p = CreatePopUp();
			p.HideCloseButton(true);
			p.HideRedButton(true);
			p.HideErrorText(true);
			p.SetGreenText(GetText("PopUpOK"));
			p.SetTitle(GetText("GameHelpTitle"));
			p.SetMessage(GetText("GameHelpMsg"));
			p.showingSpeed = 0.2f;
			p.Show();
			break;
		case GameState.Collection:
			if(collectionMenu.cardInspector.isUp)
			{
				p = CreatePopUp();
				p.HideCloseButton(true);
				p.HideRedButton(true);
				p.HideErrorText(true);
				p.SetGreenText(GetText("PopUpOK"));		
				p.SetTitle(GetText("InspHelpTitle"));
				p.SetMessage(GetText("InspHelpMsg"));
				p.showingSpeed = 0.2f;
				p.Show();
			}
			else
			{
				p = CreatePopUp();
				p.HideCloseButton(true);
				p.HideRedButton(true);
				p.HideErrorText(true);
				p.SetGreenText(GetText("PopUpOK"));		
				p.SetTitle(GetText("CollHelpTitle"));
				p.SetMessage(GetText("CollHelpMsg"));
				p.showingSpeed = 0.2f;
				p.Show();
			}
			break;
		case GameState.HandHelp:
			p = CreatePopUp();
			p.HideCloseButton(true);
			p.HideRedButton(true);
			p.HideErrorText(true);
			p.SetGreenText(GetText("PopUpOK"));		
			p.SetTitle(GetText("HandHelpTitle"));
			p.SetMessage(GetText("HandHelpMsg"));
			p.showingSpeed = 0.2f;
			p.Show();
			break;
		}
	}
	
	void HideAll()
	{
		gameInfosLayer.SetActive(false);
		collectionMenuLayer.SetActive(false);
		inspectorLayer.SetActive(false);
	}
	
	/// <summary>
	/// After waitTime, hides the info layer for the current state; HandHelp hides nothing.
	/// </summary>
	IEnumerator HideInfos(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		switch(state)
		{
		case GameState.Game:
			gameInfosLayer.SetActive(false);
			break;
		case GameState.Collection:
			if(collectionMenu.cardInspector.isUp)
			{
				inspectorLayer.SetActive(false);
			}
			else
			{
				collectionMenuLayer.SetActive(false);
			}
			break;
		case GameState.HandHelp:
			break;
		}
	}
	
	/// <summary>
	/// With a cached interstitial it shows the ad, and OnIntAdClose later calls Leave. Without one
	/// it requests a load for next time and leaves at once. An exception from the ad calls also
	/// leads to Leave.
	/// </summary>
	void ShowAdvert()
	{
		if(intBannerIsCached && !advertIsInactive)
		{
			try
			{
				GoogleMobileAd.ShowInterstitialAd();
			}
			catch(Exception e)
			{
				Console.WriteLine("AdMob Error " + e.ToString());
				StartCoroutine(Leave());
			}
		}
		else if(!intBannerIsCached && !advertIsInactive)
		{
			try
			{
				// Initialises the ad controller first if it is not yet initialised.
				if(!GoogleMobileAd.controller.IsInited)
				{
					GoogleMobileAd.Init();
				}
				GoogleMobileAd.LoadInterstitialAd();
			}
			catch(Exception e)
			{
				Console.WriteLine("AdMob Error " + e.ToString());
				StartCoroutine(Leave());
				return;
			}
			StartCoroutine(Leave());
		}
		else
		{
			StartCoroutine(Leave());
		}
	}
	
	/// <summary>
	/// After the ad closes, returns to the menu, restores touch, and requests the next
	/// interstitial.
	/// </summary>
	void OnIntAdClose()
	{
		StartCoroutine(Leave());
		touchEnabled = true;
		intBannerIsCached = false;
		GoogleMobileAd.LoadInterstitialAd();
	}
	
	/// <summary>
	/// Touch is off while the ad is open.
	/// </summary>
	void OnIntAdOpen()
	{
		touchEnabled = false;
	}
	void OnIntAdLoaded()
	{
		intBannerIsCached = true;
	}
	
}
