using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ServicesRulesTests : GameTest
{
	public ServicesRulesTests()
	{
		StartGame();
	}

	void Call(object target, string method, params object[] args)
	{
		target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null,
			Array.ConvertAll(args, a => a.GetType()), null).Invoke(target, args);
	}

	[Fact]
	public void TheColourModesCycleAndLockKeepsTheButtonOff()
	{
		Assert.Equal(ColorMod.Lock, manager.cMode);
		Call(manager, "OnPressColor", manager.colorButton);
		Assert.Equal(ColorMod.Lock, manager.cMode);
		Assert.False(manager.colorButton.enabled);
		Assert.Equal("Base_noir", manager.colorButton.GetComponent<tk2dSprite>().spriteName);

		manager.cMode = ColorMod.Bleu;
		Call(manager, "OnPressColor", manager.colorButton);
		Assert.Equal(ColorMod.Normal, manager.cMode);
		Assert.True(manager.colorButton.enabled);
		Assert.Equal(string.Empty, game.colorExtend);
		Call(manager, "OnPressColor", manager.colorButton);
		Call(manager, "OnPressColor", manager.colorButton);
		Assert.Equal(ColorMod.Bleu, manager.cMode);
		Assert.Equal("_BLEU", game.colorExtend);
	}

	[Fact]
	public void MissedTokensComeBackOnePerDelayUpToFiveGames()
	{
		game.tokens = 1;
		game.RestoreFreeTokens(DateTime.Now.AddSeconds(-game.tokenRegenDelay - 5).ToString());
		Assert.Equal(2, game.tokens);
		game.RestoreFreeTokens(DateTime.Now.AddDays(-1).ToString());
		Assert.Equal(game.gameTokenCost * 5, game.tokens);
		game.tokens = 7;
		game.RestoreFreeTokens(DateTime.Now.AddDays(-1).ToString());
		Assert.Equal(7, game.tokens);
	}

	/// <summary>Leaves a game-over panel after the given number of games played; tells whether the rate dialog opened.</summary>
	bool RateAsked(int played)
	{
		AndroidDialog.open.Clear();
		game.totalGamePlayed = played;
		manager.ChangeState(GameState.GameOver);
		manager.ChangeState(GameState.Menu);
		return AndroidDialog.open.Count > 0;
	}

	[Fact]
	public void TheRatingIsAskedOnlyAtMultiplesOfTheThresholdOnceReached()
	{
		Assert.False(RateAsked(2));
		Assert.False(RateAsked(4));
		Assert.True(RateAsked(6));
		Assert.Equal(13, manager.gamesBeforeRating);
		Assert.False(RateAsked(12));
		Assert.True(RateAsked(26));
		manager.gamesBeforeRating = 0;
		Assert.False(RateAsked(0));
		Assert.Equal(1, manager.gamesBeforeRating);
	}

	[Fact]
	public void UpLevelAndDownLevelUndoEachOther()
	{
		game.scoreToReach = 30;
		game.levelRoofScore = 0;
		game.scoreToLevel = 30;
		game.experience = 12;
		Call(manager, "UpLevel", 12);
		Assert.Equal(13, game.level);
		Call(manager, "DownLevel", 12);
		Assert.Equal(1, game.level);
		Assert.Equal(30, game.scoreToReach);
		Assert.Equal(0, game.levelRoofScore);
		Assert.Equal(30, game.scoreToLevel);
		Assert.Equal(12, game.experience);
	}
}
