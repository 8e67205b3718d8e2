using UnityEngine;

/// <summary>
/// One product of the store; its clones are made by StoreMenu, which fills in its texts.
/// </summary>
public class StoreItem : MonoBehaviour {

	public string productID;
	public InAppPurchaseType purchaseType;
	public tk2dTextMesh nameText;
	public tk2dTextMesh costText;
	public GameObject purchasedMark;

	[HideInInspector]
	public StoreMenu storeMenu;
	[HideInInspector]
	public string ItemName;
	[HideInInspector]
	public string Desc;
	[HideInInspector]
	public string Cost;
	[HideInInspector]
	public Category Category;
	[HideInInspector]
	public Page Page;

	public bool isPurchased { get; private set; }
	private bool isActive;

	void Start () {
		storeMenu.createdItems++;
		storeMenu.BuildPageOnLoad();
	}

	/// <summary>
	/// Shows or hides the item with its name and price.
	/// </summary>
	public void Active (bool val) {
		isActive = val;
		renderer.enabled = val;
		collider.enabled = val;
		GameManager.PrintData(nameText, ItemName);
		GameManager.PrintData(costText, Cost);
		nameText.gameObject.SetActive(val);
		costText.gameObject.SetActive(val);
		purchasedMark.SetActive(val && isPurchased);
	}

	public void Purchased (bool val) {
		isPurchased = val;
		purchasedMark.SetActive(isActive && val);
	}
}
