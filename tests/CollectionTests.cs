/*
 * Drives the collection and hand-help screens through host commands, as a player would. Do sends
 * taps, waits, scrolls and drags, and "look" returns the screen text that the asserts search. Each
 * test starts its own game on GameTest's fresh engine and save folder. Cats are picked by rank and
 * suit from game.cats, and commands address them by object name.
 */
using System;
using System.Linq;
using SaveManagerScript;
using UnityEngine;
using Xunit;

public class CollectionTests : GameTest
{
	CollectionMenu collection { get { return manager.collectionMenu; } }
	CardInspector card { get { return collection.cardInspector; } }

	/// <summary>Opens the collection from the menu and closes its first-visit help.</summary>
	void OpenCollection()
	{
		StartGame();
		// After the three-second wait, the collection's first-visit pop-up is up (the first test
		// finds it with look), and the Green tap closes it.
		Do("tap CardsButton", "tap CollectionButton", "wait 3", "tap Green", "wait 1");
	}

	/// <summary>A collection cat on screen (the top rows show first).</summary>
	CatManager Shown(CatRank rank, CatSuit suit)
	{
		// First throws if no cat has that rank and suit, so a missing cat fails the test here
		// rather than through a null later on.
		return game.cats.First(c => c.rank == rank && c.suit == suit);
	}

	[Fact]
	public void TheCollectionWalksInItsRowsAndScrollsWithinItsLimits()
	{
		StartGame();
		// The warning is on after a fresh start, and opening the collection is expected to switch
		// it off.
		Assert.True(manager.collectionWarning.activeSelf);
		string look = Do("tap CardsButton", "tap CollectionButton", "wait 3", "look");
		Assert.False(manager.collectionWarning.activeSelf);
		Assert.Contains("state: Collection", look);
		Assert.Contains("pop-up: Collection", look);
		Assert.False((bool)SaveManager.GetData("Tuto_FirstCollection", true));
		Assert.All(collection.branches, b => Assert.Equal(4, b.objects.Count));
		// Each of the 13 rows holds four cats of one rank, and row 12 holds the aces in the order
		// Heart, Leaf, Diamond, Spike. The look shows row 12 but not row 4, so the view opens on
		// the top rows.
		Assert.Equal(new[] { CatSuit.Heart, CatSuit.Leaf, CatSuit.Diamond, CatSuit.Spike }, collection.branches[12].objects.Select(o => ((CatManager)o).suit));
		Assert.All(collection.branches[12].objects, o => Assert.Equal(CatRank.Ace, ((CatManager)o).rank));
		// -252 is the food bar's x while the collection is open; after leaving, the last test
		// expects -400.
		Assert.Equal(-252f, collection.petFood.transform.localPosition.x);
		Assert.Contains("CollectionRow12:", look);
		Assert.DoesNotContain("CollectionRow4:", look);

		Do("tap Green", "scroll 700");
		// The precision argument compares to one decimal place, so float drift in the scroll does
		// not fail the assert.
		Assert.Equal(collection.downY + 700, collection.transform.localPosition.y, 1);
		Assert.Contains("CollectionRow5:", Do("look"));
		// Scrolling is clamped: 1000 more from downY + 700 stops at topY, and -3000 stops at
		// downY. downY is therefore the lowest y, the one the screen opens at.
		Do("scroll 1000");
		Assert.Equal(collection.topY, collection.transform.localPosition.y, 1);
		// At topY, the lowest row (the twos) can be tapped.
		Assert.Contains("card: " + Shown(CatRank.Two, CatSuit.Heart).catName, Do("tap CatHeartTwo", "wait 1", "look"));
		Do("scroll -3000");
		Assert.Equal(collection.downY, collection.transform.localPosition.y, 1);
	}

