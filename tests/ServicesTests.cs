/*
 * Drives the menu services through scripted Do steps: the options toggles, the social buttons, the
 * rating dialog, adverts, token regeneration, the debug menu, the cat tester and scene effects.
 * Many asserts reload the save with SaveManager.Load, so a value changed only in memory would fail
 * them. Platform classes such as AndroidDialog, GoogleMobileAd, the Facebook component and
 * AndroidTwitterManager keep lists or counters of what was asked of them, and the asserts read
 * these.
 */
using System;
using System.Linq;
using System.Reflection;
using SaveManagerScript;
using UnityEngine;
using Xunit;

public class ServicesTests : GameTest
{
	/// <summary>
	/// Reads the sprite name shown by a button's tk2dSprite, which is how the tests check a toggled
	/// state.
	/// </summary>
	static string Sprite(tk2dButton button)
	{
		return button.GetComponent<tk2dSprite>().spriteName;
	}

	/// <summary>Plays a game to its end and taps the game-over panel, as a player leaves it.</summary>
	void PlayAndLeave()
	{
		Do("tap PlayButton", "wait 6");
		Do("tap Green", "tap PauseButton", "tap LeaveButton", "wait 2", "tap GameOverMenu", "wait 2");
	}

	[Fact]
	public void OptionsSwitchSoundMusicAndColour()
	{
		// Colour is unlocked in the save at mode 0 before StartGame, because the colour button
		// stays hidden otherwise, as the next test shows.
		SaveManager.Load();
		SaveManager.SetData("ColorActive", true);
		SaveManager.SetData("ColorMode", 0);
		SaveManager.Save();
		StartGame();
		Assert.Contains("ColorButton", Do("tap OptionButton", "look"));
		Do("tap SoundButton");
		// Muting zeroes the SFX category volume and switches both sound buttons. Index 0 is
		// checked by its displayed sprite and index 1 by its up sprite.
		Assert.Equal(0f, AudioController.GetCategory("SFX").Volume);
		Assert.Equal("Son_patte_off", Sprite(manager.soundButtons[0]));
		Assert.Equal("Son_off", manager.soundButtons[1].buttonUpSprite);
		Do("tap MusicButton");
		Assert.Equal(0f, AudioController.GetCategory("Music").Volume);
		Assert.Equal("Music_patte_off", Sprite(manager.musicButtons[0]));
		// The default of true passed to GetData means that a key the toggle never wrote would make
		// this assert fail.
		SaveManager.Load();
		Assert.False((bool)SaveManager.GetData("Sound", true));
		Assert.False((bool)SaveManager.GetData("Music", true));

		CatManager diamond = game.cats.First(c => c.suit == CatSuit.Diamond);
		// One tap goes from mode 0 to Orange and two more come back to Normal, so the cycle here
		// has three steps. The diamond cat's COULEUR attachment follows the mode.
		Do("tap ColorButton");
		Assert.Equal(ColorMod.Orange, manager.cMode);
		Assert.Equal("Couleur2", Sprite(manager.colorButton));
		Assert.Equal("CHAT_COULEUR_CARREAU_ORANGE", diamond.skeletonAnim.skeleton.attachments["COULEUR"]);
		Do("tap ColorButton", "tap ColorButton");
		Assert.Equal(ColorMod.Normal, manager.cMode);
		Assert.Equal("CHAT_COULEUR_CARREAU", diamond.skeletonAnim.skeleton.attachments["COULEUR"]);
		Assert.DoesNotContain("ColorButton", Do("tap", "look"));

		// Inside a game, the pause panel's music button plays the "ingame" track at volume 0.8
		// even though music was muted in the options. A second tap stops the track.
		Do("tap PlayButton", "wait 6", "tap Green", "tap PauseButton", "tap PauseMusicButton");
		Assert.Contains(AudioController.playing, s => s.id == "ingame");
		Assert.Equal(0.8f, AudioController.GetCategory("Music").Volume);
		Do("tap PauseMusicButton");
		Assert.DoesNotContain(AudioController.playing, s => s.id == "ingame");
	}

	[Fact]
	public void TheColourButtonIsHiddenUntilColourIsUnlocked()
	{
		StartGame();
		Assert.DoesNotContain("ColorButton", Do("tap OptionButton", "look"));
		Assert.Equal(ColorMod.Lock, manager.cMode);
	}

