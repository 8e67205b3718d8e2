/*
 * Checks the store menu: opening and closing it, moving between its pages, and buying and
 * restoring products. The billing manager decides the outcome through its paid and owned lists,
 * which the tests fill before tapping. Results are read from the stocks, the manager flags, the
 * store items and the reloaded save.
 */
using System.Linq;
using SaveManagerScript;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
	StoreMenu store { get { return manager.storeMenu; } }

	void OpenStore()
	{
		StartGame();
		Do("tap ShopButton", "wait 1");
	}

	/// <summary>Buys a product as a player does: its page, the item, then OK in its description.</summary>
	void Buy(string item, int page)
	{
		for (int i = 0; i < page; i++)
			Do("tap NextPage");
		Do("tap " + item, "answer OK");
		for (int i = 0; i < page; i++)
			Do("tap PreviousPage");
	}

	[Fact]
	public void TheShopButtonSlidesTheStoreInWithItsFirstPageAndOutAgain()
	{
		StartGame();
		// Seventeen items are created at start, and the first page shows nine of them.
		Assert.Equal(17, store.createdItems);
		string look = Do("tap ShopButton", "wait 1", "look");
		Assert.True(store.isOpen);
		Assert.Contains("store: Various", look);
		Assert.Contains("VipPack(Clone): VIP pack 4.99", look);
		Assert.Contains("FoodPack_mood(Clone): Mood food pack 1.99", look);
		Assert.Equal(9, look.Split('\n').Count(l => l.Contains("(Clone): ")));
		Assert.Contains("RestoreButton", look);
		look = Do("tap ShopButton", "wait 1", "look");
		Assert.False(store.isOpen);
		Assert.DoesNotContain("store:", look);
	}

	[Fact]
	public void NextAndPreviousMoveBetweenPagesAndHideAtTheEnds()
	{
		OpenStore();
		// On the first page, Previous cannot be tapped. On the last page, Next is hidden and
		// missing from the tappable list.
		Assert.False(store.previousButton.collider.enabled);
		string look = Do("tap NextPage", "look");
		Assert.Contains("FoodPack_mixed(Clone)", look);
		Assert.DoesNotContain("VipPack(Clone)", look);
		look = Do("tap NextPage", "look");
		Assert.Contains("store: Costumes", look);
		Assert.Contains("Suit_gengis_cat(Clone): Gengis Cat 0.99", look);
		Assert.False(store.nextButton.renderer.enabled);
		Assert.DoesNotContain("NextPage", look.Split('\n').First(l => l.StartsWith("tappable")));
		Assert.Contains("VipPack(Clone)", Do("tap PreviousPage", "tap PreviousPage", "look"));
	}

	[Fact]
	public void BuyingShowsTheDescriptionAndAnUnpaidPurchaseGrantsNothing()
	{
		OpenStore();
		// An unpaid purchase only shows the description. After OK the energy stock stays at 3,
		// touch comes back and no dialog is left open.
		string look = Do("tap FoodPack_energy", "look");
		Assert.Contains("dialog: Energy food pack | Five energy foods   buttons: [OK]", look);
		Do("answer OK");
		Assert.Equal(3, game.petFoodEnergyScript.stock);
		Assert.True(manager.touchEnabled);
		Assert.Empty(AndroidDialog.open);
		Assert.Contains("Suit_super_cat(Clone)", Do("tap NextPage", "tap NextPage", "look"));
	}

	[Fact]
	public void PaidProductsActivateTheVipPackFoodsAndCostumes()
	{
		OpenStore();
		AndroidInAppPurchaseManager billing = AndroidInAppPurchaseManager.instance;
		// SKUs added to the paid list let their purchase succeed.
		foreach (string sku in new[] { "pokercats.vip_pack", "pokercats.food_pack_basic", "pokercats.food_pack_mixed", "pokercats.suit_santa_cat" })
			billing.paid.Add(sku);

		// The VIP pack gives the gold title, colour at Normal, free games with no adverts and a
		// hidden token counter. It also adds 5 energy foods (3 to 8) and leaves basic food at 3.
		Buy("VipPack", 0);
		Assert.True(manager.isVIP);
		Assert.Equal("Title_Gold", manager.titleSprite.spriteName);
		Assert.True(manager.colorIsActive && manager.gameIsFree && manager.advertIsInactive);
		Assert.Equal(ColorMod.Normal, manager.cMode);
		Assert.True(manager.colorButton.gameObject.activeSelf);
		Assert.False(manager.tokens.activeSelf);
		Assert.Equal(8, game.petFoodEnergyScript.stock);
		Assert.Equal(3, game.petFoodScript.stock);
		Assert.True(store.gameObject.GetComponentsInChildren<StoreItem>().First(i => i.productID == "pokercats.vip_pack").isPurchased);

		// The basic pack adds 10 (3 to 13). The mixed pack adds 1 basic (13 to 14) and 6 diet
		// foods (3 to 9).
		Buy("FoodPack_basic", 0);
		Assert.Equal(13, game.petFoodScript.stock);
		Buy("FoodPack_mixed", 1);
		Assert.Equal(14, game.petFoodScript.stock);
		Assert.Equal(9, game.petFoodDietScript.stock);

		Buy("Suit_santa_cat", 2);
		Assert.Contains(Costume.SANTACAT, manager.availableCostumes);
		Assert.Contains("Suit_santa_cat(Clone): Santa Cat 0.99 (purchased)", Do("tap NextPage", "tap NextPage", "look"));

		SaveManager.Load();
		Assert.True((bool)SaveManager.GetData("VIP", false));
		Assert.True((bool)SaveManager.GetData("SuitSANTACAT", false));
		Assert.Equal(14, (int)SaveManager.GetData("PetFoodSpecial", 0));
	}

	[Fact]
	public void RestoreActivatesOwnedProductsSaysSoAndHidesItself()
	{
		OpenStore();
		// Owned products are restored: the costume unlocks, but the diet food stock stays at 3.
		// The Restored flag keeps the button hidden after the store is reopened.
		AndroidInAppPurchaseManager.instance.inventory.owned.Add("pokercats.suit_gengis_cat");
		AndroidInAppPurchaseManager.instance.inventory.owned.Add("pokercats.food_pack_diet");
		string look = Do("tap RestoreButton", "look");
		Assert.Contains(Costume.GENGISCAT, manager.availableCostumes);
		Assert.Equal(3, game.petFoodDietScript.stock);
		Assert.Contains("dialog: Restore | Your purchases are restored.", look);
		Assert.False(store.restoreButton.activeSelf);
		Assert.True((bool)SaveManager.GetData("Restored", false));
		Do("answer Ok", "tap ShopButton", "wait 1", "tap ShopButton", "wait 1");
		Assert.False(store.restoreButton.activeSelf);
	}
}