	[Fact]
	public void TheCardShowsTheCatItsStatsAndCostumesAndHidesAgain()
	{
		StartGame();
		// Engine.Reset keeps the environment variable, so the second StartGame reads the same save
		// folder and loads the saved SuitSUPERCAT flag, which the skin steps below need.
		SaveManager.SetData("SuitSUPERCAT", true);
		SaveManager.Save();
		Engine.Reset();
		StartGame();
		Do("tap CardsButton", "tap CollectionButton", "wait 3", "tap Green", "wait 1");
		CatManager ace = Shown(CatRank.Ace, CatSuit.Heart);
		ace.mood = 2;
		string look = Do("tap " + ace.name, "wait 1", "look");
		// Only mood was set, to 2; the other three stats of the fresh cat show 0.
		Assert.Contains("card: " + ace.catName + "   energy 0, mood 2, affection 0, diet 0", look);
		Assert.Contains("pop-up: Cat card", look);
		Assert.False((bool)SaveManager.GetData("Tuto_FirstInspector", true));
		// The card holds its own CatManager copy, and the costume asserts below expect the
		// collection cat and this copy to change together.
		CatManager copy = card.GetComponentInChildren<CatManager>();
		Assert.Equal(ace.catName, copy.catName);

		Do("tap Green", "wait 0.5", "tap NextSkin");
		Assert.Equal(Costume.SUPERCAT, ace.costume);
		Assert.Equal(Costume.SUPERCAT, copy.costume);
		Assert.Equal("CHAT_COSTUME_SUPERCAT", ace.skeletonAnim.skeleton.attachments["COSTUME"]);
		// ApplyAll gives the costume to every cat. With SUPERCAT as the only owned costume,
		// NextSkin cycles SUPERCAT to None, and PreviousSkin goes from None back to SUPERCAT.
		Do("tap ApplyAll");
		Assert.All(game.cats, c => Assert.Equal(Costume.SUPERCAT, c.costume));
		Do("tap NextSkin");
		Assert.Equal(Costume.None, ace.costume);
		Do("tap PreviousSkin");
		Assert.Equal(Costume.SUPERCAT, ace.costume);

		Assert.Contains("description: Mood: the cat stays angry", Do("tap MoodStat", "look"));
		// A second tap on the same stat, followed by half a second, removes its description.
		Assert.DoesNotContain("description:", Do("tap MoodStat", "wait 0.5", "look"));
		Assert.DoesNotContain("card:", Do("tap CloseCard", "look"));
		Do("tap " + ace.name, "wait 1");
		Assert.True(card.isUp);
		// Scrolling while the card is up is expected to put it down.
		Do("scroll -200");
		Assert.False(card.isUp);
	}

	[Fact]
	public void SkinButtonsHideWhenOnlyTheDefaultCostumeIsOwned()
	{
		OpenCollection();
		// The save is fresh and sets no costume flag, so this cat owns only the default costume,
		// and neither skin button may appear.
		string look = Do("tap " + Shown(CatRank.Ace, CatSuit.Leaf).name, "wait 1", "tap Green", "wait 0.5", "look");
		Assert.Contains("card:", look);
		Assert.DoesNotContain("NextSkin", look);
		Assert.DoesNotContain("ApplyAll", look);
	}

