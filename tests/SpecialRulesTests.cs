/*
 * Checks grid and special-object rules on a game already in play: which slots count as a cell's
 * vicinity, what a hatched nest gives, and how mood holds back an angry turn. The constructor
 * starts a game and closes its first pop-up, so every test acts on a filled grid.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SpecialRulesTests : GameTest
{
	public SpecialRulesTests()
	{
		StartGame();
		Do("tap PlayButton", "wait 6", "tap Green", "wait 0.5");
	}

	GridObject At(int branch, int index)
	{
		// First throws if no object sits at that branch index.
		return game.branches[branch].objects.First(o => o.branchIndex == index);
	}

	[Fact]
	public void TheVicinityIsTheNextAndPreviousSlotsAndTheAdjacentBranchesWithOrWithoutDiagonals()
	{
		GridObject origin = At(1, 1);
		// Without diagonals, the vicinity of branch 1, slot 1 is its four orthogonal neighbours;
		// with diagonals it is all eight slots around it, and branch 3 is outside either way. Both
		// sides are sorted by name, so order does not matter.
		Assert.Equal(new[] { At(0, 1), At(1, 0), At(1, 2), At(2, 1) }.OrderBy(o => o.name), game.GetVicinity(false, origin).OrderBy(o => o.name));
		Assert.Equal(new[] { At(0, 0), At(0, 1), At(0, 2), At(1, 0), At(1, 2), At(2, 0), At(2, 1), At(2, 2) }.OrderBy(o => o.name),
			game.GetVicinity(true, origin).OrderBy(o => o.name));
		Assert.DoesNotContain(At(3, 1), game.GetVicinity(true, origin));
	}

	int Hatch(NestReward reward)
	{
		// Places a new nest on the slot of branch 2, index 2, and invokes its private Hatch. The
		// result adds column 1 of the first six rewardList rows.
		NestManager nest = ((GameObject)Object.Instantiate(game.Nest, Vector3.zero, Quaternion.identity)).GetComponent<NestManager>();
		GridObject old = At(2, 2);
		nest.cGame = game;
		nest.gManager = manager;
		nest.branch = old.branch;
		nest.branchIndex = old.branchIndex;
		nest.rewardType = reward;
		typeof(NestManager).GetMethod("Hatch", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(nest, null);
		return (int)Enumerable.Range(0, 6).Sum(i => (int)game.rewardList[i, 1]);
	}

	[Fact]
	public void AHatchedNestGivesNothingAScoreShareOrFood()
	{
		// The score reward is 20 percent of scoreToLevel: 20 × 500 / 100 = 100. The food reward
		// adds 1 to the reward list, and three hatches leave the nest counter at 3.
		game.scoreToLevel = 500;
		Assert.Equal(0, Hatch(NestReward.None));
		Assert.Equal(0, game.score);
		Hatch(NestReward.Score);
		Assert.Equal(20 * 500 / 100, game.score);
		Assert.Equal(1, Hatch(NestReward.Food));
		Assert.Equal(3, game.scoreEvtManager.nest);
	}

	[Fact]
	public void AHighMoodKeepsANewAngryCatCalm()
	{
		CatManager cat = (CatManager)At(3, 3);
		// A mood of 40 keeps the cat idle when it is turned angry, while a mood of 0 lets it
		// become angry.
		cat.mood = 40;
		cat.TurnAngry();
		ClosePopUp();
		Do("wait 0.5");
		Assert.Equal(CatState.Idle, cat.currentState);
		cat.mood = 0;
		cat.TurnAngry();
		Do("wait 0.5");
		Assert.Equal(CatState.Angry, cat.currentState);
	}

	void ClosePopUp()
	{
		Do("wait 0.5", "tap Green", "wait 0.5");
	}
}
