/*
 * Plays whole rounds through host commands: starting, building hands, game over and the pause
 * menu. Play opens a round from the menu, waits through the countdown and taps Green to close the
 * first game's help, leaving the grid dealt and ready for taps.
 */
using System.Linq;
using SaveManagerScript;
using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
	/// <summary>Plays from the menu to the game state, and closes the first game's help.</summary>
	void Play()
	{
		StartGame();
		Do("tap PlayButton", "wait 6", "tap Green", "wait 1");
	}

	[Fact]
	public void PlayPaysATokenCountsDownAndDealsTheCatsOrSaysThereIsNoToken()
	{
		StartGame();
		Assert.Contains("Countdown: 3", Do("tap PlayButton", "wait 1.5", "look"));
		// Four tokens remain after Play, so the fresh save held five and a round costs one.
		Assert.Equal(4, (int)SaveManager.GetData("Tokens", 0));
		Assert.Contains("Countdown: GO!", Do("wait 1.9", "look"));
		string look = Do("wait 1", "look");
		Assert.Contains("state: Game", look);
		Assert.Contains("pop-up: How to play", look);
		// The deal puts 16 cats on the grid and 2 on the roof, and the deck shows the other 34 of
		// 52.
		Assert.Equal(16, game.branches.Sum(b => b.objects.Count));
		Assert.Equal(2, game.roof.objects.Count);
		Assert.Contains("DeckCounter: 34 cats", look);
		Assert.Contains("ActionCounter: 20", look);
		Assert.DoesNotContain("pop-up", Do("tap Green", "look"));
		Assert.False((bool)SaveManager.GetData("Tuto_FirstGame", true));

		Do("tap PauseButton", "tap LeaveButton", "wait 2", "tap GameOverMenu", "wait 2");
		// With no token left, Play shows the No token pop-up and stays on the menu.
		game.tokens = 0;
		look = Do("tap PlayButton", "look");
		Assert.Contains("pop-up: No token", look);
		Assert.Contains("state: Menu", look);
	}

	[Fact]
	public void AHandOfFiveIsScoredAndTheGridRefills()
	{
		Play();
		CatManager first = (CatManager)Find.First(game.branches[0]);
		Do("tap " + first.name, "wait 2");
		Assert.Contains(first, game.roof.objects);
		Do("tap " + first.name, "wait 2");
		Assert.Contains(first, game.branches[0].objects);
		// Tapping a grid cat moves it to the roof, and tapping it again sends it back to its
		// branch; each tap costs an action, so 20 becomes 18.
		Assert.Equal(18, game.actions);

		game.experience = game.scoreToReach - 1;
		// Experience one short of the threshold makes the next hand level up. A curve with one key
		// evaluates to 1000 at any time, so the next span is 1000.
		game.progressionCurve = new AnimationCurve(new Keyframe(0, 1000));
		// The roof already holds two cats, so three more taps make the five-card hand that gets
		// scored.
		for (int i = 0; i < 3; i++)
			Do("tap " + Find.First(game.branches[i]).name, "wait 2");
		string look = Do("look");
		Assert.True(game.score > 0);
		Assert.Contains("ScoreCounter: " + game.score + " pts", look);
		Assert.Contains("HudLevel: 2", look);
		Assert.Equal(5, (int)game.rewardList[0, 1]);
		// Five taps bring the actions from 20 to 15, and the level-up adds rewardActions. The roof
		// refills to 2 and the grid to 16, taking five cats from the deck: 34 becomes 29.
		Assert.Equal(15 + game.rewardActions, game.actions);
		Assert.Equal(2, game.roof.objects.Count);
		Assert.Equal(16, game.branches.Sum(b => b.objects.Count));
		Assert.Equal(29, game.queue.Count);
	}

	[Fact]
	public void GameOverShowsTheResultsGivesTheRewardsAndGoesBackToTheMenu()
	{
		Play();
		game.GainReward(1, 2);
		// With one action left, a single tap ends the round; the x2 reward then shows on the
		// results and brings the saved energy food to 5.
		game.actions = 1;
		Do("tap " + Find.First(game.branches[0]).name, "wait 3");
		string look = Do("look");
		Assert.Contains("state: GameOver", look);
		Assert.Contains("EndLevel: Level reached : 1", look);
		Assert.Contains("FinalScore: Score : 0", look);
		Assert.Contains("HandsCount: Hands : 0", look);
		Assert.Equal(1, (int)SaveManager.GetData("PlayedNum", 0));
		Assert.Contains("score 0", GooglePlayManager.instance.submitted);
		Assert.Contains("level 1", GooglePlayManager.instance.submitted);

		look = Do("tap GameOverMenu", "wait 1", "look");
		Assert.Contains("Quantity: x2", look);
		Assert.Contains("energy 5", look);
		Assert.Equal(5, (int)SaveManager.GetData("PetFoodEnergy", 0));
		look = Do("tap EnergyFoodReward", "wait 2", "look");
		Assert.Contains("state: Menu", look);
		Assert.Contains("Countdown: 3", Do("tap PlayButton", "wait 1.5", "look"));
	}

	[Fact]
	public void PauseOpensAndClosesShowsTheHelpAndLeavesThroughGameOver()
	{
		Play();
		Do("tap PauseButton");
		Assert.True(manager.pauseMenu.IsOpen);
		// A bare tap closes the pause menu.
		Do("tap");
		Assert.False(manager.pauseMenu.IsOpen);
		Assert.Contains("pop-up: How to play", Do("tap PauseButton", "tap HelpButton", "look"));
		Assert.False(manager.pauseMenu.IsOpen);
		// Leaving a round goes through the GameOver state rather than straight to the menu.
		Do("tap Green", "tap PauseButton", "tap LeaveButton", "wait 2");
		Assert.Equal(GameState.GameOver, manager.GetState());
	}
}
