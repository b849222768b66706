using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System;

/// <summary>
/// Listener for the beginner pack alone. Its static store fields are separate from IAPManagerGem's,
/// so each class holds its own connection.
/// </summary>
public class IAPManagerStarterPack : MonoBehaviour, IStoreListener
{
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;

	public static string kProductIDConsumable = "consumable";
	public static string kProductIDNonConsumable = "nonconsumable";
	public static string kProductIDSubscription = "subscription";

	//Subscription product ids for the Apple App Store and Google Play.
	private static string kProductNameAppleSubscription = "com.cookingkitchen.cookinggames";
	private static string kProductNameGooglePlaySubscription = "com.cookingkitchen.cookinggames";

	public static IAPManagerStarterPack instance { get; set; }
	public Text startPackPrice;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Start Price LocalisedPrice
	/// </summary>
	void Start ()
	{
		// The label is optional; without it only the purchase logic runs.
		if (startPackPrice) 
		{
			// Uses cached entry 9, formatted as "currency price", until the store supplies live
			// metadata.
			startPackPrice.text = GameSetting.IAP_Currency + " " + GameSetting.localPriceArray [9] ;
		}
	}

	/// <summary>
	/// Clearing the controller forces a fresh Initialize on every enable.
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

		//Add Product Purchase
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct("com.cook.cookinggames.beginnerpack", ProductType.NonConsumable);

		//Add Subscription Purchase
		builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs{
			{ kProductNameAppleSubscription, AppleAppStore.Name },
			{ kProductNameGooglePlaySubscription, GooglePlay.Name },
		});

		UnityPurchasing.Initialize(this, builder);
	}

	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	/// <summary>
	/// Always buys the beginner pack, whatever button calls it.
	/// </summary>
	public void buyIAPs()
	{
		BuyProductID("com.cook.cookinggames.beginnerpack");
	}


	/// <summary>
	/// Destroy takes effect at the end of the frame, so the sound call after it still runs. The
	/// grant and flag mirror the beginnerpack case in IAPManagerGem.addCoinGem.
	/// </summary>
	public void addCoinGem()
	{
		GameConstan.AddCoin (4000);
		GameConstan.AddGem (25);
		PlayerPrefs.SetInt ("is_buy_starter_pack",1);
		Destroy (this.gameObject);
		SoundManager.instance.Sound_BuyIAP ();
	}

	//Buy Product Testing
	public void BuyProductWithID(string id)
	{
		BuyProductID(id);
	}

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
				Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		} 
		//Buy Initialized Fail
		else 
		{
			// Otherwise ...
			Debug.Log ("BuyProductID FAIL. Not initialized.");
		}
	}

	//Restore Purchase
	public void RestorePurchases()
	{
		//Unity IAP is No initialized
		if (!IsInitialized ()) 
		{
			Debug.Log ("RestorePurchases FAIL. Not initialized.");
			return;
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) 
		{
			// ... begin restoring purchases
			Debug.Log ("RestorePurchases started ...");

			//Fetch the Apple store-specific extension
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();

			// Apple StoreKit Restore in-App Purchase
			apple.RestoreTransactions ((result) => 
				{
					Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				});
		}
		else
		{
			Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}



	//  
	// --- IStoreListener
	//

	//Buy Initialized Success Call Back
	public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
		foreach (Product product in controller.products.all) 
		{
			// Only the beginner pack's label is updated, and only when the store lists it as
			// available.
			if (product.availableToPurchase && startPackPrice && product.definition.id == "com.cook.cookinggames.beginnerpack") 
			{
				startPackPrice.text = product.metadata.isoCurrencyCode + " " + product.metadata.localizedPrice.ToString ();
			}
		}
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
		if(String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.beginnerpack", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			// Any other id only logs below, yet still returns Complete.
			addCoinGem ();
		}
		else
		{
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
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}   
}