	[Fact]
	public void SocialButtonsAskFacebookTwitterAndTheLeaderboard()
	{
		StartGame();
		// While not logged in, the Facebook button sends no request. Once loggedIn is set, exactly
		// one app request with the invite text is sent.
		Do("tap SocialButton", "tap FacebookButton", "wait 0.5");
		FB.IOSFacebook facebook = FB.FBComponentFactory.GetComponent<FB.IOSFacebook>();
		Assert.False(FB.IsLoggedIn);
		Assert.Empty(facebook.requests);
		facebook.loggedIn = true;
		Do("tap SocialButton", "tap FacebookButton");
		Assert.Equal("AppRequest: Cat cards | Come and play poker with cats!", facebook.requests.Single());

		Do("tap SocialButton", "tap TwitterButton");
		// Twitter likewise shows nothing until authed is set. After that a pop-up previews the
		// post, and its Green button posts the text followed by a link.
		Assert.DoesNotContain("pop-up", Do("look"));
		AndroidTwitterManager.instance.authed = true;
		string look = Do("tap SocialButton", "tap TwitterButton", "look");
		Assert.Contains("pop-up: Twitter | Come and play poker with cats! #catcards", look);
		Do("tap Green", "wait 1");
		Assert.StartsWith("Come and play poker with cats! #catcards https://", AndroidTwitterManager.instance.posts.Single());

		Do("tap SocialButton", "tap RankButton");
		Assert.Equal("level", GooglePlayManager.instance.boardsShown.Single());

		// The game-over panel's score button posts a feed entry. The score is 0 here because no
		// hand was played.
		Do("tap PlayButton", "wait 6", "tap Green", "tap PauseButton", "tap LeaveButton", "wait 2", "tap FacebookScoreButton");
		Assert.StartsWith("Feed: Cat cards | Poker hands with cats on a roof | I scored 0pts with the cats on the roof!", facebook.requests.Last());
	}

	[Fact]
	public void LeavingTheGameOverPanelAsksForARatingAtTheThreshold()
	{
		StartGame();
		// Answering Later keeps RemindRating true, so the dialog comes back at the next threshold.
		// Answering Rate stores false, after which a later game opens no dialog.
		game.totalGamePlayed = 2;
		PlayAndLeave();
		Assert.Contains("dialog: Rate the game | Do you like the game? Please rate it!   buttons: [Rate], [Later], [No, thanks]", Do("look"));
		Assert.Equal(13, manager.gamesBeforeRating);
		Do("answer Later");
		Assert.True((bool)SaveManager.GetData("RemindRating", true));
		game.totalGamePlayed = 12;
		PlayAndLeave();
		Do("answer Rate");
		Assert.False((bool)SaveManager.GetData("RemindRating", true));
		game.totalGamePlayed = 22;
		PlayAndLeave();
		Assert.Empty(AndroidDialog.open);
	}

	[Fact]
	public void LeavingAGameGoesThroughTheAdvertUnlessAdsAreOff()
	{
		StartGame();
		// StartGame already makes one interstitial request, and each game left adds one more.
		// advertIsInactive stops the request but still lets the player reach the menu.
		Assert.Equal(1, GoogleMobileAd.interstitialRequests);
		PlayAndLeave();
		Assert.Equal(GameState.Menu, manager.GetState());
		Assert.Equal(2, GoogleMobileAd.interstitialRequests);
		manager.advertIsInactive = true;
		PlayAndLeave();
		Assert.Equal(GameState.Menu, manager.GetState());
		Assert.Equal(2, GoogleMobileAd.interstitialRequests);
	}

	[Fact]
	public void TokensComeBackWithTimeWhileRunningAndSinceTheLastStart()
	{
		SaveManager.Load();
		SaveManager.SetData("Tokens", 1);
		// The save holds one token and a last date 250 seconds back. Start-up is expected to
		// restore two tokens, giving 3, for the time that passed.
		SaveManager.SetData("LastDate", DateTime.Now.AddSeconds(-250).ToString());
		SaveManager.Save();
		StartGame();
		Assert.Equal(3, game.tokens);
		Assert.Contains("TokenCounter: 3", Do("look"));

		// Moving the private next-tick time into the past makes the running game grant a token
		// within the next 0.1 seconds. The new count is also written to the save.
		typeof(CatGame).GetField("nextTicToken", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, DateTime.Now.AddSeconds(-1));
		Assert.Contains("TokenCounter: 4", Do("wait 0.1", "look"));
		Assert.Equal(4, (int)SaveManager.GetData("Tokens", 0));
	}

