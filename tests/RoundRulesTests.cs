/*
 * Checks scoring, levelling and deck refill by calling CatGame directly rather than through taps.
 * The constructor raises scoreToReach and scoreToLevel to 100000, far above any hand's score here.
 * Score builds a hand on the roof and returns only what validating it added. RewardsForReaching
 * prepares the level state, runs the non-public ManageLevel by reflection and reads the six reward
 * counts.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RoundRulesTests : GameTest
{
	public RoundRulesTests()
	{
		StartGame();
		game.scoreToReach = 100000;
		game.scoreToLevel = 100000;
	}

	CatManager Cat(CatRank rank, CatSuit suit)
	{
		return game.cats.First(c => c.rank == rank && c.suit == suit);
	}

	/// <summary>Puts the hand on the roof, validates it, and gives the score it brought.</summary>
	int Score(params (CatRank rank, CatSuit suit)[] hand)
	{
		// The roof is cleared first, so only the given cards make up the hand.
		game.roof.objects.Clear();
		foreach ((CatRank rank, CatSuit suit) card in hand)
		{
			CatManager cat = Cat(card.rank, card.suit);
			cat.isStartingCat = true;
			game.roof.objects.Add(cat);
		}
		int before = game.score;
		game.ValidateHand();
		// Returning the difference keeps the score already held from mattering.
		return game.score - before;
	}

	const CatSuit H = CatSuit.Heart, D = CatSuit.Diamond, S = CatSuit.Spike, L = CatSuit.Leaf;

	[Fact]
	public void EveryHandIsRankedAndScoredByItsTypeAndHighRank()
	{
		// Each expected score is a base for the hand type plus the value of its deciding rank,
		// with Two as 1 up to Ace as 13: pair 20, two pairs 40, three of a kind 60, straight 80,
		// flush 100, full house 150, four of a kind 250, straight flush 500. A high-card hand with
		// an ace gives 14.
		Assert.Equal(14, Score((CatRank.Two, H), (CatRank.Five, D), (CatRank.Nine, S), (CatRank.Jack, L), (CatRank.Ace, H)));
		// Six to nine plus an ace is not a straight, so it scores as a high card.
		Assert.Equal(14, Score((CatRank.Six, H), (CatRank.Seven, D), (CatRank.Eight, S), (CatRank.Nine, L), (CatRank.Ace, H)));
		Assert.Equal(100 + 13, Score((CatRank.Six, H), (CatRank.Seven, H), (CatRank.Eight, H), (CatRank.Nine, H), (CatRank.Ace, H)));
		Assert.Equal(20 + 9, Score((CatRank.Ten, H), (CatRank.Ten, S), (CatRank.Three, D), (CatRank.Seven, L), (CatRank.King, H)));
		Assert.Equal(40 + 12, Score((CatRank.King, H), (CatRank.King, S), (CatRank.Three, D), (CatRank.Three, L), (CatRank.Seven, H)));
		Assert.Equal(60 + 6, Score((CatRank.Seven, H), (CatRank.Seven, S), (CatRank.Seven, D), (CatRank.Two, L), (CatRank.King, H)));
		Assert.Equal(80 + 8, Score((CatRank.Five, H), (CatRank.Six, S), (CatRank.Seven, D), (CatRank.Eight, L), (CatRank.Nine, H)));
		// In A-2-3-4-5 the ace plays low, so the five (4) is the deciding rank.
		Assert.Equal(80 + 4, Score((CatRank.Ace, H), (CatRank.Two, S), (CatRank.Three, D), (CatRank.Four, L), (CatRank.Five, H)));
		Assert.Equal(100 + 12, Score((CatRank.Two, L), (CatRank.Six, L), (CatRank.Nine, L), (CatRank.Jack, L), (CatRank.King, L)));
		// In a full house, the triple's rank decides: three threes give 150 + 2 and three kings
		// give 150 + 12.
		Assert.Equal(150 + 2, Score((CatRank.Three, H), (CatRank.Three, S), (CatRank.Three, D), (CatRank.King, L), (CatRank.King, H)));
		Assert.Equal(150 + 12, Score((CatRank.Three, H), (CatRank.Three, S), (CatRank.King, D), (CatRank.King, L), (CatRank.King, H)));
		Assert.Equal(250 + 8, Score((CatRank.Nine, H), (CatRank.Nine, S), (CatRank.Nine, D), (CatRank.Nine, L), (CatRank.Two, H)));
		Assert.Equal(500 + 8, Score((CatRank.Five, D), (CatRank.Six, D), (CatRank.Seven, D), (CatRank.Eight, D), (CatRank.Nine, D)));
		Assert.Equal(500 + 4, Score((CatRank.Ace, L), (CatRank.Two, L), (CatRank.Three, L), (CatRank.Four, L), (CatRank.Five, L)));
		Assert.Equal(500 + 13, Score((CatRank.Ten, S), (CatRank.Jack, S), (CatRank.Queen, S), (CatRank.King, S), (CatRank.Ace, S)));
	}

	[Fact]
	public void ALoverPairDoublesTheHandAndEachFedCatAddsTheFoodBonus()
	{
		Cat(CatRank.Ten, H).lover = Cat(CatRank.Ten, S);
		Cat(CatRank.Ten, S).lover = Cat(CatRank.Ten, H);
		Cat(CatRank.King, H).bonusActive = true;
		// The tens are each other's lover, which doubles the pair's 29 to 58; the fed king's bonus
		// then adds 5, for 63 in all.
		Assert.Equal((20 + 9) * 2 + 5, Score((CatRank.Ten, H), (CatRank.Ten, S), (CatRank.Three, D), (CatRank.Seven, L), (CatRank.King, H)));
		Assert.Equal(1, game.scoreEvtManager.lovers);
	}

	int[] RewardsForReaching(int level)
	{
		// Zeroes the six reward counts and sets the level one below the target, with experience 10
		// equal to scoreToReach. ManageLevel then runs once, and the assert requires exactly one
		// level gained.
		for (int i = 0; i < 6; i++)
			game.rewardList[i, 1] = 0;
		game.level = level - 1;
		game.levelRoofScore = 0;
		game.scoreToReach = 10;
		game.scoreToLevel = 10;
		game.experience = 10;
		typeof(CatGame).GetMethod("ManageLevel", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(game, null);
		Assert.Equal(level, game.level);
		return Enumerable.Range(0, 6).Select(i => (int)game.rewardList[i, 1]).ToArray();
	}

	[Fact]
	public void LevelsGrowByTheCurveAndGiveTheirMappedRewards()
	{
		Assert.Equal(new[] { 5, 0, 0, 0, 0, 0 }, RewardsForReaching(2));
		// Reaching level 2 moves levelRoofScore to the 10 just reached. The curve gives a span of
		// 40, so the next threshold is 10 + 40 = 50.
		Assert.Equal(10, game.levelRoofScore);
		Assert.Equal(10 + 40, game.scoreToReach);
		Assert.Equal(40, game.scoreToLevel);
		Assert.Equal(new[] { 5, 0, 0, 0, 0, 0 }, RewardsForReaching(10));
		Assert.Equal(new[] { 3, 0, 1, 1, 0, 0 }, RewardsForReaching(15));
		Assert.Equal(new[] { 0, 0, 0, 0, 1, 7 }, RewardsForReaching(99));

		// Past the last level, a threshold gives a pack and the next span is 5% larger.
		int span = game.scoreToLevel;
		// Experience equal to the threshold crosses it again at level 99. The level stays at 99
		// and reward slot 5 goes from 7 to 8. The ceiling rounds the grown span up, so a span of
		// 30 becomes 32.
		game.experience = game.scoreToReach;
		typeof(CatGame).GetMethod("ManageLevel", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(game, null);
		Assert.Equal(99, game.level);
		Assert.Equal(8, (int)game.rewardList[5, 1]);
		Assert.Equal(Mathf.CeilToInt(span * 1.05f), game.scoreToLevel);
	}

	[Fact]
	public void TheDeckRefillsFromTheDiscards()
	{
		game.queue.Clear();
		game.trash.AddRange(game.cats.Take(3));
		// The three discards move into the empty queue and leave the trash empty.
		game.GenerateDeck(game.trash);
		Assert.Equal(3, game.queue.Count);
		Assert.Empty(game.trash);
	}
}
