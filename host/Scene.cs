/*
 * Builds every object the game's scripts find at start and fills in their inspector fields by
 * direct assignment. This happens between Engine.BeginLoad and Engine.EndLoad, followed by
 * particle preloading. Small helpers create named objects at local positions under a parent and
 * attach the Renderer, Collider, tk2dSprite, tk2dTextMesh or tk2dButton components that the
 * scripts and the host's view rely on. Prefabs made through Engine.MakePrefab are built before the
 * components that reference them, and GameManager and CatGame are assigned last, once all their
 * targets exist. With the tester flag, a CatTester is added to game.cats[0] after loading, which
 * requires at least one cat to exist by then.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds the game's scene as the engine's loader would: the objects, components and inspector values
/// that the scripts read. The numbers here are the scene's data.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Assigned just before Engine.EndLoad, so they already hold the scene's components while
	/// loading ends.
	/// </summary>
	public static GameManager gameManager { get; private set; }
	public static CatGame catGame { get; private set; }

	/// <summary>Builds the scene, awakens it, and preloads the particles; frames are run by the caller.</summary>
	public static void Build(bool debug, bool tester)
	{
		// Every object below, prefabs included, is created before the matching Engine.EndLoad call
		// near the end of this method.
		Engine.BeginLoad();

		// The camera sits at z -100 and carries the MainCamera tag.
		GameObject camera = Obj("Main Camera", null, 0, 0, -100);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		Obj("GlobalRaycaster", null).AddComponent<ScreenRaycaster>();
		GameObject mainAnchor = Obj("MainAnchor", null);
		GameObject background = Sprite("Background", null, 0, 1000);

		// PREFABS
		GameObject love = Particle("LoveParticle", 1f), brokenLove = Particle("BrokenLoveParticle", 1f), fight = Particle("Fight", 2f);
		GameObject scratch = Particle("ScratchParticle", 1f), touched = Particle("TouchedParticle", 0.5f);
		GameObject destroyed = Particle("DestroyedParticle", 1f), explosion = Particle("ExplosionParticle", 1f);
		GameObject levelParticle = Particle("LevelParticle", 3f);
		// The level particle loops, and its CFX3_AutoStopLoopedEffect gets 1.5 as effectDuration,
		// while the system's own duration is 3.
		levelParticle.GetComponent<ParticleSystem>().loop = true;
		levelParticle.AddComponent<CFX3_AutoStopLoopedEffect>().effectDuration = 1.5f;

		// The cat prefab receives its four particle prefabs and is handed to CatInstantiator
		// further down.
		GameObject catPrefab = Prefab("Cat");
		CatManager cat = catPrefab.AddComponent<CatManager>();
		cat.type = GridObjectType.Cat;
		cat.loveParticle = love;
		cat.brokenLoveParticle = brokenLove;
		cat.fightParticle = fight;
		cat.scratchParticle = scratch;
		Tappable(catPrefab);
		catPrefab.AddComponent<SkeletonAnimation>();
		catPrefab.AddComponent<TapRecognizer>();

		GameObject nestPrefab = Prefab("Nest");
		NestManager nest = nestPrefab.AddComponent<NestManager>();
		nest.type = GridObjectType.Nest;
		// The nest's touch count, rewards, cooldown and loss are scene values, stored as given.
		nest.touchNeeded = 4;
		nest.scoreReward = 20;
		nest.actionsReward = 3;
		nest.explosionCooldown = 5;
		nest.explosionLoss = 3;
		// The bomb countdown text is a child placed 40 units above the nest.
		nest.countdown = Text("BombCountdown", nestPrefab.transform, 0, 40);
		nest.touchedParticle = touched;
		nest.destroyedParticle = destroyed;
		nest.explosionParticle = explosion;
		nest.basicFoodFeedback = FeedbackPrefab("BasicFoodFeedback", FeedbackType.food);
		nest.energyFoodFeedback = FeedbackPrefab("EnergyFoodFeedback", FeedbackType.food);
		nest.moodFoodFeedback = FeedbackPrefab("MoodFoodFeedback", FeedbackType.food);
		nest.loveFoodFeedback = FeedbackPrefab("LoveFoodFeedback", FeedbackType.food);
		nest.dietFoodFeedback = FeedbackPrefab("DietFoodFeedback", FeedbackType.food);
		nest.packFoodFeedback = FeedbackPrefab("PackFoodFeedback", FeedbackType.food);
		Tappable(nestPrefab);
		nestPrefab.AddComponent<SkeletonAnimation>();
		nestPrefab.AddComponent<TapRecognizer>();

		GameObject popUpPrefab = Prefab("PopUp");
		// The pop-up prefab starts at zero scale.
		popUpPrefab.transform.localScale = Vector3.zero;
		popUpPrefab.AddComponent<Renderer>();
		PopUp popUp = popUpPrefab.AddComponent<PopUp>();
		popUpPrefab.AddComponent<FingerUpDetector>();
		popUp.showingSpeed = 0.3f;
		popUp.showingDistance = 600f;
		popUp.titleText = Text("Title", popUpPrefab.transform, 0, 150);
		popUp.messageText = Text("Message", popUpPrefab.transform, 0, 50);
		popUp.errorText = Text("Error", popUpPrefab.transform, 0, 0);
		// The close, green and red buttons are children of the pop-up, and each coloured button
		// has its own text child.
		popUp.closeButton = Button("Close", popUpPrefab.transform, 180, 180, "Close");
		popUp.greenButton = Button("Green", popUpPrefab.transform, 80, -120, "Button_green");
		popUp.greenText = Text("GreenText", popUp.greenButton.transform, 0, 0);
		popUp.redButton = Button("Red", popUpPrefab.transform, -80, -120, "Button_red");
		popUp.redText = Text("RedText", popUp.redButton.transform, 0, 0);

		// MENU: its layer is placed above the screen and starts one distance below, in view.
		Parallaxer menuScenery = Obj("MenuScenery", null, 0, 1000).AddComponent<Parallaxer>();
		// The distance equals the layer's y offset of 1000 at creation.
		menuScenery.distance = 1000;
		Transform menu = menuScenery.transform;
		tk2dSprite title = Sprite("Title", menu, 0, 300).GetComponent<tk2dSprite>();
		title.SetSprite("Title");
		tk2dTextMesh loadingText = Text("LoadingText", menu, 0, -300);
		tk2dButton playButton = Button("PlayButton", menu, 0, 0, "Play");
		GameObject level = Obj("Level", menu, -200, 420);
		Text("LevelText", level.transform, 0, 0);
		GameObject tokens = Obj("Tokens", menu, 200, 420);
		GameObject tokenIcon = Sprite("TokenIcon", tokens.transform, -40, 0);
		tk2dTextMesh tokenCounter = Text("TokenCounter", tokens.transform, 0, 0);

		// Each sub-menu's items are children of their button, stacked 100 units apart above it,
		// and Menu hides them.
		tk2dButton optionButton = Button("OptionButton", menu, -250, -400, "Option");
		tk2dButton colorButton = Button("ColorButton", optionButton.transform, 0, 100, "Couleur1");
		tk2dButton soundButton = Button("SoundButton", optionButton.transform, 0, 200, "Son");
		tk2dButton musicButton = Button("MusicButton", optionButton.transform, 0, 300, "Music");
		Menu(optionButton, colorButton, soundButton, musicButton);

		tk2dButton socialButton = Button("SocialButton", menu, -125, -400, "Social");
		tk2dButton rankButton = Button("RankButton", socialButton.transform, 0, 100, "Rank");
		tk2dButton facebookButton = Button("FacebookButton", socialButton.transform, 0, 200, "Facebook");
		tk2dButton twitterButton = Button("TwitterButton", socialButton.transform, 0, 300, "Twitter");
		Menu(socialButton, rankButton, facebookButton, twitterButton);

		tk2dButton cardsButton = Button("CardsButton", menu, 125, -400, "Cards");
		tk2dButton collectionButton = Button("CollectionButton", cardsButton.transform, 0, 100, "Collection");
		// Both warning sprites start inactive.
		GameObject collectionWarning = Sprite("CollectionWarning", cardsButton.transform, 30, 30);
		collectionWarning.SetActive(false);
		tk2dButton handHelpButton = Button("HandHelpButton", cardsButton.transform, 0, 200, "HandHelp");
		GameObject helpWarning = Sprite("HelpWarning", cardsButton.transform, -30, 30);
		helpWarning.SetActive(false);
		Menu(cardsButton, collectionButton, handHelpButton);

		tk2dButton shopButton = Button("ShopButton", menu, 250, -400, "Shop");

		// The pause items hang below the pause button at 100-unit steps: -100, -200, -300 and
		// -400.
		tk2dButton pauseButton = Button("PauseButton", null, 270, 440, "Pause");
		GameObject pauseOpen = Obj("PauseOpen", null, 200, 200);
		tk2dButton helpButton = Button("HelpButton", pauseButton.transform, 0, -100, "Help");
		tk2dButton leaveButton = Button("LeaveButton", pauseButton.transform, 0, -200, "Leave");
		tk2dButton pauseSoundButton = Button("PauseSoundButton", pauseButton.transform, 0, -300, "Son_patte");
		tk2dButton pauseMusicButton = Button("PauseMusicButton", pauseButton.transform, 0, -400, "Music_patte");
		PauseMenu pauseMenu = pauseButton.gameObject.AddComponent<PauseMenu>();
		// The items list keeps this order: help, leave, sound, music.
		pauseMenu.items = new List<GameObject> { helpButton.gameObject, leaveButton.gameObject, pauseSoundButton.gameObject, pauseMusicButton.gameObject };
		pauseMenu.menuOpenTweenType = LeanTweenType.easeOutBack;
		pauseMenu.menuCloseTweenType = LeanTweenType.easeInSine;
		pauseMenu.openDelay = 0.3f;
		pauseMenu.menuButton = pauseButton;
		pauseMenu.openLoc = pauseOpen.transform;

		// PARALLAX LAYERS
		GameObject gameInfos = Obj("GameInfos", null, 0, 380);
		Parallaxer gameInfosParallaxer = gameInfos.AddComponent<Parallaxer>();
		gameInfosParallaxer.distance = 1000;
		tk2dTextMesh scoreCounter = Text("ScoreCounter", gameInfos.transform, -200, 0);
		tk2dTextMesh deckCounter = Text("DeckCounter", gameInfos.transform, 0, 0);
		tk2dTextMesh actionCounter = Text("ActionCounter", gameInfos.transform, 200, 0);
		actionCounter.gameObject.AddComponent<Animation>();
		tk2dTextMesh levelText = Text("HudLevel", gameInfos.transform, -200, -40);
		tk2dSprite progressBar = Sprite("ProgressBar", gameInfos.transform, 0, -40).GetComponent<tk2dSprite>();

		// These three layers start inactive.
		GameObject gameInfosLayer = Obj("GameInfosLayer", null);
		GameObject collectionLayer = Obj("CollectionLayer", null);
		GameObject inspectorLayer = Obj("InspectorLayer", null);
		gameInfosLayer.SetActive(false);
		collectionLayer.SetActive(false);
		inspectorLayer.SetActive(false);

		// The countdown text object carries the Countdown component, with 0.5 seconds per unit.
		tk2dTextMesh countdownText = Text("Countdown", null, 0, 0);
		Countdown countdown = countdownText.gameObject.AddComponent<Countdown>();
		countdown.unitDuration = 0.5f;

		// GAME OVER
		GameObject gameOverMenu = Sprite("GameOverMenu", null, 0, 927);
		gameOverMenu.AddComponent<Collider>();
		tk2dTextMesh gameOverTitle = Text("GameOverTitle", gameOverMenu.transform, 0, 200);
		tk2dTextMesh endLevel = Text("EndLevel", gameOverMenu.transform, 0, 100);
		tk2dTextMesh finalScore = Text("FinalScore", gameOverMenu.transform, 0, 50);
		tk2dTextMesh handsCount = Text("HandsCount", gameOverMenu.transform, 0, 0);
		tk2dButton facebookScoreButton = Button("FacebookScoreButton", gameOverMenu.transform, -100, -150, "Facebook");
		tk2dButton twitterScoreButton = Button("TwitterScoreButton", gameOverMenu.transform, 100, -150, "Twitter");
		GameObject gameOverFirework = Obj("GameOverFirework", null, 0, 300);
		gameOverFirework.AddComponent<ParticleSystem>().duration = 2f;
		gameOverFirework.SetActive(false);

		// ROOF AND BRANCHES
		CatRoof roof = Obj("Roof", null, 0, 300).AddComponent<CatRoof>();
		for (int i = 0; i < 5; i++)
			roof.slots.Add(Obj("RoofSlot" + i, roof.transform, -200 + 100 * i, 0).transform);
		Obj("StartPosition", roof.transform, 450, 0);
		List<CatBranch> branches = new List<CatBranch>();
		// Four play branches at y 150, 50, -50 and -150 get ids 0 to 3, and Branch starts the odd
		// ids from the left.
		for (int i = 0; i < 4; i++)
			branches.Add(Branch("Branch" + i, null, i, 150 - 100 * i, false));

		// COLLECTION
		Parallaxer collectionScenery = Obj("CollectionScenery", null).AddComponent<Parallaxer>();
		collectionScenery.distance = 1000;
		GameObject collection = Obj("CollectionMenu", collectionScenery.transform, 0, 300);
		CollectionMenu collectionMenu = collection.AddComponent<CollectionMenu>();
		// Thirteen collection rows, ids 0 to 12, each at y -2000 under the collection menu, are
		// built with help slots and a hand name.
		for (int i = 0; i < 13; i++)
			collectionMenu.branches.Add(Branch("CollectionRow" + i, collection.transform, i, -2000, true));
		GameObject petFood = Obj("PetFood", null, -400, -100);
		collectionMenu.petFood = petFood;

		// The card inspector sits at z 105 and starts at zero scale.
		GameObject inspector = Obj("CardInspector", null, 0, 0, 105);
		inspector.transform.localScale = Vector3.zero;
		CardInspector cardInspector = inspector.AddComponent<CardInspector>();
		inspector.AddComponent<FingerUpDetector>();
		cardInspector.colMenu = collectionMenu;
		cardInspector.nameText = Text("CatName", inspector.transform, 0, 250);
		cardInspector.foodDelayText = Text("FoodDelay", inspector.transform, 0, -250);
		cardInspector.nextSkinButton = Button("NextSkin", inspector.transform, 200, 0, "Next");
		cardInspector.previousSkinButton = Button("PreviousSkin", inspector.transform, -200, 0, "Previous");
		// The four stat buttons lie at x -150, -50, 50 and 150, all at the y that StatButton
		// fixes.
		cardInspector.energyStatButton = StatButton("EnergyStat", inspector.transform, -150);
		cardInspector.moodStatButton = StatButton("MoodStat", inspector.transform, -50);
		cardInspector.affectionStatButton = StatButton("AffectionStat", inspector.transform, 50);
		cardInspector.dietStatButton = StatButton("DietStat", inspector.transform, 150);
		cardInspector.closeButton = Button("CloseCard", inspector.transform, 220, 300, "Close");
		cardInspector.applyAllButton = Button("ApplyAll", inspector.transform, 0, -320, "ApplyAll");
		cardInspector.descriptionPanel = Sprite("DescriptionPanel", inspector.transform, 0, 0);
		cardInspector.descriptionText = Text("Description", cardInspector.descriptionPanel.transform, 0, 0);
		cardInspector.copyCatPosition = Obj("CopyCatPosition", inspector.transform, 0, 100);
		cardInspector.descPanelSpeed = 0.25f;
		cardInspector.inspectorScalingSpeed = 0.3f;
		collectionMenu.cardInspector = cardInspector;

		// The food can prefab is tappable and carries a Food component, and each stock below
		// references it.
		GameObject foodCan = Prefab("FoodCan");
		Tappable(foodCan);
		foodCan.AddComponent<Food>();
		// Stocks run from y 200 down to -200 in steps of 100; the basic stock is typed
		// PetFood.Special.
		Food basicFood = FoodStock("FoodBasic", petFood.transform, PetFood.Special, 200, foodCan);
		Food energyFood = FoodStock("FoodEnergy", petFood.transform, PetFood.Energy, 100, foodCan);
		Food affectionFood = FoodStock("FoodLove", petFood.transform, PetFood.Affection, 0, foodCan);
		Food moodFood = FoodStock("FoodMood", petFood.transform, PetFood.Mood, -100, foodCan);
		Food dietFood = FoodStock("FoodDiet", petFood.transform, PetFood.Diet, -200, foodCan);

		// STORE
		GameObject storeObject = Obj("Store", null, 0, 1000);
		StoreMenu storeMenu = storeObject.AddComponent<StoreMenu>();
		storeObject.AddComponent<FingerUpDetector>();
		GameObject itemsLocation = Obj("StoreItems", storeObject.transform, 0, 0);
		InterfaceLocation location = itemsLocation.AddComponent<InterfaceLocation>();
		location.references = new string[9];
		for (int i = 0; i < 9; i++)
		{
			location.references[i] = (i + 1).ToString();
			// Reference points "1" to "9" form a 3 by 3 grid with 200-unit steps, filled row by
			// row from the top left: i = 4 gives (0, 0), and i = 8 gives (200, -200).
			Obj(location.references[i], itemsLocation.transform, -200 + 200 * (i % 3), 200 - 200 * (i / 3));
		}
		storeMenu.storeItemsLocation = location;
		storeMenu.nextButton = Button("NextPage", storeObject.transform, 250, -380, "Next").gameObject;
		storeMenu.previousButton = Button("PreviousPage", storeObject.transform, -250, -380, "Previous").gameObject;
		storeMenu.restoreButton = Button("RestoreButton", storeObject.transform, 0, -380, "Restore").gameObject;
		storeMenu.restoreText = Text("RestoreText", storeMenu.restoreButton.transform, 0, 0);
		// The restore button starts inactive.
		storeMenu.restoreButton.SetActive(false);
		storeMenu.pageTitleText = Text("PageTitle", storeObject.transform, 0, 380);
		storeMenu.connectingText = Text("ConnectingText", storeObject.transform, 0, 0);
		storeMenu.apparitionTween = LeanTweenType.easeOutBack;
		storeMenu.apparitionDelay = 0.5f;
		storeMenu.leaveTween = LeanTweenType.easeInSine;
		storeMenu.leaveDelay = 0.5f;
		// The first category holds twelve items: the VIP pack, a solo and a pack for each of five
		// foods, and a mixed pack.
		Category divers = new Category();
		divers.title = "Divers";
		divers.items.Add(StoreItemPrefab("VipPack", "pokercats.vip_pack", InAppPurchaseType.NonConsumable));
		foreach (string food in new[] { "basic", "energy", "love", "mood", "diet" })
		{
			// Food items are consumable, while the VIP pack and suits are non-consumable.
			divers.items.Add(StoreItemPrefab("FoodSolo_" + food, "pokercats.food_solo_" + food, InAppPurchaseType.Consumable));
			divers.items.Add(StoreItemPrefab("FoodPack_" + food, "pokercats.food_pack_" + food, InAppPurchaseType.Consumable));
		}
		divers.items.Add(StoreItemPrefab("FoodPack_mixed", "pokercats.food_pack_mixed", InAppPurchaseType.Consumable));
		Category costumes = new Category();
		costumes.title = "Costumes";
		foreach (string suit in new[] { "billy_the_cat", "super_cat", "cat_sparrow", "santa_cat", "gengis_cat" })
			costumes.items.Add(StoreItemPrefab("Suit_" + suit, "pokercats.suit_" + suit, InAppPurchaseType.NonConsumable));
		storeMenu.categories = new List<Category> { divers, costumes };

		// GAME CONTROLLER
		GameObject controller = Obj("GameController", null);
		controller.tag = "GameController";
		GameManager manager = controller.AddComponent<GameManager>();
		CatGame game = controller.AddComponent<CatGame>();
		ScoreEventManager scoreEvents = controller.AddComponent<ScoreEventManager>();
		LeaderboardManager leaderboard = controller.AddComponent<LeaderboardManager>();
		controller.AddComponent<FingerDownDetector>();
		controller.AddComponent<FingerUpDetector>();
		controller.AddComponent<DragRecognizer>();

		CatInstantiator instantiator = Obj("CatInstantiator", null).AddComponent<CatInstantiator>();
		instantiator.catPrefab = catPrefab;
		instantiator.catGame = game;

		manager.debugMenu = debug;
		// Texts.json is read from the application's base directory, so a missing file throws here,
		// before Engine.EndLoad runs.
		manager.textData = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Texts.json")));
		manager.titleSprite = title;
		manager.playButton = playButton;
		manager.pauseButton = pauseButton;
		manager.optionButton = optionButton;
		manager.leaveButton = leaveButton;
		manager.helpButton = helpButton;
		manager.colorButton = colorButton;
		manager.cardsButton = cardsButton;
		manager.collectionButton = collectionButton;
		manager.handHelpButton = handHelpButton;
		manager.shopButton = shopButton;
		manager.socialButton = socialButton;
		manager.gameCenterButton = rankButton;
		manager.facebookButton = facebookButton;
		manager.twitterButton = twitterButton;
		manager.facebookScoreButton = facebookScoreButton;
		manager.twitterScoreButton = twitterScoreButton;
		manager.gameInfosLayer = gameInfosLayer;
		manager.collectionMenuLayer = collectionLayer;
		manager.inspectorLayer = inspectorLayer;
		manager.gameInfos = gameInfos;
		manager.gameOverMenu = gameOverMenu;
		manager.collectionMenu = collectionMenu;
		manager.storeMenu = storeMenu;
		manager.collectionWarning = collectionWarning;
		manager.helpWarning = helpWarning;
		manager.level = level;
		manager.tokens = tokens;
		manager.tokenIcone = tokenIcon;
		manager.loadingText = loadingText;
		manager.background = background;
		manager.popUpPrefab = popUpPrefab;
		manager.mainAnchor = mainAnchor;
		// These five anchors are children of MainAnchor, so their positions are relative to it.
		manager.TopLeftAnchor = Obj("TopLeftAnchor", mainAnchor.transform, -220, 350).transform;
		manager.BottomRightAnchor = Obj("BottomRightAnchor", mainAnchor.transform, 220, -150).transform;
		manager.T_AnchorAction = Obj("T_AnchorAction", mainAnchor.transform, 180, 420).transform;
		manager.B_AnchorAction = Obj("B_AnchorAction", mainAnchor.transform, 240, 380).transform;
		manager.BonusAnchor = Obj("BonusAnchor", mainAnchor.transform, 0, 220).transform;
		manager.transitionDuration = 0.5f;
		manager.scalingSpeed = 0.3f;
		manager.backgroundSpeed = 0.5f;
		manager.musicVolume = 0.8f;
		manager.soundVolume = 1f;
		manager.gamesBeforeRating = 3;
		manager.infosLayerTimeout = 3f;
		// Each food count text sits 30 units left of its stock, at the same y.
		manager.CM_Basic = Text("CM_Basic", petFood.transform, -30, 200);
		manager.CM_Energy = Text("CM_Energy", petFood.transform, -30, 100);
		manager.CM_Love = Text("CM_Love", petFood.transform, -30, 0);
		manager.CM_Mood = Text("CM_Mood", petFood.transform, -30, -100);
		manager.CM_Diet = Text("CM_Diet", petFood.transform, -30, -200);
		manager.GI_Actions = Text("GI_Actions", gameInfosLayer.transform, 200, 300);
		manager.GI_Score = Text("GI_Score", gameInfosLayer.transform, -200, 300);
		manager.GI_Lvl = Text("GI_Lvl", gameInfosLayer.transform, -200, 250);
		manager.GI_Hand = Text("GI_Hand", gameInfosLayer.transform, 0, 200);
		manager.GI_Grid = Text("GI_Grid", gameInfosLayer.transform, 0, 0);
		manager.primaryHelpColor = CatOverlay.Green;
		manager.secondaryHelpColor = CatOverlay.Orange;
		manager.androidAppLink = "https://play.google.com/store/apps/details?id=com.example.catcards";
		manager.imgLink = "https://example.com/catcards.png";
		// Each array pairs the pause menu button with the options menu button.
		manager.musicButtons = new[] { pauseMusicButton, musicButton };
		manager.soundButtons = new[] { pauseSoundButton, soundButton };
		manager.mainMenuParallaxers = new List<Parallaxer> { menuScenery };
		manager.parallaxers = new List<Parallaxer> { gameInfosParallaxer };
		manager.collectionParallaxers = new List<Parallaxer> { collectionScenery };

		game.instantiator = instantiator;
		game.Nest = nestPrefab;
		game.countdown = countdown;
		game.roof = roof;
		game.branches = branches;
		// The CatGame values below are scene data, assigned unchanged.
		game.petFoodDuration = 1;
		game.sleepTimeout = 10f;
		game.maxStatValue = 5;
		game.tokensMax = 5;
		game.gameTokenCost = 1;
		game.tokenRegenDelay = 120;
		game.initialActions = 20;
		game.paidActions = 5;
		game.rewardActions = 3;
		game.foodBonusValue = 5;
		game.multiplyBonusValue = 2;
		game.catSpeed = 0.4f;
		game.catJumpSpeed = 0.2f;
		// Each curve is defined by three keys, given as (x, value), and the curve supplies the
		// values in between.
		game.progressionCurve = new AnimationCurve(new Keyframe(1, 30), new Keyframe(10, 120), new Keyframe(99, 1000));
		game.specialObjectLimitationCurve = new AnimationCurve(new Keyframe(1, 0), new Keyframe(3, 2), new Keyframe(20, 5));
		game.specialObjectAppearanceCurve = new AnimationCurve(new Keyframe(1, 0), new Keyframe(3, 25), new Keyframe(20, 40));
		game.nestAppearanceLevel = 3;
		game.loverAppearanceLevel = 4;
		game.bombAppearanceLevel = 5;
		game.angryAppearanceLevel = 6;
		game.dogAppearanceLevel = 7;
		game.scratchPercentChances = 50;
		game.scratchActionsLose = 2;
		// Hand scores rise from a pair at 20 to a straight flush at 500.
		game.scorePaire = 20;
		game.scoreDoublePaire = 40;
		game.scoreBrelan = 60;
		game.scoreQuinte = 80;
		game.scoreCouleur = 100;
		game.scoreFull = 150;
		game.scoreCarre = 250;
		game.scoreQuinteFlush = 500;
		game.startingFoodQuantity = 3;
		game.basicFoodReward = RewardPrefab("BasicFoodReward");
		game.energyFoodReward = RewardPrefab("EnergyFoodReward");
		game.loveFoodReward = RewardPrefab("LoveFoodReward");
		game.moodFoodReward = RewardPrefab("MoodFoodReward");
		game.dietFoodReward = RewardPrefab("DietFoodReward");
		game.packFoodReward = RewardPrefab("PackFoodReward");
		game.energyBoost = Color.yellow;
		game.loveBoost = Color.red;
		game.moodBoost = Color.blue;
		game.dietBoost = Color.green;
		game.scoreCounter = scoreCounter;
		game.deckCounter = deckCounter;
		game.actionCounter = actionCounter;
		game.tokenCounter = tokenCounter;
		game.levelText = levelText;
		game.gameOverTitle = gameOverTitle;
		game.endLevel = endLevel;
		game.finalScore = finalScore;
		game.handsCount = handsCount;
		game.petFoodScript = basicFood;
		game.petFoodEnergyScript = energyFood;
		game.petFoodAffectionScript = affectionFood;
		game.petFoodMoodScript = moodFood;
		game.petFoodDietScript = dietFood;
		game.progressBar = progressBar;
		game.levelParticle = levelParticle;
		game.scoreFeedback = FeedbackPrefab("ScoreFeedback", FeedbackType.standard);
		game.scoreEventFeedback = FeedbackPrefab("ScoreEventFeedback", FeedbackType.central);
		// The score event feedback gets an extra child named "Text", placed 40 units below it.
		Text("Text", game.scoreEventFeedback.transform, 0, -40);
		game.actionFeedback = FeedbackPrefab("ActionFeedback", FeedbackType.actions);
		game.textFeedback = FeedbackPrefab("TextFeedback", FeedbackType.standard);
		game.levelFeedback = FeedbackPrefab("LevelFeedback", FeedbackType.central);
		game.foodBonusFeedback = FeedbackPrefab("FoodBonusFeedback", FeedbackType.bonus);
		game.loveBonusFeedback = FeedbackPrefab("LoveBonusFeedback", FeedbackType.bonus);
		game.gameOverFirework = gameOverFirework;

		scoreEvents.eventStep = 3;
		scoreEvents.eventBonus = 25;
		leaderboard.leaderboardName = "score";
		leaderboard.levelLeaderboardName = "level";
		leaderboard.levelGooglePlayId = "level";
		collectionMenu.gameManager = manager;
		storeMenu.gameManager = manager;

		ParticlePreloader preloader = Obj("ParticlePreloader", null).AddComponent<ParticlePreloader>();
		// The preloader receives all eight particle prefabs made above.
		preloader.particlesSystems = new[] { love, brokenLove, fight, scratch, touched, destroyed, explosion, levelParticle };

		gameManager = manager;
		catGame = game;
		Engine.EndLoad();
		// Preloading runs only after Engine.EndLoad.
		preloader.LoadAll();

		if (tester)
		{
			// Indexes the first cat, so the tester option needs game.cats to be non-empty at this
			// point.
			CatTester catTester = game.cats[0].gameObject.AddComponent<CatTester>();
			catTester.targetLeft = Obj("TesterLeft", null, -250, -300).transform;
			catTester.targetRight = Obj("TesterRight", null, 250, -300).transform;
		}
	}

	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		// The parent is set before localPosition, so the coordinates are relative to the parent,
		// or to the world when the parent is null.
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject Prefab(string name)
	{
		GameObject go = Obj(name, null);
		Engine.MakePrefab(go);
		return go;
	}

	static GameObject Sprite(string name, Transform parent, float x, float y)
	{
		GameObject go = Obj(name, parent, x, y);
		go.AddComponent<Renderer>();
		// The sprite is named after the object.
		go.AddComponent<tk2dSprite>().SetSprite(name);
		return go;
	}

	static void Tappable(GameObject go)
	{
		// A renderer and a collider on the same object are what tappable objects in this scene
		// carry.
		go.AddComponent<Renderer>();
		go.AddComponent<Collider>();
	}

	static tk2dTextMesh Text(string name, Transform parent, float x, float y)
	{
		GameObject go = Obj(name, parent, x, y);
		go.AddComponent<Renderer>();
		return go.AddComponent<tk2dTextMesh>();
	}

	static tk2dButton Button(string name, Transform parent, float x, float y, string sprite)
	{
		GameObject go = Obj(name, parent, x, y);
		Tappable(go);
		go.AddComponent<tk2dSprite>().SetSprite(sprite);
		tk2dButton button = go.AddComponent<tk2dButton>();
		button.buttonUpSprite = sprite;
		// The down and pressed sprites share an "_active" suffix, so "Play" gives "Play_active".
		button.buttonDownSprite = sprite + "_active";
		button.buttonPressedSprite = sprite + "_active";
		return button;
	}

	static tk2dButton StatButton(string name, Transform parent, float x)
	{
		// Stat buttons use their own name as the sprite, sit at y -150, and get a "Value" text
		// child.
		tk2dButton button = Button(name, parent, x, -150, name);
		Text("Value", button.transform, 0, 0);
		return button;
	}

	/// <summary>The menu's items are its buttons' children; they start hidden.</summary>
	static void Menu(tk2dButton button, params tk2dButton[] items)
	{
		PopingMenu menu = button.gameObject.AddComponent<PopingMenu>();
		foreach (tk2dButton item in items)
		{
			menu.items.Add(item.gameObject);
			// Items are hidden by disabling their renderer and collider, while the objects stay
			// active.
			item.renderer.enabled = false;
			item.collider.enabled = false;
		}
	}

	static CatBranch Branch(string name, Transform parent, int id, float y, bool collection)
	{
		// Odd ids come from the left: id 1 gets its StartPosition at x -450, and id 2 gets it at x
		// 450.
		bool fromLeft = id % 2 == 1;
		CatBranch branch = Obj(name, parent, 0, y).AddComponent<CatBranch>();
		branch.id = id;
		branch.fromLeft = fromLeft;
		for (int i = 0; i < 4; i++)
			branch.slots.Add(Obj("Slot" + i, branch.transform, -150 + 100 * i, 0).transform);
		Obj("StartPosition", branch.transform, fromLeft ? -450 : 450, 0);
		if (collection)
		{
			// Only collection rows get five help slots, at x -200 to 200, and a hand name text 70
			// units above.
			for (int i = 0; i < 5; i++)
				branch.helpSlots.Add(Obj("HelpSlot" + i, branch.transform, -200 + 100 * i, 0).transform);
			branch.helpHandName = Text("HandName", branch.transform, 0, 70);
		}
		return branch;
	}

	static GameObject Particle(string name, float duration)
	{
		GameObject go = Prefab(name);
		go.AddComponent<ParticleSystem>().duration = duration;
		return go;
	}

	static GameObject FeedbackPrefab(string name, FeedbackType type)
	{
		GameObject go = Prefab(name);
		go.AddComponent<Renderer>();
		go.AddComponent<tk2dTextMesh>();
		Feedback feedback = go.AddComponent<Feedback>();
		feedback.type = type;
		// Every feedback prefab shares these timing, easing, distance and rotation values and
		// differs only in type.
		feedback.duration = 1f;
		feedback.delay = 0.3f;
		feedback.easeType1 = LeanTweenType.easeOutBack;
		feedback.easeType2 = LeanTweenType.easeInSine;
		feedback.distance = 60;
		feedback.rotationRange = 10f;
		return go;
	}

	static GameObject RewardPrefab(string name)
	{
		GameObject go = Prefab(name);
		// Reward prefabs start at zero scale and show their quantity in a text 60 units below.
		go.transform.localScale = Vector3.zero;
		Tappable(go);
		go.AddComponent<tk2dSprite>().SetSprite(name);
		Text("Quantity", go.transform, 0, -60);
		return go;
	}

	static Food FoodStock(string name, Transform parent, PetFood type, float y, GameObject can)
	{
		GameObject go = Sprite(name, parent, 0, y);
		// Sprite has already added a renderer, so the collider makes the stock tappable.
		go.AddComponent<Collider>();
		Food food = go.AddComponent<Food>();
		food.type = type;
		food.counter = Text("Count", go.transform, 30, -20);
		food.foodCan = can;
		return food;
	}

	static StoreItem StoreItemPrefab(string name, string productID, InAppPurchaseType type)
	{
		GameObject go = Prefab(name);
		Tappable(go);
		go.AddComponent<tk2dSprite>().SetSprite(name);
		StoreItem item = go.AddComponent<StoreItem>();
		item.productID = productID;
		item.purchaseType = type;
		item.nameText = Text("Name", go.transform, 0, 60);
		item.costText = Text("Price", go.transform, 0, -60);
		// The purchased mark is an empty child that starts inactive.
		item.purchasedMark = Obj("Purchased", go.transform, 0, 0);
		item.purchasedMark.SetActive(false);
		return item;
	}
}
