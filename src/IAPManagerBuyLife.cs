/*
 * Sells the life upgrade and the starter pack through its own Unity IAP setup, with static
 * controller fields separate from IAPManager's. Start shows prices cached in GameSetting, OnEnable
 * re-registers the two products plus the subscription, and OnInitialized swaps in live store
 * prices. buyIAPs checks connectivity and maps the clicked button's name to a product.
 * ProcessPurchase passes the purchased ID to addCoinGem. That grants hearts or coins and gems and
 * updates PlayerPrefs flags. For the starter pack, it also closes this object and resumes the
 * game-end flow.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System;


public class IAPManagerBuyLife : MonoBehaviour, IStoreListener
{
	public static IAPManagerBuyLife instance                   { get; set; }

    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	public static string kProductIDConsumable           = "consumable";
	public static string kProductIDNonConsumable        = "nonconsumable";
	public static string kProductIDSubscription         = "subscription";

	private static string kProductNameAppleSubscription = "com.cookingkitchen.cookinggames";
	private static string kProductNameGooglePlaySubscription = "com.cookingkitchen.cookinggames";

    	

	private string _Currency;

	/// <summary>
	/// The labels are checked with Unity's implicit bool before use, so a scene may leave any of
	/// them unassigned.
	/// </summary>
	public Text lifePrice;
	public Text lifeCurrency;
	public Text numberLife;
	public GameObject buttonBuy;
	/// <summary>
	/// Assigning startPackPrice also decides whether a starter-pack purchase destroys this
	/// GameObject in addCoinGem.
	/// </summary>
	public Text startPackPrice;
	void Awake ()
	{
		instance = this;
	}

	/// <summary>
	/// The life labels take GameSetting slot 10 only when HasInternet is true; the starter-pack
	/// text always uses slot 9, as currency code, a space, then the price.
	/// </summary>
	void Start ()
	{
		if (SkeletonIRVExample.HasInternet())
		{
			if (lifeCurrency)
			{
				lifeCurrency.text = GameSetting.IAP_Currency;
			}

			if (lifePrice)
            {
                lifePrice.text = GameSetting.localPriceArray[10];
            }
        }
        if (startPackPrice)
        {
            startPackPrice.text = GameSetting.IAP_Currency + " " +GameSetting.localPriceArray[9];
        }
    }

    void OnEnable()
    {
        // Clearing the controller forces a fresh UnityPurchasing.Initialize on every enable,
        // because IsInitialized needs both references.
        m_StoreController = null;
        InitializePurchasing();
    }


    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Both products must exist in the store, since OnInitialized reads their prices by ID.
		builder.AddProduct("com.cook.cookinggames.upgradelifes", ProductType.NonConsumable);
		builder.AddProduct("com.cook.cookinggames.beginnerpack", ProductType.NonConsumable);
		 
		builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs
        {
			{kProductNameAppleSubscription, AppleAppStore.Name},
            {kProductNameGooglePlaySubscription, GooglePlay.Name},
        });

        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// The name parameter is not read; the selected UI object's name picks the product. Without a
    /// connection it shows the no-internet popup and returns before any purchase starts.
    /// </summary>
    public void buyIAPs(string name)
	{
		SoundManager.instance.SoundButtonClick();
		if(!SkeletonIRVExample.HasInternet())
		{
			GameSetting.showNoInternetPopup();
			return;
		}

		string nameClick = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name;
		switch(nameClick)
		{
		case "ButtonBuy":

			BuyProductID("com.cook.cookinggames.upgradelifes");
			break;

		case "btnBuyStarterPack":

			BuyProductID("com.cook.cookinggames.beginnerpack");
			break;
		}
	}
			
	/// <summary>
	/// Applies a purchased product's effects; unlike IAPManager.addCoinGem it sets no buyAnyThing
	/// flag, and an unmatched ID changes nothing.
	/// </summary>
	public void addCoinGem(string name)
	{
		switch (name)
		{
		// Adds 5 hearts and stores the is_buy_life and BoostShopHeart flags in PlayerPrefs, so the
		// purchase persists after this UI is gone; the map top bar is refreshed only when an
		// instance exists.
		case "com.cook.cookinggames.upgradelifes":
			if (numberLife)
			{
				numberLife.text = "5";
			}

			buttonBuy.SetActive (false);
			PlayerPrefs.SetInt("is_buy_life", 1);
			SoundManager.instance.Sound_BuyIAP ();
			PlayerPrefs.SetInt ("BoostShopHeart", 1);
			GameConstan.AddHeart (5);
			if (TopBarMap.instance)
			{
				TopBarMap.instance.updateHeart ();
			}
			break;

		case "com.cook.cookinggames.beginnerpack":
			GameConstan.AddCoin (4000);
			GameConstan.AddGem (25);
			PlayerPrefs.SetInt("is_buy_starter_pack", 1);
			SoundManager.instance.Sound_BuyIAP ();
			// Destroy takes effect at the end of the frame, so the game-state checks below still
			// run.
			if (startPackPrice)
			{
				Destroy (gameObject);
			}
			// After a starter-pack purchase, resumes whichever end screen is showing: a visible
			// win panel re-runs GameWin; otherwise a visible lose panel goes back to the map
			// through GameLost.
			if (GameManage.instance && GameManage.instance._gameWin.activeInHierarchy )
			{
				GameManage.instance.GameWin ();
			}
			else if (GameManage.instance && GameManage.instance._gameLose.activeInHierarchy )
			{
				GameLost.instance.BackMap ();
			}
			break;

		}
	
	}

	public void BuyProductWithID(string id)
	{
		BuyProductID(id);
	}

	/// <summary>
	/// Logs and returns unless the store is initialized and the product resolves and is available;
	/// results arrive through ProcessPurchase or OnPurchaseFailed.
	/// </summary>
	void BuyProductID(string productId)
	{
		
		if (IsInitialized())
		{
			Product product = m_StoreController.products.WithID(productId);

			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product id : '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    /// <summary>
    /// Stores the store references and rewrites the labels with live data. _Currency ends as the
    /// code of the last available product, and the starter-pack text joins it with the localized
    /// price, e.g. "USD" and 1.99 give "USD 1.99".
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        foreach (var item in controller.products.all)
        {
            if (item.availableToPurchase)
            {
                _Currency = item.metadata.isoCurrencyCode;
            }
        }
		if (lifeCurrency)
		{
			lifeCurrency.text = _Currency;
		}
		if (lifePrice)
		{
			lifePrice.text = controller.products.WithID("com.cook.cookinggames.upgradelifes").metadata.localizedPrice.ToString();
		}
		if (startPackPrice)
        {
            startPackPrice.text = _Currency + " " +controller.products.WithID("com.cook.cookinggames.beginnerpack").metadata.localizedPrice.ToString();
        }
    }


	public void OnInitializeFailed(InitializationFailureReason error)
	{
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


	/// <summary>
	/// Every purchase, matched or not, returns Complete, so the store does not deliver it again; an
	/// unmatched ID is logged before the error message.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.upgradelifes", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggames.upgradelifes");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.beginnerpack", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggames.beginnerpack");
		}
        else
        {
			Debug.Log (args.purchasedProduct.definition.id);
            Debug.Log ("Error no product !");
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


	/// <summary>
	/// Only logs the failure; no flags, hearts or currencies change.
	/// </summary>
	public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
	{
	
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
