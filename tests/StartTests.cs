using SaveManagerScript;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void TheGameOpensOnItsMenuAndASecondStartKeepsWhatTheFirstSaved()
	{
		StartGame();
		string look = Do("look");
		Assert.Contains("state: Menu", look);
		Assert.DoesNotContain("Loading", look);
		Assert.Contains("LevelText: 1", look);
		Assert.Contains("TokenCounter: 5", look);
		Assert.Contains("food: basic 3, energy 3, love 3, mood 3, diet 3", look);
		Assert.Contains("PlayButton", look);
		string name = game.cats[0].catName;
		SaveManager.SetData("Level", 4);
		SaveManager.Save();

		UnityEngine.Engine.Reset();
		StartGame();
		Assert.Equal(name, game.cats[0].catName);
		Assert.Contains("LevelText: 4", Do("look"));
	}
}
