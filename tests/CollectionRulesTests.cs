/*
 * Checks two collection rules on game.cats[5] after a started game. Food counts as efficient only
 * while its own stat is below game.maxStatValue. An active food bonus ends in ManageFood once
 * foodBonus_EndTime is past, which clears the FOOD attachment, raises the collection warning and
 * saves the cat's _food flag as false.
 */
using System;
using System.Linq;
using System.Reflection;
using SaveManagerScript;
using Xunit;

public class CollectionRulesTests : GameTest
{
	public CollectionRulesTests()
	{
		StartGame();
	}

	CatManager cat { get { return game.cats[5]; } }

	bool CheckEfficiency(Food food)
	{
		// CheckEfficiency is not public, so it is reached by reflection; if it is renamed or its
		// parameters change, GetMethod gives null and the Invoke call throws.
		return (bool)typeof(CatManager).GetMethod("CheckEfficiency", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cat, new object[] { food });
	}

	[Fact]
	public void FoodIsEfficientOnlyBelowTheStatCap()
	{
		int cap = game.maxStatValue;
		// One stat sits just under the cap and the next sits at it, so each pair of asserts
		// separates below from equal.
		cat.energy = cap - 1;
		cat.mood = cap;
		cat.affection = cap - 1;
		cat.diet = cap;
		Assert.True(CheckEfficiency(game.petFoodEnergyScript));
		Assert.False(CheckEfficiency(game.petFoodMoodScript));
		Assert.True(CheckEfficiency(game.petFoodAffectionScript));
		Assert.False(CheckEfficiency(game.petFoodDietScript));
	}

	[Fact]
	public void TheFoodBonusEndsByItselfOnceItsTimeIsPast()
	{
		manager.collectionWarning.SetActive(false);
		cat.bonusActive = true;
		cat.foodBonus_EndTime = DateTime.Now.AddMinutes(1);
		cat.ManageFood();
		Assert.True(cat.bonusActive);
		cat.foodBonus_EndTime = DateTime.Now.AddSeconds(-1);
		cat.ManageFood();
		Assert.False(cat.bonusActive);
		Assert.False(cat.skeletonAnim.skeleton.attachments.ContainsKey("FOOD"));
		Assert.True(manager.collectionWarning.activeSelf);
		SaveManager.Load();
		Assert.False((bool)SaveManager.GetData(cat.name + "_food", true));
	}
}
