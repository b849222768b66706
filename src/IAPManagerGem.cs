/*
 * Sells gem and pack products through Unity IAP and grants their rewards. Each enable clears the
 * shared store controller and registers the product catalog again. The store then calls back into
 * OnInitialized, which overwrites the currency and price labels that Start filled from
 * GameSetting's cached values. A button handler maps the selected button's name to a product ID
 * and starts a purchase. The store later confirms it through ProcessPurchase, which passes the ID
 * to addCoinGem to add gems, coins and PlayerPrefs flags. The controller fields are static, so
 * every instance of this class shares one store connection.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System;

public class IAPManagerGem : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Static, so it is shared by all instances. It is set in OnInitialized, cleared in OnEnable,
	/// and read by IsInitialized, BuyProductID and RestorePurchases.
	/// </summary>
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;

	public static string kProductIDConsumable = "consumable";
	public static string kProductIDNonConsumable = "nonconsumable";
	public static string kProductIDSubscription = "subscription";

	//Subscription product ids for the Apple App Store and Google Play.
	private static string kProductNameAppleSubscription = "com.cookingkitchen.cookinggames";
	private static string kProductNameGooglePlaySubscription = "com.cookingkitchen.cookinggames";
	/// <summary>
	/// Both label arrays need at least six entries, because Start and OnInitialized write indices 0
	/// to 5 without bounds checks.
	/// </summary>
	public Text[] arrayCurrencyText;
	public Text[] arrayPriceText;
	/// <summary>
	/// Each Awake overwrites this, so it points to the most recently awakened instance.
	/// </summary>
	public static IAPManagerGem instance { get; set; }

	void Awake()
	{
		instance = this;
	}
	string [] arrayCurrency;
	string _Currency;

	/// <summary>
	/// Start Price LocalisedPrice
	/// </summary>
	void Start ()
	{
		for(int i = 0 ; i < 6 ; i++)
		{
			// These are fallback labels from cached values. OnInitialized overwrites the same
			// labels with store metadata when it runs.
			arrayCurrencyText[i].text = GameSetting.IAP_Currency;
		}
		arrayPriceText [0].text = GameSetting.localPriceArray[0] ;
		arrayPriceText [1].text = GameSetting.localPriceArray[1] ;
		arrayPriceText [2].text = GameSetting.localPriceArray[2] ;
		// Price slots 3 to 5 read cached indices 6, 7 and 8, not 3 to 5. The slot order must match
		// the product order that OnInitialized writes into the same labels.
		arrayPriceText [3].text = GameSetting.localPriceArray[6] ;
		arrayPriceText [4].text = GameSetting.localPriceArray[7] ;
		arrayPriceText [5].text = GameSetting.localPriceArray[8] ;
	}
	
	/// <summary>
	/// Clearing the shared controller makes IsInitialized false. As a result, every enable rebuilds
	/// the catalog and calls UnityPurchasing.Initialize again instead of reusing an earlier
	/// connection.
	/// </summary>
	void OnEnable()
	{
		//Check Error Null on OnEnable
		m_StoreController = null;
		//Call Initialize IAP
		InitializePurchasing ();

	}

	public void InitializePurchasing()
	{
		// If we have already connected to Purchasing ...
		if (IsInitialized())
		{
			// ... we are done here.
			return;
		}

		//Add Product Consumable Purchase
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// These IDs must match the exact strings used in buyIAPs, addCoinGem, ProcessPurchase and
		// OnInitialized, since products are later looked up by ID.
		builder.AddProduct("com.cook.cookinggames.5gems", ProductType.Consumable);
		builder.AddProduct("com.cook.cookinggames.45gems", ProductType.Consumable);
		builder.AddProduct("com.cook.cookinggames.100gems", ProductType.Consumable);
		builder.AddProduct("com.cook.cookinggames.kitchenpack", ProductType.Consumable);
		builder.AddProduct("com.cook.cookinggames.restaurantpack", ProductType.Consumable);
		builder.AddProduct("com.cook.cookinggames.megachefpack", ProductType.Consumable);
		// This is the only NonConsumable in the catalog, so the store treats it as owned once
		// bought. Its reward in addCoinGem also sets the is_buy_starter_pack flag.
		builder.AddProduct("com.cook.cookinggames.beginnerpack", ProductType.NonConsumable);

		//Add Subscription Purchase
		builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs{
			{ kProductNameAppleSubscription, AppleAppStore.Name },
			{ kProductNameGooglePlaySubscription, GooglePlay.Name },
		});

		// Initialization is asynchronous: the store answers through OnInitialized or
		// OnInitializeFailed on this object. Until then, BuyProductID and RestorePurchases only
		// log and return.
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// OnInitialized sets both references together, and OnEnable clears only the controller, which
	/// is enough to make this return false.
	/// </summary>
	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	/// <summary>
	/// The name parameter is not read. The product comes from the name of the UI object the event
	/// system has selected at click time. Button names and product IDs differ: "30Gems" buys the
	/// 45gems product and "60Gems" the 100gems one. An unmatched name buys nothing, but the click
	/// sound still plays.
	/// </summary>
	public void buyIAPs(string name)
	{
		SoundManager.instance.SoundButtonClick ();
		string nameIAPBuy = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name;
		switch(nameIAPBuy)
		{
		case "5Gems":
			BuyProductID("com.cook.cookinggames.5gems");
			break;
		case "30Gems":
			BuyProductID("com.cook.cookinggames.45gems");
			break;
		case "60Gems":
			BuyProductID("com.cook.cookinggames.100gems");
			break;
		case "juniorpack":
			BuyProductID("com.cook.cookinggames.kitchenpack");
			break;
		case "masterpack":
			BuyProductID("com.cook.cookinggames.restaurantpack");
			break;
		case "sounspack":
			BuyProductID("com.cook.cookinggames.megachefpack");
			break;
		case "btnBuyStarterPack":
			BuyProductID("com.cook.cookinggames.beginnerpack");
			break;
		}
	}

	/// <summary>
	/// Grants the reward for a confirmed product ID. Gem products add gems only; packs add coins
	/// plus gems, for example kitchenpack adds 50000 coins and 500 gems. ProcessPurchase calls this
	/// after the store confirms payment.
	/// </summary>
	public void addCoinGem(string name)
	{
		switch (name) 
		{
		case "com.cook.cookinggames.5gems":
			GameConstan.AddGem (5);
			SoundManager.instance.Sound_BuyIAP ();
			break;
		case "com.cook.cookinggames.45gems":
			GameConstan.AddGem (45);
			SoundManager.instance.Sound_BuyIAP ();
			break;
		case "com.cook.cookinggames.100gems":
			GameConstan.AddGem (100);
			SoundManager.instance.Sound_BuyIAP ();
			break;
		case "com.cook.cookinggames.kitchenpack":
			GameConstan.AddCoin (50000);
			GameConstan.AddGem (500);
			SoundManager.instance.Sound_BuyIAP ();
			break;
		case "com.cook.cookinggames.restaurantpack":
			GameConstan.AddCoin (100000);
			GameConstan.AddGem (1000);
			SoundManager.instance.Sound_BuyIAP ();
			break;
		case "com.cook.cookinggames.megachefpack":
			GameConstan.AddCoin (200000);
			GameConstan.AddGem (1000);
			SoundManager.instance.Sound_BuyIAP ();
			break;
		case "com.cook.cookinggames.beginnerpack":
			GameConstan.AddCoin (4000);
			GameConstan.AddGem (25);
			// Stores a persistent record that the starter pack was bought.
			PlayerPrefs.SetInt ("is_buy_starter_pack", 1);
			SoundManager.instance.Sound_BuyIAP ();
			break;
		}
		// This runs after the switch for any name, matched or not, so buyAnyThing becomes 1 even
		// when no reward was given.
		PlayerPrefs.SetInt ("buyAnyThing",1);
	}

	//Buy Product Testing
	public void BuyProductWithID(string id)
	{
		// Forwards any ID unchanged, so it can request products that no button maps to, such as
		// the subscription.
		BuyProductID(id);
	}

	/// <summary>
	/// Only starts a purchase; the reward comes later through ProcessPurchase. An unknown ID makes
	/// WithID return null, and an unavailable product is refused; both cases only log "Product
	/// failed".
	/// </summary>
	private void BuyProductID(string productId)
	{
		// If Purchasing has been initialized ...
		if (IsInitialized ()) 
		{
			// ... look up the Product reference with the general product identifier and the Purchasing 
			// system's products collection.
			Product product = m_StoreController.products.WithID (productId);

			//if Buy Error
			if (product != null && product.availableToPurchase) 
			{
				//Success Buy API
				Debug.Log (string.Format ("Purchasing product id : '{0}'", product.definition.id));

				//Successful Purchase
				//Coin Add on ProcessPurchase() : 
				//Coin Add per send Product ID
				m_StoreController.InitiatePurchase (product);
			} 
			//Buy Fail
			else 
			{
				Debug.Log ("Product failed");
			}
		} 
		//Buy Initialized Fail
		else 
		{
			// Otherwise ...
			Debug.Log ("Product init failed.");
		}
	}

	//Restore Purchase
	public void RestorePurchases()
	{
		//Unity IAP is No initialized
		if (!IsInitialized ()) 
		{
			Debug.Log ("RestorePurchases failed.");
			return;
		}
		// Restoring is attempted only on iOS and macOS players, through the Apple extension; other
		// platforms just log the current platform.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) 
		{
			Debug.Log ("RestorePurchases starting");

			//Fetch the Apple store-specific extension
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();

			// Apple StoreKit Restore in-App Purchase
			apple.RestoreTransactions ((result) => 
				{
					// Restored transactions arrive through ProcessPurchase, which runs addCoinGem
					// for them. This callback only logs whether the restore request succeeded.
					Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				});
		}
		else
		{
			Debug.Log ("RestorePurchases failed. Not supported on this platform. Current = " + Application.platform);
		}
	}



	//  
	// --- IStoreListener
	//

	//Buy Initialized Success Call Back
	public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
		// Storing both references makes IsInitialized true, which enables buying and restoring.
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;

		// _Currency ends as the ISO code of the last available product in the catalog. If no
		// product is available, it keeps its earlier value, which is null on the first run.
		foreach (Product product in controller.products.all) 
		{
			if (product.availableToPurchase) 
			{
				_Currency = product.metadata.isoCurrencyCode;
			}
		}
		for(int i = 0 ; i < 6 ; i++)
		{
			arrayCurrencyText[i].text = _Currency;	
		}
		// Each label takes its product's localized price, so WithID must find all six IDs
		// registered in InitializePurchasing. The beginner pack price is not written here.
		arrayPriceText [0].text = controller.products.WithID ("com.cook.cookinggames.5gems").metadata.localizedPrice.ToString ();
		arrayPriceText [1].text = controller.products.WithID ("com.cook.cookinggames.45gems").metadata.localizedPrice.ToString ();
		arrayPriceText [2].text = controller.products.WithID ("com.cook.cookinggames.100gems").metadata.localizedPrice.ToString ();
		arrayPriceText [3].text = controller.products.WithID ("com.cook.cookinggames.kitchenpack").metadata.localizedPrice.ToString ();
		arrayPriceText [4].text = controller.products.WithID ("com.cook.cookinggames.restaurantpack").metadata.localizedPrice.ToString ();
		arrayPriceText [5].text = controller.products.WithID ("com.cook.cookinggames.megachefpack").metadata.localizedPrice.ToString ();
	}


	//Buy Initialized Fail Call Back
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log ("OnInitializeFailed InitializationFailureReason:" + error);
	}

	//
	//Buy Purchase ProductID, Bought Success Events Call Back
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// Compares the confirmed product ID ordinally against each known ID and hands the first
		// match to addCoinGem.
		if(String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.5gems", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggames.5gems");
		}
		else if(String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.45gems", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggames.45gems");
		}
		else if(String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.100gems", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggames.100gems");
		}
				else if(String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.2500coins", StringComparison.Ordinal))
				{
					Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
					addCoinGem ("com.cook.cookinggames.2500coins");
				}
				else if(String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.4500coins", StringComparison.Ordinal))
				{
					Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
					addCoinGem ("com.cook.cookinggames.4500coins");
				}
				else if(String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.10000coins", StringComparison.Ordinal))
				{
					Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
					addCoinGem ("com.cook.cookinggames.10000coins");
				}
				else if(String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.kitchenpack", StringComparison.Ordinal))
				{
					Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
					addCoinGem ("com.cook.cookinggames.kitchenpack");
				}
				else if(String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.restaurantpack", StringComparison.Ordinal))
				{
					Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
					addCoinGem ("com.cook.cookinggames.restaurantpack");
				}
				else if(String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.megachefpack", StringComparison.Ordinal))
				{
					Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
					addCoinGem ("com.cook.cookinggames.megachefpack");
				}
		else if(String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.beginnerpack", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggames.beginnerpack");
		}
		else
		{
			// Complete is returned even for unmatched IDs, so the store stops redelivering every
			// purchase this method receives.
			Debug.Log ("Error no product !");
		}
		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}

	//Buy Purchase ProductID, Bought Fail Call Back
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{ 
		// Logs the store-specific ID rather than the shared product ID. A failed purchase grants
		// nothing and changes no state.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}   
}
