/*
 * Builds a plain-text report of what a player would see and hear, for a host that has no screen.
 * Visible is the single test for whether an object counts as seen. Look collects the visible
 * objects once, reuses that list for texts, tappable objects and store items, and adds sections
 * for the board, the collection rows, the card inspector, pop-ups, dialogs, food, sounds and what
 * the game asked of outside services. Describe turns one grid object into a line and is shared by
 * the board, collection and card sections.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// What a player would see: the objects on screen and what the stand-ins keep for the view.
/// </summary>
public static class View
{
	/// <summary>Half the screen, in world units (world and screen map one to one).</summary>
	const float HalfWidth = 340f, HalfHeight = 500f;

	/// <summary>Depth of the scenery, in world z: what is sent behind it is neither seen nor touched.</summary>
	const float SceneryDepth = 100f;

	/// <summary>
	/// An object is seen only if it is active, its world position lies inside the screen rectangle
	/// (x in ±340, y in ±500), it is not behind the scenery (z above 100), no transform from it up
	/// to the root has a zero x scale, and its renderer, if any, is enabled. For example, a
	/// position of (350, 0, 0) fails because x is over 340. Only the x scale is tested, so a zero y
	/// scale alone does not hide an object. An object with no renderer counts as seen.
	/// </summary>
	public static bool Visible(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
			return false;
		Vector3 p = go.transform.position;
		if (p.x < -HalfWidth || p.x > HalfWidth || p.y < -HalfHeight || p.y > HalfHeight || p.z > SceneryDepth)
			return false;
		for (Transform t = go.transform; t != null; t = t.parent)
			if (t.localScale.x == 0f)
				return false;
		return go.renderer == null || go.renderer.enabled;
	}

	public static string Look()
	{
		GameManager gm = Scene.gameManager;
		CatGame game = Scene.catGame;
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("state: " + gm.GetState() + "   time: " + Time.time.ToString("0.0") + " s");

		// Computed once and reused below, so the texts, tappable and store sections all agree on
		// what is on screen.
		List<GameObject> shown = Engine.SceneObjects.Where(Visible).ToList();
		sb.AppendLine("texts:");
		foreach (GameObject go in shown)
		{
			tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();
			// Empty texts are dropped, and texts inside pop-ups and store items are skipped here
			// because those sections print them themselves.
			if (text != null && text.shownText != string.Empty && !Under<PopUp>(go) && !Under<StoreItem>(go))
				sb.AppendLine("  " + go.name + ": " + text.shownText);
		}
		// Tappable means Pick returns the object: it is active and has an enabled collider. Grid
		// objects, store items and pop-up parts are left out because their own sections list them.
		sb.AppendLine("tappable: " + string.Join(", ", shown.Where(go => FingerGestures.Pick(go) != null && go.GetComponent<GridObject>() == null
			&& go.GetComponent<StoreItem>() == null && !Under<PopUp>(go)).Select(go => go.name)));

		// The roof, the branches and the deck counters are printed only in Game or GameOver.
		if (gm.GetState() == GameState.Game || gm.GetState() == GameState.GameOver)
		{
			sb.AppendLine("roof:");
			foreach (CatManager cat in game.roof.objects)
				sb.AppendLine("  " + Describe(cat));
			foreach (CatBranch branch in game.branches)
			{
				sb.AppendLine(branch.name + ":");
				// Objects are sorted by branchIndex so that each line follows the object's place
				// in the branch.
				foreach (GridObject obj in branch.objects.OrderBy(o => o.branchIndex))
					sb.AppendLine("  " + Describe(obj));
			}
			sb.AppendLine("deck: " + game.queue.Count + "   discard: " + game.trash.Count + "   actions: " + game.actions + "   score: " + game.score);
		}
		// Collection rows are printed in every state, but a row appears only when at least one of
		// its cats is visible. The help-hand name is added only while that object is active.
		foreach (CatBranch row in gm.collectionMenu.branches)
		{
			List<GridObject> cats = row.objects.Where(o => Visible(o.gameObject)).ToList();
			if (cats.Count == 0)
				continue;
			sb.AppendLine(row.name + (row.helpHandName.gameObject.activeInHierarchy ? " (" + row.helpHandName.shownText + ")" : "") + ":");
			foreach (GridObject obj in cats)
				sb.AppendLine("  " + Describe(obj));
		}

		CardInspector card = gm.collectionMenu.cardInspector;
		if (card.isUp)
		{
			sb.AppendLine("card: " + card.nameText.shownText + "   energy " + Value(card.energyStatButton) + ", mood " + Value(card.moodStatButton)
				+ ", affection " + Value(card.affectionStatButton) + ", diet " + Value(card.dietStatButton) + "   food bonus " + card.foodDelayText.shownText);
			CatManager copy = card.GetComponentInChildren<CatManager>();
			if (copy != null)
				sb.AppendLine("  copy: " + Describe(copy));
			// The description is printed only while its panel sits below its parent's origin
			// (local y under 0).
			if (card.descriptionPanel.transform.localPosition.y < 0)
				sb.AppendLine("  description: " + card.descriptionText.shownText);
		}

		foreach (PopUp popUp in Engine.SceneObjects.Select(go => go.GetComponent<PopUp>()).Where(p => p != null && Visible(p.gameObject)))
		{
			sb.AppendLine("pop-up: " + popUp.titleText.shownText + " | " + popUp.messageText.shownText);
			// Only active buttons are listed, and a button's label is added only when it has a
			// child text mesh.
			foreach (tk2dButton button in new[] { popUp.greenButton, popUp.redButton, popUp.closeButton })
				if (button.gameObject.activeInHierarchy)
					sb.AppendLine("  button " + button.name + (button.GetComponentInChildren<tk2dTextMesh>() != null ? ": " + button.GetComponentInChildren<tk2dTextMesh>().shownText : ""));
		}
		foreach (AndroidDialog dialog in AndroidDialog.open)
			sb.AppendLine("dialog: " + dialog.title + " | " + dialog.message + "   buttons: " + string.Join(", ", dialog.buttons.Select(b => "[" + b + "]")));

		StoreMenu store = gm.storeMenu;
		if (Visible(store.gameObject))
		{
			sb.AppendLine("store: " + store.pageTitleText.shownText + " " + store.connectingText.shownText);
			foreach (GameObject go in shown)
			{
				StoreItem item = go.GetComponent<StoreItem>();
				if (item != null)
					sb.AppendLine("  " + go.name + ": " + item.nameText.shownText + " " + item.costText.shownText + (item.isPurchased ? " (purchased)" : ""));
			}
		}

		// The game is read here whatever the state, so Look needs Scene.catGame set even outside a
		// game.
		sb.AppendLine("food: basic " + game.petFoodScript.stock + ", energy " + game.petFoodEnergyScript.stock + ", love " + game.petFoodAffectionScript.stock
			+ ", mood " + game.petFoodMoodScript.stock + ", diet " + game.petFoodDietScript.stock);
		// Sound ids are listed once each, even when the same sound plays several times. Reading a
		// volume creates that category, at volume 1, if it does not exist yet.
		sb.AppendLine("sounds: " + string.Join(", ", AudioController.playing.Select(s => s.id).Distinct())
			+ "   (SFX volume " + AudioController.GetCategory("SFX").Volume + ", Music volume " + AudioController.GetCategory("Music").Volume + ")");
		if (GUI.shown.Count > 0)
			sb.AppendLine("gui: " + string.Join(" ", GUI.shown));
		if (Handheld.indicatorShown)
			sb.AppendLine("activity indicator shown");
		// What the game asked of the services, as their stand-ins keep it.
		foreach (string score in GooglePlayManager.instance.submitted)
			sb.AppendLine("asked: leaderboard score " + score);
		foreach (string board in GooglePlayManager.instance.boardsShown)
			sb.AppendLine("asked: leaderboard shown " + board);
		if (GoogleMobileAd.interstitialRequests > 0)
			sb.AppendLine("asked: interstitial ad x" + GoogleMobileAd.interstitialRequests);
		foreach (FB.IOSFacebook facebook in Engine.SceneObjects.Select(go => go.GetComponent<FB.IOSFacebook>()).Where(f => f != null))
			foreach (string request in facebook.requests)
				sb.AppendLine("asked: Facebook " + request);
		foreach (string post in AndroidTwitterManager.instance.posts)
			sb.AppendLine("asked: Twitter post " + post);
		// Drops the newline left by the last AppendLine.
		return sb.ToString().TrimEnd();
	}

	/// <summary>Whether the object or one of its parents holds a T.</summary>
	static bool Under<T>(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
			if (t.gameObject.GetComponent<T>() != null)
				return true;
		return false;
	}

	/// <summary>
	/// The button must have a tk2dTextMesh child; its shown text is the stat value.
	/// </summary>
	static string Value(tk2dButton button)
	{
		return button.GetComponentInChildren<tk2dTextMesh>().shownText;
	}

	/// <summary>
	/// Requires a SkeletonAnimation on the object, and any GridObject that is not a CatManager must
	/// be a NestManager, or the cast throws. A nest with an active countdown is reported as a bomb.
	/// A cat line reads as its object name, its quoted catName, then rank "of" suit, its state, its
	/// traits and its attachments in braces.
	/// </summary>
	public static string Describe(GridObject obj)
	{
		Spine.Skeleton skeleton = obj.GetComponent<SkeletonAnimation>().skeleton;
		string attachments = string.Join(" ", skeleton.attachments.Select(a => a.Key + "=" + a.Value));
		CatManager cat = obj as CatManager;
		if (cat == null)
		{
			NestManager nest = (NestManager)obj;
			string count = nest.countdown.gameObject.activeSelf ? " bomb, countdown " + nest.countdown.shownText : " nest";
			return obj.name + count + ", " + nest.currentState + " {" + attachments + "}";
		}
		string traits = (cat.isDog ? " dog" : "") + (cat.isLover ? " lover" : "") + (cat.lover != null ? " in love with " + cat.lover.name : "")
			+ (cat.isStartingCat ? " starting" : "") + (cat.bonusActive ? " food bonus" : "");
		return cat.name + " \"" + cat.catName + "\" " + cat.rank + " of " + cat.suit + ", " + cat.currentState + traits + " {" + attachments + "}";
	}
}
