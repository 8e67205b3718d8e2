/*
 * Checks each kind of special object in play: nests, bombs, dogs, lovers, angry and sleeping cats,
 * and the score events they feed. PlayWith forces one kind to be the only one that can appear and
 * makes every new object special up to a limit. ClosePopUps then clears the tutorial pop-ups so
 * taps reach the grid. Private counters such as angryDuration are set by reflection to shorten the
 * waits.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SaveManagerScript;
using UnityEngine;
using Xunit;

public class SpecialTests : GameTest
{
	/// <summary>Starts a game at level 10 where only the given kind is unlocked and every new object is special, up to the limit.</summary>
	void PlayWith(string kind, int limit = 1, System.Action arrange = null)
	{
		StartGame();
		// arrange runs after StartGame but before the level settings, so it can prepare the cats
		// without its changes being overwritten.
		if (arrange != null)
			arrange();
		game.level = 10;
		// Every appearance level is pushed to 99 and only the chosen kind's field is set to 1. At
		// level 10 that leaves one kind, and the field name is built as the lower-cased kind plus
		// "AppearanceLevel".
		game.nestAppearanceLevel = game.bombAppearanceLevel = game.dogAppearanceLevel = game.loverAppearanceLevel = game.angryAppearanceLevel = 99;
		typeof(CatGame).GetField(kind.ToLowerInvariant() + "AppearanceLevel").SetValue(game, 1);
		// Both curves are constant: a 100 chance for a new object to be special, capped at limit
		// special objects.
		game.specialObjectAppearanceCurve = new AnimationCurve(new Keyframe(0, 100));
		game.specialObjectLimitationCurve = new AnimationCurve(new Keyframe(0, limit));
		Do("tap PlayButton", "wait 6");
	}

	/// <summary>Closes the pop-ups that show, and gives the texts of their titles and messages.</summary>
	string ClosePopUps()
	{
		string seen = string.Empty;
		// Each pass records the first pop-up line and taps Green. The loop stops at the first look
		// with no pop-up, so an empty result means none showed.
		for (string look = Do("look"); look.Contains("pop-up:"); look = Do("tap Green", "wait 0.5", "look"))
			seen += look.Split('\n').First(l => l.StartsWith("pop-up:")) + "\n";
		return seen;
	}

	static int AngryDuration(CatManager cat)
	{
		return (int)typeof(CatManager).GetField("angryDuration", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cat);
	}

	[Fact]
	public void NewObjectsAreSpecialByTheCurvesAmongTheKindsOfTheLevel()
	{
		PlayWith("Nest", 3);
		// With a limit of 3, three nests appear beside 13 cats.
		Assert.Equal(3, game.specialObjects.Count);
		Assert.All(game.specialObjects, o => Assert.IsType<NestManager>(o));
		Assert.Equal(3, game.branches.Sum(b => b.objects.Count(o => o is NestManager)));
		Assert.Equal(13, game.branches.Sum(b => b.objects.Count(o => o is CatManager)));
	}

	[Fact]
	public void ANestCracksUnderTapsAndHatchesItsReward()
	{
		PlayWith("Nest");
		Assert.Contains("Tap a nest", ClosePopUps());
		Assert.False((bool)SaveManager.GetData("Tuto_FirstNest", true));
		NestManager nest = (NestManager)game.specialObjects[0];
		nest.rewardType = NestReward.Actions;
		int actions = game.actions;
		// The first tap cracks the nest's attachment to OEUF_1, and four taps in all hatch and
		// destroy it. Its actionsReward can still be read after destruction because only the Unity
		// object is gone. Freeing the slot leaves 15 objects and an open slot.
		Do("tap Nest", "wait 1");
		Assert.Equal("OEUF_1", nest.skeletonAnim.skeleton.attachments["OEUF_DROITE"]);
		Do("tap Nest", "wait 1", "tap Nest", "wait 1", "tap Nest", "wait 1");
		Assert.True(nest == null);
		Assert.Equal(actions + nest.actionsReward, game.actions);
		Assert.Equal(1, game.scoreEvtManager.nest);
		Assert.Equal(15, game.branches.Sum(b => b.objects.Count));
		Assert.Contains(game.branches, b => b.availableSlots.Contains(true));
	}

	[Fact]
	public void ABombCountsDownWithItsNeighboursAndExplodesIntoLostActions()
	{
		PlayWith("Bomb");
		Assert.Contains("A bomb counts down", ClosePopUps());
		NestManager bomb = (NestManager)game.specialObjects[0];
		List<GridObject> neighbours = game.GetVicinity(false, bomb);
		// A tap on a branch more than one away leaves the countdown at 5, while a tap on a
		// neighbour lowers it to 4. With explosionCooldown at 1, the next neighbour move explodes
		// the bomb. That costs the move's 1 action plus explosionLoss, and touch comes back on.
		CatBranch far = game.branches.First(b => System.Math.Abs(game.branches.IndexOf(b) - game.branches.IndexOf(bomb.branch)) > 1);
		Assert.Contains("bomb, countdown 5", Do("tap " + Find.First(far).name, "wait 2", "look"));
		Assert.Contains("bomb, countdown 4", Do("tap " + neighbours[0].name, "wait 2", "look"));
		bomb.explosionCooldown = 1;
		int actions = game.actions;
		Do("tap " + neighbours[1].name, "wait 2");
		Assert.True(bomb == null);
		Assert.Equal(actions - 1 - bomb.explosionLoss, game.actions);
		Assert.True(manager.touchEnabled);
	}

	[Fact]
	public void ADogOnTheRoofStartsAFightAndCancelsTheHand()
	{
		PlayWith("Dog");
		CatManager dog = (CatManager)game.specialObjects[0];
		Assert.True(dog.isDog);
		Assert.Equal("CHIEN_CORP", dog.skeletonAnim.skeleton.attachments["CORP"]);
		Assert.Contains("A dog on the roof", ClosePopUps());
		List<CatManager> hand = game.roof.objects.ToList();
		Do("tap " + dog.name, "wait 1.2");
		// Tapping the dog locks the hand and starts a fight, after which no score is gained, the
		// hand's cats go to the discards or the deck, and 2 cats stay on the roof.
		Assert.True(game.lockHand);
		Assert.NotNull(GameObject.Find("Fight(Clone)"));
		Do("wait 3");
		Assert.Equal(0, game.score);
		Assert.All(hand, c => Assert.Contains(c, game.trash.Concat(game.queue)));
		Assert.False(game.lockHand);
		Assert.Equal(2, game.roof.objects.Count);

		// A dog drawn when the deck is spent comes from the discards, shuffled back into the deck.
		game.trash.AddRange(game.queue);
		game.queue.Clear();
		game.specialObjects.Clear();
		CatBranch branch = game.branches[0];
		branch.GenerateObject(branch.slots[0]);
		// With the deck empty, generating an object first moves the discards back into the deck.
		Assert.Empty(game.trash);
		Assert.True(((CatManager)branch.objects.Last()).isDog);
	}

	[Fact]
	public void ALoverFallsInLoveAndItsPartnerLeftBehindTurnsAngryThenLeavesThePair()
	{
		// Every cat gets affection 10 before the level settings so that a loving pair can form.
		PlayWith("Lover", 1, () => game.cats.ForEach(c => c.affection = 10));
		Assert.Contains("in love", ClosePopUps());
		CatManager lover = (CatManager)game.specialObjects[0];
		CatManager partner = lover.lover;
		Assert.Same(lover, partner.lover);
		Assert.EndsWith("_LOVE", partner.skeletonAnim.skeleton.attachments["YEUX"]);
		Assert.EndsWith("_LOVE", lover.skeletonAnim.skeleton.attachments["YEUX"]);

		// The lover moves away and two other branches are played. After that the partner left
		// behind turns angry and the broken-love particle appears.
		Do("tap " + lover.name, "wait 2");
		foreach (CatBranch b in game.branches.Where(b => b != lover.branch && b != partner.branch).Take(2))
			Do("tap " + Find.First(b).name, "wait 2");
		Do("wait 2");
		Assert.NotNull(GameObject.Find("BrokenLoveParticle(Clone)"));
		Assert.Equal(CatState.Angry, partner.currentState);

		// Calm by time, the partner left behind is out of the pair.
		typeof(CatManager).GetField("angryDuration", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(partner, 1);
		Do("tap " + Find.First(game.branches.First(b => b != partner.branch)).name, "wait 2");
		Assert.Equal(CatState.Idle, partner.currentState);
		Assert.Null(partner.lover);
		Assert.DoesNotContain("_LOVE", partner.skeletonAnim.skeleton.attachments["YEUX"]);
	}

	[Fact]
	public void AnAngryCatMayScratchAndCalmsDownWithTheOthersMoves()
	{
		PlayWith("Angry");
		Assert.Contains("An angry cat", ClosePopUps());
		CatManager angry = (CatManager)game.specialObjects[0];
		Assert.Equal(CatState.Angry, angry.currentState);
		// With a 100 percent chance, tapping the angry cat always scratches. That costs
		// scratchActionsLose, counts a scratch, and leaves the cat angry.
		game.scratchPercentChances = 100;
		int actions = game.actions;
		Do("tap " + angry.name, "wait 1");
		Assert.Equal(actions - game.scratchActionsLose, game.actions);
		Assert.Equal(1, game.scoreEvtManager.scratch);
		Assert.NotNull(GameObject.Find("ScratchParticle(Clone)"));
		Assert.Equal(CatState.Angry, angry.currentState);

		// With angryDuration at 1, a single move by another cat brings it to 0, so the cat turns
		// idle and leaves the special objects.
		typeof(CatManager).GetField("angryDuration", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(angry, 1);
		CatBranch other = game.branches.First(b => b != angry.branch);
		Do("tap " + Find.First(other).name, "wait 2");
		Assert.Equal(0, AngryDuration(angry));
		Assert.Equal(CatState.Idle, angry.currentState);
		Assert.DoesNotContain(angry, game.specialObjects);
	}

	[Fact]
	public void ACatFallsAsleepAndWakesByATapOrAnotherCatsMove()
	{
		StartGame();
		Do("tap PlayButton", "wait 6", "tap Green", "wait 0.5");
		// A one-second timeout with the current timer at 0 puts a cat to sleep within the wait.
		// The long timeout set afterwards stops further cats from falling asleep.
		game.sleepTimeout = 1f;
		game.currentSleepTimeout = 0f;
		Do("wait 1");
		CatManager sleeper = game.cats.First(c => c.currentState == CatState.Sleeping);
		Assert.Contains("A sleeping cat", ClosePopUps());
		Assert.Contains(AudioController.playing, s => s.id == "cat_snoring");
		game.sleepTimeout = 100f;
		int actions = game.actions;
		// Tapping the sleeper wakes it, costs one action, counts an awakening and stops the
		// snoring.
		Do("tap " + sleeper.name, "wait 1");
		Assert.Equal(CatState.Idle, sleeper.currentState);
		Assert.Equal(actions - 1, game.actions);
		Assert.Equal(1, game.scoreEvtManager.awake);
		Assert.DoesNotContain(AudioController.playing, s => s.id == "cat_snoring");

		// The cat is sent back to sleep, and a move on another branch is then expected to wake it.
		sleeper.nextState = CatState.Sleeping;
		sleeper.energy = 10;
		Do("wait 0.5");
		CatBranch other = game.branches.First(b => b != sleeper.branch);
		Do("tap " + Find.First(other).name, "wait 1.5");
		Assert.Equal(CatState.Idle, sleeper.currentState);
	}

	[Fact]
	public void EveryEventStepOfAwakeningsNestsAndLoversGivesTheScoreEvent()
	{
		StartGame();
		ScoreEventManager events = game.scoreEvtManager;
		events.Reset();
		// Two awakenings give nothing and the third gives eventBonus. A count of 3 nests and a
		// count of 3 lovers through HandEvent give two more bonuses, for 3 × eventBonus, while 3
		// scratches give none.
		events.awake = 2;
		events.ObjectEvent();
		Assert.Equal(0, game.score);
		events.awake = 3;
		events.ObjectEvent();
		Assert.Equal(events.eventBonus, game.score);
		Assert.Contains("Text: Wake-up bonus!", Do("wait 0.5", "look"));
		events.nest = 3;
		events.ObjectEvent();
		events.lovers = 3;
		events.HandEvent(1, 58);
		Assert.Equal(3 * events.eventBonus, game.score);
		events.scratch = 3;
		events.ObjectEvent();
		Assert.Equal(3 * events.eventBonus, game.score);
	}
}
