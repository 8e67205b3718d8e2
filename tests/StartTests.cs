/*
 * Checks start-up: the first start shows the menu with default level, tokens and food stocks. A
 * second start after Engine.Reset, under another culture, must read back without errors what the
 * first start saved. GetText is also checked against the UI culture.
 */
using System.Globalization;
using SaveManagerScript;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void TheGameOpensOnItsMenuAndASecondStartKeepsWhatTheFirstSaved()
	{
		// The dates are saved under en-US formatting and read under fr-FR, so a culture-dependent
		// parse would report errors at the second start.
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		StartGame();
		string look = Do("look");
		Assert.Contains("state: Menu", look);
		Assert.DoesNotContain("Loading", look);
		Assert.Contains("LevelText: 1", look);
		Assert.Contains("TokenCounter: 5", look);
		Assert.Contains("food: basic 3, energy 3, love 3, mood 3, diet 3", look);
		Assert.Contains("PlayButton", look);
		string name = game.cats[0].catName;
		// Dragging energy food onto CatHeartAce uses one of the 3, and sets its bonus. Both are
		// expected to survive the restart along with the cat's name and level 4.
		Do("tap CardsButton", "tap CollectionButton", "wait 3", "tap Green", "wait 1", "drag FoodEnergy CatHeartAce", "wait 1");
		SaveManager.SetData("Level", 4);
		SaveManager.Save();

		// The device's language changes between the two starts: the dates saved still read.
		UnityEngine.Engine.Reset();
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		StartGame();
		Assert.Empty(UnityEngine.Engine.errors);
		Assert.Equal(name, game.cats[0].catName);
		Assert.True(game.cats.Find(c => c.name == "CatHeartAce").bonusActive);
		look = Do("look");
		Assert.Contains("LevelText: 4", look);
		Assert.Contains("food: basic 3, energy 2", look);
	}

	[Fact]
	public void GetTextReadsTheTableInTheDevicesLanguageAndSaysErrorForAnUnknownKey()
	{
		StartGame();
		// GetText follows CurrentUICulture, and an unknown key returns "Error".
		CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
		Assert.Equal("chats", manager.GetText("CatTextPlr"));
		CultureInfo.CurrentUICulture = new CultureInfo("en-GB");
		Assert.Equal("cats", manager.GetText("CatTextPlr"));
		Assert.Equal("Error", manager.GetText("Missing"));
	}
}
