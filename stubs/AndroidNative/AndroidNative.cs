// Stand-in for the Android native plug-in (singletons, Twitter, native dialogs, billing): no service is reached; sign-in and payment fail unless a test sets them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnionAssets.FLE;
using UnityEngine;

public class SA_Singleton<T> : EventDispatcher where T : new()
{
	static T current;

	static SA_Singleton()
	{
		Engine.OnReset += () => current = default(T);
	}

	public static T instance
	{
		get
		{
			if (current == null)
				current = new T();
			return current;
		}
	}
}

/// <summary>Answers of the native side arrive a little later, as from a device.</summary>
internal class NativeCallbacks : MonoBehaviour
{
	static NativeCallbacks runner;

	static NativeCallbacks()
	{
		Engine.OnReset += () => runner = null;
	}

	public static void Later(float seconds, Action action)
	{
		if (runner == null)
			runner = new GameObject("NativeCallbacks").AddComponent<NativeCallbacks>();
		runner.StartCoroutine(Wait(seconds, action));
	}

	static IEnumerator Wait(float seconds, Action action)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}
}

public class AndroidTwitterManager : SA_Singleton<AndroidTwitterManager>
{
	/// <summary>Only a test may authenticate.</summary>
	internal bool authed;
	/// <summary>What the game posted, for the host's view.</summary>
	public List<string> posts = new List<string>();

	public bool IsAuthed { get { return authed; } }

	public void Init()
	{
		NativeCallbacks.Later(0.1f, () => dispatch("twitter_inited"));
	}

	public void AuthenticateUser()
	{
		NativeCallbacks.Later(0.1f, () => dispatch(authed ? "authentication_succeeded" : "authentication_failed"));
	}

	/// <summary>
	/// Here the post result is dispatched within the call, whereas the real plug-in answers later
	/// through a native callback.
	/// </summary>
	public void PostWithAuthCheck(string status)
	{
		if (authed)
			posts.Add(status);
		dispatch(authed ? "post_succeeded" : "post_failed");
	}
}

public enum AndroidDialogResult
{
	RATED,
	REMIND,
	DECLINED
}

/// <summary>A native dialog stays open until the host answers one of its buttons; the answer dispatches "complete" with the button's index.</summary>
public class AndroidDialog : EventDispatcher
{
	public static List<AndroidDialog> open = new List<AndroidDialog>();

	static AndroidDialog()
	{
		Engine.OnReset += () => open.Clear();
	}

	public string title;
	public string message;
	public string[] buttons;

	protected void Open(string title, string message, params string[] buttons)
	{
		this.title = title;
		this.message = message;
		this.buttons = buttons;
		open.Add(this);
	}

	public bool Answer(string button)
	{
		int index = Array.IndexOf(buttons, button);
		if (index < 0)
			return false;
		open.Remove(this);
		dispatch("complete", index);
		return true;
	}
}

public class AndroidRateUsPopUp : AndroidDialog
{
	/// <summary>The buttons answer RATED, REMIND and DECLINED, in that order.</summary>
	public static AndroidRateUsPopUp Create(string title, string message, string url, string rate, string remind, string decline)
	{
		AndroidRateUsPopUp popUp = new AndroidRateUsPopUp();
		popUp.Open(title, message, rate, remind, decline);
		return popUp;
	}
}

public class AndroidMessage : AndroidDialog
{
	public static AndroidMessage Create(string title, string message, string ok)
	{
		AndroidMessage msg = new AndroidMessage();
		msg.Open(title, message, ok);
		return msg;
	}

	public static AndroidMessage Create(string title, string message)
	{
		return Create(title, message, "Ok");
	}
}

public class GoogleProductTemplate
{
	public string SKU;
	public string title;
	public string description;
	public string price;
}

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class BillingResult
{
	public bool isSuccess;
	public string message;
	public GooglePurchaseTemplate purchase;
}

public class AndroidInventory
{
	public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
	internal HashSet<string> owned = new HashSet<string>();

	public bool IsProductPurchased(string SKU)
	{
		return owned.Contains(SKU);
	}
}

/// <summary>Billing: setup succeeds, details come from this stand-in's own catalogue, a purchase answers unpaid and nothing is owned, unless a test says otherwise.</summary>
public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	static readonly string[][] catalogue = {
		new[] { "pokercats.vip_pack", "VIP pack", "Gold title, colours, free games, no ads and food", "4.99" },
		new[] { "pokercats.food_solo_basic", "Basic food", "One basic food", "0.49" },
		new[] { "pokercats.food_pack_basic", "Basic food pack", "Ten basic foods", "2.99" },
		new[] { "pokercats.food_solo_energy", "Energy food", "One energy food", "0.49" },
		new[] { "pokercats.food_pack_energy", "Energy food pack", "Five energy foods", "1.99" },
		new[] { "pokercats.food_solo_love", "Love food", "One love food", "0.49" },
		new[] { "pokercats.food_pack_love", "Love food pack", "Five love foods", "1.99" },
		new[] { "pokercats.food_solo_mood", "Mood food", "One mood food", "0.49" },
		new[] { "pokercats.food_pack_mood", "Mood food pack", "Five mood foods", "1.99" },
		new[] { "pokercats.food_solo_diet", "Diet food", "One diet food", "0.49" },
		new[] { "pokercats.food_pack_diet", "Diet food pack", "Five diet foods", "1.99" },
		new[] { "pokercats.food_pack_mixed", "Mixed food pack", "One food of each kind", "1.99" },
		new[] { "pokercats.suit_billy_the_cat", "Billy the Cat", "A cowboy costume", "0.99" },
		new[] { "pokercats.suit_super_cat", "Super Cat", "A hero costume", "0.99" },
		new[] { "pokercats.suit_cat_sparrow", "Cat Sparrow", "A pirate costume", "0.99" },
		new[] { "pokercats.suit_santa_cat", "Santa Cat", "A Christmas costume", "0.99" },
		new[] { "pokercats.suit_gengis_cat", "Gengis Cat", "A warrior costume", "0.99" }
	};

	public AndroidInventory inventory = new AndroidInventory();
	/// <summary>Only a test may make a product paid.</summary>
	internal HashSet<string> paid = new HashSet<string>();

	public void loadStore()
	{
		BillingResult result = new BillingResult();
		result.isSuccess = true;
		result.message = "Setup successful";
		NativeCallbacks.Later(0.5f, () => dispatch("on_billing_setup_finished", result));
	}

	public void retrieveProducDetails()
	{
		NativeCallbacks.Later(0.5f, () =>
		{
			inventory.products.Clear();
			foreach (string[] p in catalogue)
			{
				GoogleProductTemplate product = new GoogleProductTemplate();
				product.SKU = p[0];
				product.title = p[1];
				product.description = p[2];
				product.price = p[3];
				inventory.products.Add(product);
			}
			BillingResult result = new BillingResult();
			result.isSuccess = true;
			dispatch("on_retrieve_produc_finished", result);
		});
	}

	/// <summary>
	/// This stub answers at once, with no purchase screen; on a device, Google Play billing shows
	/// its purchase flow and the result arrives later from the native side.
	/// </summary>
	public void purchase(string SKU)
	{
		BillingResult result = new BillingResult();
		result.isSuccess = paid.Contains(SKU);
		result.message = result.isSuccess ? "Purchased" : "Unpaid";
		if (result.isSuccess)
		{
			result.purchase = new GooglePurchaseTemplate();
			result.purchase.SKU = SKU;
		}
		dispatch("on_product_purchased", result);
	}
}