	[Fact]
	public void TheDebugMenuChangesTheLevelAndResetsTheSave()
	{
		StartGame(debug: true);
		// The level buttons appear only after Debug is pressed. From level 1, +10 then -1 gives
		// 10. Both the level and its score to reach are saved, and Reset quits, puts the level
		// back to 1 and deletes save.json.
		Assert.DoesNotContain("[+1]", Do("look"));
		Assert.Contains("[Debug] [Reset] [+1] [+10] [-10] [-1] L1", Do("gui Debug", "look"));
		Do("gui +10", "gui -1");
		Assert.Equal(10, game.level);
		SaveManager.Load();
		Assert.Equal(10, (int)SaveManager.GetData("Level", 1));
		Assert.Equal(game.scoreToReach, (int)SaveManager.GetData("ScoreToReach", 0));
		Assert.Contains("the game quit", Do("gui Reset"));
		Assert.Equal(1, (int)SaveManager.GetData("Level", 1));
		Assert.False(System.IO.File.Exists(System.IO.Path.Combine(saveFolder, "save.json")));
	}

	[Fact]
	public void TheCatTesterWalksJumpsAndStepsItsCat()
	{
		StartGame(tester: true);
		CatTester tester = game.cats[0].GetComponent<CatTester>();
		CatManager cat = game.cats[0];
		// The collection screen is opened first so the tester acts on a cat shown there. Each GUI
		// button moves, re-ranks, re-suits or sets the state of cat 0.
		Do("tap CardsButton", "tap CollectionButton", "wait 3", "tap Green");
		Do("gui Left", "wait 1");
		Assert.Same(tester.targetLeft, cat.locationMarker);
		Assert.Equal(tester.targetLeft.position, cat.transform.position);
		Do("gui Right", "wait 1");
		Assert.Equal(tester.targetRight.position, cat.transform.position);
		Do("gui Rank");
		Assert.Equal(CatRank.Three, cat.rank);
		Assert.Equal(CatState.Dancing, cat.currentState);
		Do("gui Suit");
		Assert.Equal(CatSuit.Diamond, cat.suit);
		Do("gui Jumping");
		Assert.Equal(CatState.Jumping, cat.currentState);
	}

	[Fact]
	public void EffectsStopTheirLoopsParallaxLayersMoveAndFeedbacksRemoveThemselves()
	{
		StartGame();
		// Level particles already in the scene do not loop. A new one is still playing after one
		// second and has stopped after two.
		Assert.All(Engine.SceneObjects.Where(go => go.name == "LevelParticle(Clone)"), go => Assert.False(go.GetComponent<ParticleSystem>().loop));
		GameObject fete = (GameObject)UnityEngine.Object.Instantiate(game.levelParticle, Vector3.zero, Quaternion.identity);
		Do("wait 1");
		Assert.True(fete.GetComponent<ParticleSystem>().isPlaying);
		Do("wait 1");
		Assert.False(fete.GetComponent<ParticleSystem>().isPlaying);

		// After Play, the first menu parallax layer ends at y 1000 and the game info panel at y
		// 380.
		Transform menu = manager.mainMenuParallaxers[0].transform;
		Assert.Equal(0f, menu.position.y);
		Do("tap PlayButton", "wait 3");
		Assert.Equal(1000f, menu.position.y);
		Assert.Equal(380f, manager.gameInfos.transform.position.y);
		// A layer sent back midway and brought up again ends where it was placed.
		manager.mainMenuParallaxers[0].Pause(1f);
		Do("wait 0.5");
		manager.mainMenuParallaxers[0].Play(1f);
		Do("wait 1.5");
		Assert.Equal(1000f, menu.position.y);

		// A zoomed feedback still exists after half a second and has destroyed itself by 1.5
		// seconds. The == null check relies on Unity reporting destroyed objects as null.
		Feedback feedback = game.CreateFeedback(game.scoreFeedback);
		feedback.Zoom();
		Do("wait 0.5");
		Assert.False(feedback == null);
		Do("wait 1");
		Assert.True(feedback == null);
	}
}