	[Fact]
	public void FeedingGrowsAStatStartsTheBonusAndAsksFirstAtTheCap()
	{
		OpenCollection();
		CatManager cat = Shown(CatRank.Ace, CatSuit.Diamond);
		// One energy food raises energy from 0 to 1, starts the bonus and saves it. The saved
		// PetFoodEnergy stock drops to 2, so the stocks start at 3, as the untouched mood food
		// shows at the end.
		string look = Do("drag FoodEnergy " + cat.name, "look");
		Assert.Equal(1, cat.energy);
		Assert.Contains("TextFeedback(Clone): +1", look);
		Assert.True(cat.bonusActive);
		Assert.True((bool)SaveManager.GetData(cat.name + "_food", false));
		Assert.Equal(1, (int)SaveManager.GetData(cat.name + "_energy", 0));
		Assert.Equal(2, (int)SaveManager.GetData("PetFoodEnergy", 0));
		// The bonus lasts petFoodDuration minutes; comparing against one minute less leaves room
		// for the time the test itself takes.
		Assert.True(cat.foodBonus_EndTime > DateTime.Now.AddMinutes(game.petFoodDuration - 1));
		Do("wait 1");
		Assert.Equal("BONUS_FOOD", cat.skeletonAnim.skeleton.attachments["FOOD"]);

		Do("drag FoodBasic " + cat.name, "wait 1");
		// Basic food raises no stat here: energy stays at 1.
		Assert.Equal(1, cat.energy);
		Assert.Equal(2, game.petFoodScript.stock);

		cat.energy = game.maxStatValue;
		// At the cap, the food first asks through the Full pop-up. Red refuses and keeps the stock
		// at 2. Green accepts and spends one food, while energy stays at maxStatValue.
		Assert.Contains("pop-up: Full", Do("drag FoodEnergy " + cat.name, "wait 0.5", "look"));
		Do("tap Red", "wait 1");
		Assert.Equal(2, game.petFoodEnergyScript.stock);
		Do("drag FoodEnergy " + cat.name, "wait 0.5", "tap Green", "wait 1");
		Assert.Equal(game.maxStatValue, cat.energy);
		Assert.Equal(1, game.petFoodEnergyScript.stock);

		// Dropping food on no cat gives it back: the mood stock stays at 3 and no FoodCan clone is
		// left.
		Do("drag FoodMood none");
		Assert.Equal(3, game.petFoodMoodScript.stock);
		Assert.Null(GameObject.Find("FoodCan(Clone)"));
	}

	[Fact]
	public void HandHelpShowsTheTenHandsWithTheirMarkedCards()
	{
		StartGame();
		string look = Do("tap CardsButton", "tap HandHelpButton", "wait 3", "look");
		Assert.Contains("state: HandHelp", look);
		Assert.Contains("pop-up: Hands", look);
		Assert.False((bool)SaveManager.GetData("Tuto_FirstHandHelp", true));
		Assert.Contains("CollectionRow12 (Royal flush):", look);
		Assert.Equal("High card", collection.branches[3].helpHandName.text);
		// Hand help reuses the collection's rows: row 12 shows five royal-flush cards, all marked
		// green, and row 0 stays empty.
		Assert.All(collection.branches[12].objects, o => Assert.Equal("OVERLAY_GREEN", o.GetComponent<SkeletonAnimation>().skeleton.attachments["OVERLAY"]));
		// ContainsKey comes first so that cards without an OVERLAY attachment are skipped before
		// the indexer reads it; two cards in row 5 carry the orange mark.
		Assert.Equal(2, collection.branches[5].objects.Count(o => o.GetComponent<SkeletonAnimation>().skeleton.attachments.ContainsKey("OVERLAY")
			&& o.GetComponent<SkeletonAnimation>().skeleton.attachments["OVERLAY"] == "OVERLAY_ORANGE"));
		Assert.Equal(5, collection.branches[12].objects.Count);
		Assert.Empty(collection.branches[0].objects);
	}

	[Fact]
	public void LeavingTheCollectionGoesBackToTheMenuWithTheRowsCleared()
	{
		OpenCollection();
		string look = Do("tap PauseButton", "tap LeaveButton", "wait 2", "look");
		Assert.Contains("state: Menu", look);
		// Leaving through pause must empty every row and slide the food bar back to -400. The same
		// holds after hand help, which is opened next and left the same way.
		Assert.All(collection.branches, b => Assert.Empty(b.objects));
		Assert.Equal(-400f, collection.petFood.transform.localPosition.x);
		Assert.Contains("state: HandHelp", Do("tap CardsButton", "tap HandHelpButton", "wait 3", "look"));
		Assert.Contains("state: Menu", Do("tap Green", "tap PauseButton", "tap LeaveButton", "wait 2", "look"));
		Assert.All(collection.branches, b => Assert.Empty(b.objects));
	}
}
