/*
 * Runs an Android in-app store menu. Start registers listeners on the billing singleton and loads
 * the store. When billing setup succeeds, OnInit requests product details, and
 * OnRetrieveProductsFinished then instantiates store items from the configured categories, splits
 * them into pages of nine and keys them by product ID. ShowStore slides the menu in and out; when
 * the slide-in ends, InitStore resumes whichever connection step is still missing. A tap on an
 * item goes through OnFingerUp to a description message, then BuyItem, and the purchase callback
 * grants the product through ActivateProduct. The shared connecting flag blocks closing the menu
 * and rebuilding pages while a billing request is pending.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnionAssets.FLE;

public class StoreMenu : MonoBehaviour {

	//Declaration
	public GameManager gameManager;

    public string appleStoreSharedSecretKey;
    public string googlePlayBase64Key;
	/// <summary>
	/// Holds local positions keyed by slot strings "1" to "9"; BuildPage places a page's items with
	/// them.
	/// </summary>
	public InterfaceLocation storeItemsLocation;
	public GameObject nextButton;
	public GameObject previousButton;
	public GameObject restoreButton;
	public tk2dTextMesh pageTitleText;
	public tk2dTextMesh connectingText;
	public tk2dTextMesh restoreText;
	
	/// <summary>
	/// The easing type and duration pairs are read by ShowStore: the apparition pair for sliding
	/// in, the leave pair for sliding out.
	/// </summary>
	public LeanTweenType apparitionTween;
	[Range(0.1f, 1.0f)] public float apparitionDelay;
	public LeanTweenType leaveTween;
	[Range(0.1f, 1.0f)] public float leaveDelay;

	/// <summary>
	/// Set in the inspector; each category's items are prefabs whose productID is matched against
	/// SKUs in the billing inventory.
	/// </summary>
	public List<Category> categories;
	/// <summary>
	/// Stays null until product details arrive and InstantiateItems fills it, which is why
	/// ShowStore and ClosePage check for null.
	/// </summary>
	List<Page> pages;
	/// <summary>
	/// Maps productID to the instantiated item; purchase callbacks, restore and touch handling look
	/// items up or scan through it.
	/// </summary>
	Dictionary<string, StoreItem> items;

	/// <summary>
	/// Index into pages of the page on screen; ShowStore passes it to ClosePage when the menu
	/// slides out.
	/// </summary>
	int currentPageIndex;
    Vector3 startPos;
	/// <summary>
	/// itemToBuy is set by OnPressProduct and read later by BuyItem, once the description message
	/// is closed.
	/// </summary>
	PopUp buyPopUp;
    StoreItem itemToBuy;

	float connectionDelayMax = 20;
	float connectionDelayEnd;
	/// <summary>
	/// True while a billing request (setup, product details, purchase) is in flight; it stops
	/// InitStore from starting a second request and stops ShowStore from closing or rebuilding
	/// pages.
	/// </summary>
	bool connecting = false;
	/// <summary>
	/// Once true, InitStore has nothing left to request and only stops the activity indicator.
	/// </summary>
	bool productsInfosReceived;
	/// <summary>
	/// Loaded from save in Start; while false, BuildPage shows the restore button.
	/// </summary>
	bool restored;

	string[] restoreInAppStatusText;
	string formatedPriceText;

	/// <summary>
	/// Set when billing setup succeeds; InitStore uses it to choose between retrying setup and
	/// fetching product details.
	/// </summary>
	[HideInInspector] public bool storeIsLoaded;
	[HideInInspector] public bool isOpen;
	/// <summary>
	/// BuildPageOnLoad compares it with items.Count to decide when the first page can be built.
	/// </summary>
	[HideInInspector] public int createdItems;

	//----------------------------------------------------------------------------------------
	void Awake () {
	
		// Captured before any tween moves the menu; its y is the local y the menu slides back to
		// when closing.
		startPos = transform.position;
		
	}
	
	//----------------------------------------------------------------------------------------
	void Start () {

		// Defaults to false, so on a first run the restore button is offered.
		restored = (bool)SaveManagerScript.SaveManager.GetData("Restored", false);
        GameManager.PrintData(restoreText, gameManager.GetText("RestoreBtn"));

		// Set before loadStore so that InitStore, which runs when the opening tween ends, does not
		// start a second load while this one is pending.
		connecting = true;
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_billing_setup_finished", OnInit);
		// Consume and purchase events both go to the same handler, which grants the product when
		// the result succeeds.
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_product_consumed", OnTransactionResult_Android);
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_product_purchased", OnTransactionResult_Android);
		SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
	}
	
	//----------------------------------------------------------------------------------------
	public void InitStore () { // initialize le store Google
		
		// Does nothing while a request is pending, so opening the menu repeatedly does not stack
		// listeners or requests.
		if (!connecting)
		{

			Handheld.StartActivityIndicator();
			connecting = true;
			
			// Retry after a failed setup; OnInitFailed removed the OnInit listener, so adding it
			// again here does not duplicate it.
			if (!storeIsLoaded) { // le store n'a pas été chargé, il faut initialiser le store
				GameManager.PrintData(connectingText, gameManager.GetText("Connecting"));
				SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_billing_setup_finished", OnInit);
				SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
			}
			else if (!productsInfosReceived) { // si le store a bien été chargé, il faut récupérer les infos produits et sauvegarder les infos achat du joueur
				GameManager.PrintData(connectingText, gameManager.GetText("GettingInfos"));
				SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_retrieve_produc_finished", OnRetrieveProductsFinished);
				SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();
			}
			else { // si toutes ces infos ont été récupérées, il faut stopper l'indicateur d'activité et mettre connecting à false
				Handheld.StopActivityIndicator();
				connecting = false;
			}
		}
		
	}
	
	//----------------------------------------------------------------------------------------
	void OnInit(CEvent e) {
	
		// Cleared first so that the failure branch leaves it false; the success branch sets it
		// back at once because a product request follows.
		connecting = false;
		BillingResult result = e.data as BillingResult;
		if(result.isSuccess) {
		
			connecting = true;
			Console.WriteLine("InAppPurchaseManager Initialization succeeded"); 
			storeIsLoaded = true;
			GameManager.PrintData(connectingText, gameManager.GetText("GettingInfos"));
			
			
			// OnInit unsubscribes itself before the product request, so it does not run again for
			// this setup.
			SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_billing_setup_finished", OnInit);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_retrieve_produc_finished", OnRetrieveProductsFinished);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();
			
		} else {
			OnInitFailed(e);
		}
		
	}
	
	//----------------------------------------------------------------------------------------
	void OnInitFailed(CEvent e) {
		
		// Undoes the busy state so that the user can close the menu and retry later by reopening
		// it, which calls InitStore.
		Handheld.StopActivityIndicator();
		connecting = false;
		GameManager.PrintData(connectingText, gameManager.GetText("ConnectFail"));
		
		BillingResult result = e.data as BillingResult;
		SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_billing_setup_finished", OnInit);
		Console.WriteLine("InAppPurchaseManager Initialization failed : " + result.message);
	}
	
	//----------------------------------------------------------------------------------------
	void OnRetrieveProductsFinished(CEvent e) {

		connecting = false;
		Handheld.StopActivityIndicator();
		BillingResult result = e.data as BillingResult;

		// Removed on both success and failure, so a retry from InitStore registers exactly one
		// listener.
		SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_retrieve_produc_finished", OnRetrieveProductsFinished);
		if(result.isSuccess) {

			productsInfosReceived = true;
			GameManager.PrintData(connectingText, string.Empty);

			// The product list is filled by the successful retrieve, so item prices and titles can
			// be read from the inventory now.
			InstantiateItems();

		} else {
			GameManager.PrintData(connectingText, gameManager.GetText("ConnectFail"));
		}
		
	}
	
	//----------------------------------------------------------------------------------------
	void InstantiateItems () { // Instantiation des items
	
		Console.WriteLine("Instantiating items");
		int catIndex = 0;
		// Both collections are replaced on each call, not added to.
		pages = new List<Page>();
		items = new Dictionary<string, StoreItem>();
		foreach (Category category in categories) { // instantiation des items dans chaque catégories
			
			int i = 0;
			// The do-while creates at least one page per category even when the category has no
			// items; BuildPage steps back from such an empty page. Example: 20 items give pages of
			// 9, 9 and 2.
			do { // max 9 items par pages
				
				Page page = new Page();
				pages.Add(page);
                page.title = category.title;
				for (int j = 0 ; j < 9 ; j ++) {
					
					if (i < category.items.Count) {

                        // Looks up the billing product whose SKU matches; an item with no match is
                        // skipped but still uses one of the nine slots, so a page can hold fewer
                        // than nine items.
                        GoogleProductTemplate product = SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.products.Find(x => x.SKU == category.items[i].productID);
                        string price = product != null ? product.price : null;

                        if (product != null) {
                            // Parented to the menu so the cloned item moves with the open and
                            // close tweens.
                            GameObject itemClone = (GameObject) Instantiate(category.items[i].gameObject, transform.position, Quaternion.identity); // on instancie les items des catégories
                            itemClone.transform.parent = transform;
                            StoreItem storeItem = itemClone.GetComponent<StoreItem>();
                            storeItem.storeMenu = this;
                            storeItem.Desc = product.description;
							storeItem.ItemName = product.title;
							storeItem.Cost = price;
							storeItem.Category = category;
							storeItem.Page = page;
							page.items.Add(storeItem);
							// Dictionary.Add throws if two configured items share a productID.
							items.Add(storeItem.productID, storeItem);
							// Hidden until BuildPage shows its page.
							storeItem.Active(false);
						}
						i ++;

					}
				}
				
				catIndex ++;
			} while (i < category.items.Count);
		}
		connecting = false;
		// The first page is shown as soon as items exist.
		BuildPage(0);
	}
	
	//----------------------------------------------------------------------------------------
	public void ShowStore () {
		
		// Closing needs the menu to be open, no tween running and no request pending; ClosePage
		// runs after the slide-out with the current index and hides that page's items.
		if(isOpen && !LeanTween.isTweening(gameObject) && !connecting) {
			isOpen = false;
			LeanTween.moveLocalY(gameObject, startPos.y, leaveDelay, new object[] {"ease", leaveTween, "onComplete", "ClosePage", "onCompleteParam", currentPageIndex, "onCompleteTarget", gameObject});// animation de fermeture du menu
		} else if (!isOpen && !LeanTween.isTweening(gameObject)) {
			isOpen = true;
			GameManager.PrintData(connectingText, string.Empty);
			// Pages are rebuilt only once items exist and no request is pending; otherwise the
			// item list arrives through OnRetrieveProductsFinished.
			if(pages != null && !connecting) {
				BuildPage(0);
			}
			LeanTween.moveLocalY(gameObject, 0, apparitionDelay, new object[] {"ease", apparitionTween, "onComplete", "InitStore", "onCompleteTarget", gameObject});// animation d'apparition du menu
		}
		
	}
	
	//----------------------------------------------------------------------------------------
	public void BuildPage (int pageIndex) {
		
		// No categories were configured, so there is nothing to show.
		if(pages.Count == 0) {
			return;
		}
		
		// An empty page falls back to the previous one. Example: an empty page 2 shows page 1, and
		// an empty page 0 gives -1 and returns below.
		if(pages[pageIndex].items.Count == 0) {
			pageIndex --;
		}
		
		if(pageIndex < 0) {
			return;
		}
		
		if(!restored) {
			restoreButton.SetActive(true);
		}
		
        

		currentPageIndex = pageIndex;
		
		

		for (int i = 0 ; i < (pages[pageIndex].items.Count) ; i ++) { // modification de la page en fonction de l'index
			StoreItem currentItem = pages[pageIndex].items[i];
			currentItem.Active(true);
			// Item index i goes to slot key i+1, so the fifth item (i = 4) takes the position
			// stored under "5".
			currentItem.transform.localPosition = storeItemsLocation.LocalLocations[(i+1).ToString()]; // position les items par rapport à la page actuelle
			// Purchase state is recomputed from gameManager on every build. Products not listed
			// here, such as food, always show as not purchased, so they can be bought again;
			// OnFingerUp ignores taps on items shown as purchased.
			switch (currentItem.productID) {
                case "pokercats.vip_pack":
                    if (gameManager.isVIP) {
                        currentItem.Purchased(true);
                    }
                    else {
                        currentItem.Purchased(false);
                    }
                    break;

                case "pokercats.suit_billy_the_cat":
                    if (gameManager.availableCostumes.Contains(Costume.BILLYTHECAT)) {
                        currentItem.Purchased(true);
                    }
                    else {
                        currentItem.Purchased(false);
                    }
                    break;

                case "pokercats.suit_super_cat":
                    if (gameManager.availableCostumes.Contains(Costume.SUPERCAT)) {
                        currentItem.Purchased(true);
                    }
                    else {
                        currentItem.Purchased(false);
                    }
                    break;

                case "pokercats.suit_cat_sparrow":
                    if (gameManager.availableCostumes.Contains(Costume.CATSPARROW)) {
                        currentItem.Purchased(true);
                    }
                    else {
                        currentItem.Purchased(false);
                    }
                    break;

                case "pokercats.suit_santa_cat":
                    if (gameManager.availableCostumes.Contains(Costume.SANTACAT)) {
                        currentItem.Purchased(true);
                    }
                    else {
                        currentItem.Purchased(false);
                    }
                    break;

                case "pokercats.suit_gengis_cat":
                    if (gameManager.availableCostumes.Contains(Costume.GENGISCAT)) {
                        currentItem.Purchased(true);
                    }
                    else {
                        currentItem.Purchased(false);
                    }
                    break;

                default:
					currentItem.Purchased(false);
					break;
			}
		}

        String titleStr = String.Empty;
        // The category title must match "Divers" or "Costumes" exactly; any other title gets the
        // default localized text.
        switch (pages[pageIndex].title) {
            case "Divers":
                titleStr = gameManager.GetText("StoreCatDiv");
                break;
            case "Costumes":
                titleStr = gameManager.GetText("StoreCatSuit");
                break;
            default:
                titleStr = gameManager.GetText("StoreCatDflt");
                break;
        }
			
		GameManager.PrintData(pageTitleText, titleStr);
		// The first page hides and disables previous, the last page hides and disables next, and
		// any middle page enables both. Disabling the collider also stops taps.
		if(pageIndex == 0) {
			previousButton.renderer.enabled = false;
			previousButton.collider.enabled = false;
			
			nextButton.renderer.enabled = true;
			nextButton.collider.enabled = true;
		} else if (pageIndex == pages.Count-1) {
			nextButton.renderer.enabled = false;
			nextButton.collider.enabled = false;
			
			previousButton.renderer.enabled = true;
			previousButton.collider.enabled = true;
		} else {
			nextButton.renderer.enabled = true;
			nextButton.collider.enabled = true;
			
			previousButton.renderer.enabled = true;
			previousButton.collider.enabled = true;
		}
	}
	
	//----------------------------------------------------------------------------------------
	void ClosePage (int pageIndex) {
	
		// Guards against closing before items were created, for example a menu opened and closed
		// before product details arrived.
		if(pages != null) {
            for (int i = 0 ; i < pages[pageIndex].items.Count ; i ++) {
                pages[pageIndex].items[i].Active(false);
            }
        }
	}
	
	//----------------------------------------------------------------------------------------
	public void BuildPageOnLoad () {  // sert au build des infos à l'initlialisation
	
		// Builds the first page only when every item has reported in and the menu is open.
		if(createdItems == items.Count && isOpen) {
			BuildPage(0);
		}
	}
	
	//----------------------------------------------------------------------------------------
	public void NextPage () {
	
		// No bounds check: it relies on BuildPage hiding and disabling the next button on the last
		// page.
		ClosePage(currentPageIndex);
		currentPageIndex ++;
		
		BuildPage(currentPageIndex);
		
	}
	
	//----------------------------------------------------------------------------------------
	public void PreviousPage () {
	
		// Likewise relies on the previous button being hidden and disabled on page 0.
		ClosePage(currentPageIndex);
		currentPageIndex --;
		
		BuildPage(currentPageIndex);
		
	}
	//CALLBACKS
	//----------------------------------------------------------------------------------------
	void OnPressProduct (StoreItem item) { // clic sur un produit

		// The background stays shown through the message and the purchase; the transaction
		// callbacks hide it again.
		gameManager.ShowBackground(true);
        itemToBuy = item;
        // When the message raises "complete", OnDescReadCallback unsubscribes and calls BuyItem
        // with itemToBuy.
        AndroidMessage msg = AndroidMessage.Create(item.ItemName, item.Desc, gameManager.GetText("PopUpOK"));
		msg.addEventListener("complete", OnDescReadCallback);

        

	}

	//----------------------------------------------------------------------------------------

    void OnDescReadCallback (CEvent e) {

        (e.dispatcher as AndroidMessage).removeEventListener("complete", OnDescReadCallback);

        // The listener was removed first so that this message cannot trigger a second purchase.
        BuyItem();

    }

	//----------------------------------------------------------------------------------------

	void ActivateProduct (StoreItem item) {

		// Product IDs not listed here grant nothing, but the save below still runs.
		switch (item.productID) {
			
			case "pokercats.vip_pack":
				
				// The VIP pack sets persistent flags for VIP, color mode, free games and no ads,
				// updates the live gameManager state to match, adds five of each special food and
				// hides the token display.
				SaveManagerScript.SaveManager.SetData("VIP", true);
				gameManager.titleSprite.SetSprite("Title_Gold");
				gameManager.isVIP = true;
				
				SaveManagerScript.SaveManager.SetData ("ColorActive", true);
				SaveManagerScript.SaveManager.SetData ("ColorMode", 0);
                gameManager.colorButton.gameObject.SetActive(true);
				gameManager.colorIsActive = true;
				gameManager.cMode = ColorMod.Normal;
				gameManager.SetColorMode();

				SaveManagerScript.SaveManager.SetData ("FreeGame", true);
				gameManager.gameIsFree = true;

				SaveManagerScript.SaveManager.SetData ("AdvertInactive", true);
				gameManager.advertIsInactive = true;

                gameManager.catGame.petFoodEnergyScript.Add(5);
                gameManager.catGame.petFoodEnergyScript.SaveFood();

                gameManager.catGame.petFoodAffectionScript.Add(5);
                gameManager.catGame.petFoodAffectionScript.SaveFood();

                gameManager.catGame.petFoodMoodScript.Add(5);
                gameManager.catGame.petFoodMoodScript.SaveFood();

                gameManager.catGame.petFoodDietScript.Add(5);
                gameManager.catGame.petFoodDietScript.SaveFood();

				gameManager.tokenIcone.transform.parent.gameObject.SetActive(false);
				item.Purchased(true);
				break;
				
			// A single item adds 1 of its food; a pack adds 10 basic food, or 5 of a special food.
			case "pokercats.food_solo_basic":
				
				gameManager.catGame.petFoodScript.Add(1);
				gameManager.catGame.petFoodScript.SaveFood();
				
				break;
				
			case "pokercats.food_pack_basic":
				
				gameManager.catGame.petFoodScript.Add(10);
                gameManager.catGame.petFoodScript.SaveFood();
				
				break;
				
			case "pokercats.food_solo_energy":
				
			    gameManager.catGame.petFoodEnergyScript.Add(1);
			    gameManager.catGame.petFoodEnergyScript.SaveFood();
				
				break;
				
			case "pokercats.food_pack_energy":
				
				gameManager.catGame.petFoodEnergyScript.Add(5);
                gameManager.catGame.petFoodEnergyScript.SaveFood();
				
				break;
				
			case "pokercats.food_solo_love":
				
				gameManager.catGame.petFoodAffectionScript.Add(1);
                gameManager.catGame.petFoodAffectionScript.SaveFood();	
				
				break;
				
			case "pokercats.food_pack_love":
				
				gameManager.catGame.petFoodAffectionScript.Add(5);
                gameManager.catGame.petFoodAffectionScript.SaveFood();
				
				break;
				
			case "pokercats.food_solo_mood":
				
				gameManager.catGame.petFoodMoodScript.Add(1);
				gameManager.catGame.petFoodMoodScript.SaveFood();
				
				break;
				
			case "pokercats.food_pack_mood":
				
				gameManager.catGame.petFoodMoodScript.Add(5);
				gameManager.catGame.petFoodMoodScript.SaveFood();
				
				break;
				
			case "pokercats.food_solo_diet":
				
				gameManager.catGame.petFoodDietScript.Add(1);
				gameManager.catGame.petFoodDietScript.SaveFood();
				
				break;
				
			case "pokercats.food_pack_diet":
				
				gameManager.catGame.petFoodDietScript.Add(5);
				gameManager.catGame.petFoodDietScript.SaveFood();
				
				break;
				
			// The mixed pack adds one of each of the five food types, saving each counter.
			case "pokercats.food_pack_mixed":
				
				gameManager.catGame.petFoodEnergyScript.Add(1);
				gameManager.catGame.petFoodEnergyScript.SaveFood();
				
				gameManager.catGame.petFoodAffectionScript.Add(1);
				gameManager.catGame.petFoodAffectionScript.SaveFood();
				
				gameManager.catGame.petFoodMoodScript.Add(1);
				gameManager.catGame.petFoodMoodScript.SaveFood();
				
				gameManager.catGame.petFoodDietScript.Add(1);
				gameManager.catGame.petFoodDietScript.SaveFood();
				
				gameManager.catGame.petFoodScript.Add(1);
				gameManager.catGame.petFoodScript.SaveFood();
				
				break;
            // Each costume is added to the available list and saved under "Suit" plus the
            // costume's name, which is what BuildPage checks to mark the item as bought.
            case "pokercats.suit_billy_the_cat":
                gameManager.availableCostumes.Add(Costume.BILLYTHECAT);
                SaveManagerScript.SaveManager.SetData("SuitBILLYTHECAT", true);
                item.Purchased(true);
                break;
            case "pokercats.suit_super_cat":
                gameManager.availableCostumes.Add(Costume.SUPERCAT);
                SaveManagerScript.SaveManager.SetData("SuitSUPERCAT", true);
                item.Purchased(true);
                break;
            case "pokercats.suit_cat_sparrow":
                gameManager.availableCostumes.Add(Costume.CATSPARROW);
                SaveManagerScript.SaveManager.SetData("SuitCATSPARROW", true);
                item.Purchased(true);
                break;
            case "pokercats.suit_santa_cat":
                gameManager.availableCostumes.Add(Costume.SANTACAT);
                SaveManagerScript.SaveManager.SetData("SuitSANTACAT", true);
                item.Purchased(true);
                break;
            case "pokercats.suit_gengis_cat":
                gameManager.availableCostumes.Add(Costume.GENGISCAT);
                SaveManagerScript.SaveManager.SetData("SuitGENGISCAT", true);
                item.Purchased(true);
                break;
			}

        // One save after the switch writes all the SetData calls above together.
        SaveManagerScript.SaveManager.Save();
		
	}
	
	//----------------------------------------------------------------------------------------
	public void BuyItem () { // achat d'un item
		
        // Touch stays disabled and the menu cannot close until a transaction callback clears
        // these.
        connecting = true;
        gameManager.touchEnabled = false;
        gameManager.ShowBackground(true);

        Handheld.StartActivityIndicator();
        // The result arrives on the purchase or consume listener registered in Start.
        SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase(itemToBuy.productID);


	}
	
	//----------------------------------------------------------------------------------------

	void OnTransactionResult_IOS (IOSStoreKitResponse responce) {
		
		Console.WriteLine("OnTransactionResult: " + responce.productIdentifier);
		Console.WriteLine("OnTransactionResult: state: " + responce.state);
		// The UI is unlocked and busy state cleared before the state is inspected, so every
		// outcome leaves the menu usable.
		Handheld.StopActivityIndicator();
		gameManager.ShowBackground(false);
		gameManager.touchEnabled= true;
			
		connecting = false;
		StoreItem item = null;
		// A linear scan by key; item stays null if no entry has the returned identifier.
		foreach (KeyValuePair<string, StoreItem> entry in items) {
			if(responce.productIdentifier == entry.Key) {
				item = entry.Value;
			}
		}
	
		switch (responce.state) {
			// Purchased and Restored both grant the product; Deferred and Failed only show a
			// message.
			case InAppPurchaseState.Purchased: 
				ActivateProduct(item);
				break; 
				
			case InAppPurchaseState.Restored: 
				ActivateProduct(item);
				break; 
				
			case InAppPurchaseState.Deferred:
				IOSMessage.Create(gameManager.GetText("TrsDefTitle"), gameManager.GetText("TrsDefErr"));
				break; 
				
			case InAppPurchaseState.Failed: 

			IOSMessage.Create(gameManager.GetText("TrsFldErr"), responce.error, gameManager.GetText("PopUpOK"));
			break;
		}
	}
	
	//----------------------------------------------------------------------------------------
	void OnTransactionResult_Android (CEvent e) {
		
		// The SKU is read only on success, because the purchase data is used only then.
		string prodID = null;
		BillingResult result = e.data as BillingResult;
		if (result.isSuccess) {
			prodID = result.purchase.SKU;
		}

		// Runs whether or not the purchase succeeded, so failed or cancelled purchases also
		// restore touch and hide the background.
		Handheld.StopActivityIndicator();
		gameManager.ShowBackground(false);
		gameManager.touchEnabled= true;
		
		connecting = false;

		if ( result.isSuccess ) {
			// Grants the product whose key equals the purchased SKU.
			foreach (KeyValuePair<string, StoreItem> entry in items) {
				if (prodID == entry.Key) {
					ActivateProduct(entry.Value);
				}
			}
		}
		
	}

	//----------------------------------------------------------------------------------------
	void RestoreStoreData () {
		
		// Restore needs no network call here: it reads the inventory already loaded with the
		// product details.
		Handheld.StartActivityIndicator();
		gameManager.ShowBackground(true);
		gameManager.touchEnabled = false;
		
		connecting = true;
	
		foreach(KeyValuePair<string, StoreItem> entry in items) {
			// Only non-consumables that the inventory reports as purchased are restored.
			if(entry.Value.purchaseType == InAppPurchaseType.NonConsumable && SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(entry.Value.productID)) { 
				// Skips items already shown as purchased, so restore does not grant VIP or costume
				// rewards a second time.
				if(!entry.Value.isPurchased) {
					ActivateProduct(entry.Value);
				}
			}

		}

        // Called directly with null, so the success message and the restored flag follow every
        // restore pass, even one that activated nothing.
        OnRestoreSucceeded(null);

        Handheld.StopActivityIndicator();
        gameManager.ShowBackground(false);
        gameManager.touchEnabled = true;

        connecting = false;
	}

    //----------------------------------------------------------------------------------------
    void OnRestoreSucceeded (CEvent e) {

        // Once true, the next BuildPage no longer re-shows the restore button.
        restored = true;

        Handheld.StopActivityIndicator();
        gameManager.ShowBackground(false);
        gameManager.touchEnabled = true;

        connecting = false;
        // Persisted so that Start reads it back on later runs and the button stays hidden.
        SaveManagerScript.SaveManager.SetData("Restored", true);
        restoreButton.SetActive(false);
        AndroidMessage.Create(gameManager.GetText("RstTitle"), gameManager.GetText("RestSuccess"));
    }

	//----------------------------------------------------------------------------------------
	void OnRestoreFailed (CEvent e) {
        // Undoes the same busy state as the success path but leaves restored false, so the button
        // stays offered.
        Handheld.StopActivityIndicator();
        gameManager.ShowBackground(false);
        gameManager.touchEnabled = true;

        connecting = false;

        AndroidMessage.Create(gameManager.GetText("TrsFldErr"), gameManager.GetText("RestFldErr"));
	}

	//----------------------------------------------------------------------------------------
	void OnFingerUp (FingerUpEvent evt) {
		
		// Touch is disabled during purchases and restores, so taps then are ignored.
		if(!gameManager.touchEnabled) {
			return;
		}

		//Check for touch press
		if(evt.Selection == restoreButton) {

			// The restore button is hidden once restore succeeds, so it can be tapped only while
			// restored is false.
			RestoreStoreData();
		}
		
		// items is null until product details have been received, so taps before then do nothing.
		if(items != null) {
			foreach (KeyValuePair<string, StoreItem> entry in items) {
                // Items already purchased ignore taps, which keeps bought VIP and costume items
                // from being bought again.
                if (evt.Selection == entry.Value.gameObject && !entry.Value.isPurchased) {
                    OnPressProduct(entry.Value);
                }
			}
		}

	}
	
}
