using System.Globalization;
using SaveManagerScript;
using UnityEngine;
using Xunit;

public class SaveAndTextTests : GameTest
{
	[Fact]
	public void SaveManagerKeepsTypesAcrossSaveAndLoadAndForgetsThemOnResetAll()
	{
		object[,] rewards = { { 1, 0 }, { 2, 4 } };
		SaveManager.Load();
		SaveManager.SetData("Sound", false);
		SaveManager.SetData("Level", 7);
		SaveManager.SetData("LastDate", "today");
		SaveManager.SetData("RewardList", rewards);
		rewards[1, 1] = 9;
		SaveManager.Save();
		SaveManager.Load();

		Assert.False((bool)SaveManager.GetData("Sound", true));
		Assert.Equal(7, (int)SaveManager.GetData("Level", 1));
		Assert.Equal("today", (string)SaveManager.GetData("LastDate", "none"));
		object[,] table = (object[,])SaveManager.GetData("RewardList", null);
		Assert.Equal(4, (int)table[1, 1]);
		Assert.Equal(2, (int)table[1, 0]);

		SaveManager.ResetAll();
		Assert.Equal(1, (int)SaveManager.GetData("Level", 1));
		SaveManager.Load();
		Assert.Equal(1, (int)SaveManager.GetData("Level", 1));
	}

	[Fact]
	public void GetTextFollowsTheLanguageAndSaysErrorForAnUnknownKey()
	{
		Engine.BeginLoad();
		GameManager gm = new GameObject("GameController").AddComponent<GameManager>();
		gm.textData = new TextAsset("{\"EN\":[{\"Hello\":\"Hello\"}],\"FR\":[{\"Hello\":\"Bonjour\"}]}");
		Engine.EndLoad();
		CultureInfo culture = CultureInfo.CurrentUICulture;
		try
		{
			CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
			Assert.Equal("Bonjour", gm.GetText("Hello"));
			CultureInfo.CurrentUICulture = new CultureInfo("en-GB");
			Assert.Equal("Hello", gm.GetText("Hello"));
			Assert.Equal("Error", gm.GetText("Missing"));
		}
		finally
		{
			CultureInfo.CurrentUICulture = culture;
		}
	}
}
