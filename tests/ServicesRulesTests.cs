/*
 * Checks three manager rules by calling the manager directly instead of playing through menus: a
 * locked colour mode, the rating prompt threshold and the limits of the debug level buttons. The
 * constructor starts a fresh game for each test. Non-public manager methods are reached by
 * reflection.
 */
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

	/// <summary>
	/// Matches the method by name and by the runtime types of the arguments. A null argument would
	/// throw at GetType, and a boxed int only matches an int parameter.
	/// </summary>
	void Call(object target, string method, params object[] args)
	{
		target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null,
			Array.ConvertAll(args, a => a.GetType()), null).Invoke(target, args);
	}

	[Fact]
	public void LockedColourKeepsTheButtonOff()
	{
		Assert.Equal(ColorMod.Lock, manager.cMode);
		Call(manager, "OnPressColor", manager.colorButton);
		Assert.Equal(ColorMod.Lock, manager.cMode);
		Assert.False(manager.colorButton.enabled);
		Assert.Equal("Base_noir", manager.colorButton.GetComponent<tk2dSprite>().spriteName);
	}

	/// <summary>Leaves a game-over panel after the given number of games played; tells whether the rate dialog opened.</summary>
	bool RateAsked(int played)
	{
		// Clearing the open-dialog list first makes the result reflect only what this
		// game-over-to-menu pass opened.
		AndroidDialog.open.Clear();
		game.totalGamePlayed = played;
		manager.ChangeState(GameState.GameOver);
		manager.ChangeState(GameState.Menu);
		return AndroidDialog.open.Count > 0;
	}

	[Fact]
	public void TheRatingIsAskedOnlyAtMultiplesOfTheThresholdOnceReached()
	{
		// At 2 and 4 games played nothing is asked and at 6 the dialog opens, after which the
		// threshold is expected at 13. With the threshold forced to 0 and 0 games played, nothing
		// is asked, but the threshold still moves to 1.
		Assert.False(RateAsked(2));
		Assert.False(RateAsked(4));
		Assert.True(RateAsked(6));
		Assert.Equal(13, manager.gamesBeforeRating);
		manager.gamesBeforeRating = 0;
		Assert.False(RateAsked(0));
		Assert.Equal(1, manager.gamesBeforeRating);
	}

	[Fact]
	public void DebugLevelsStopAt99AndAt1()
	{
		// An overshooting step of 120 is clamped to 99 going up and to 1 going down.
		Call(manager, "UpLevel", 120);
		Assert.Equal(99, game.level);
		Call(manager, "DownLevel", 120);
		Assert.Equal(1, game.level);
	}
}
