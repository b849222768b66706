/*
 * Sells coin bundles, coin-and-gem packs and a starter pack through Unity IAP, and credits the
 * player when the store reports a purchase. Enabling the component clears the stored controller
 * and registers the product catalog with UnityPurchasing, which later calls OnInitialized or
 * OnInitializeFailed. OnInitialized keeps the controller and extension provider in static fields
 * and replaces the cached price labels that Start shows. A UI button calls buyIAPs, which maps the
 * clicked object's name to a product ID and starts the purchase. The store then calls
 * ProcessPurchase, which passes the ID to addCoinGem to grant rewards and set PlayerPrefs flags.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System;

public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set in Awake, so the IAPManager that woke most recently is the one other scripts reach
    /// through this property.
    /// </summary>
    public static IAPManager instance                   { get; set; }

    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	public static string kProductIDConsumable           = "consumable";
	public static string kProductIDNonConsumable        = "nonconsumable";
	/// <summary>
	/// kProductIDSubscription is the catalog ID under which InitializePurchasing registers the
	/// subscription.
	/// </summary>
	public static string kProductIDSubscription         = "subscription";

	/// <summary>
	/// Store-specific ID for the subscription; InitializePurchasing maps this same string to both
	/// the Apple App Store and Google Play.
	/// </summary>
	private static string kProductNameAppleSubscription = "com.cookingkitchen.cookinggames";
	private static string kProductNameGooglePlaySubscription = "com.cookingkitchen.cookinggames";

	/// <summary>
	/// Start and OnInitialized index both arrays 0–5, so each needs at least six entries; price
	/// slots 0–2 are the coin bundles and 3–5 are the kitchen, restaurant and megachef packs.
	/// </summary>
	public Text[]                       arrayCurrencyText;
	public Text[]                       arrayPriceText;
	private string[]                    arrayCurrency;
	/// <summary>
	/// Holds the ISO currency code that OnInitialized reads from the store.
	/// </summary>
	private string                      _Currency;
	public Text                         startPackPrice;

	void Awake ()
	{
		instance = this;
	}

    // Use this for initialization
    void Start()
    {
        // Fills the labels from values cached in GameSetting so prices show before the store
        // answers; localPriceArray slots 3–8 feed price labels 0–5 in order, and OnInitialized
        // later overwrites them with live store prices.
        for(int i =0; i < 6; i++)
		{
			arrayCurrencyText[i].text = GameSetting.IAP_Currency;
		}
		arrayPriceText[0].text = GameSetting.localPriceArray[3];
		arrayPriceText[1].text = GameSetting.localPriceArray[4];
		arrayPriceText[2].text = GameSetting.localPriceArray[5];
		arrayPriceText[3].text = GameSetting.localPriceArray[6];
		arrayPriceText[4].text = GameSetting.localPriceArray[7];
		arrayPriceText[5].text = GameSetting.localPriceArray[8];
    }

    void OnEnable()
    {
        // Clearing the controller makes IsInitialized false, so every enable re-runs the full
        // store initialization instead of returning early; the extension provider alone does not
        // pass the check.
        m_StoreController = null;
        InitializePurchasing();
    }


    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        // Each product ID added here must also be handled in ProcessPurchase and addCoinGem, and
        // the six coin and pack IDs must exist in the store, because OnInitialized looks them up
        // by ID for the price labels.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		builder.AddProduct("com.cook.cookinggames.2500coins", ProductType.Consumable);
		builder.AddProduct("com.cook.cookinggames.4500coins", ProductType.Consumable);
		builder.AddProduct("com.cook.cookinggames.10000coins", ProductType.Consumable);
		
		builder.AddProduct("com.cook.cookinggames.kitchenpack", ProductType.Consumable);
		builder.AddProduct("com.cook.cookinggames.restaurantpack", ProductType.Consumable);
		builder.AddProduct("com.cook.cookinggames.megachefpack", ProductType.Consumable);

		// The starter pack is the only non-consumable in this catalog.
		builder.AddProduct("com.cook.cookinggames.beginnerpack", ProductType.NonConsumable);

		builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs
        {
			{kProductNameAppleSubscription, AppleAppStore.Name},
            {kProductNameGooglePlaySubscription, GooglePlay.Name},
        });

        // Asynchronous: the result arrives later through OnInitialized or OnInitializeFailed on
        // this listener, and until then BuyProductID only logs a failure.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// The name parameter is not read; the selected UI object's name in the EventSystem picks the
    /// product, so each button's GameObject name must match a case. Any other name falls through
    /// and no purchase starts.
    /// </summary>
    public void buyIAPs(string name)
	{
		SoundManager.instance.SoundButtonClick();
		string nameClick = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name;
		switch(nameClick)
		{
		// Button names and product amounts differ: "500Coins" buys the 2500-coin product,
		// "3000Coins" the 4500-coin one and "6000Coins" the 10000-coin one.
		case "500Coins":

			BuyProductID("com.cook.cookinggames.2500coins");
			break;
		case "3000Coins":
			BuyProductID("com.cook.cookinggames.4500coins");
			break;
		case "6000Coins":
			BuyProductID("com.cook.cookinggames.10000coins");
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
	/// Grants the rewards for a purchased product ID. For example, the kitchen pack adds 50000
	/// coins and 500 gems, and the starter pack adds 4000 coins and 25 gems and records
	/// is_buy_starter_pack. IDs with no case grant nothing.
	/// </summary>
	public void addCoinGem(string name)
	{
		switch (name)
		{

		case "com.cook.cookinggames.2500coins":
			GameConstan.AddCoin (2500);
			SoundManager.instance.Sound_BuyIAP ();
			break;
		
		case "com.cook.cookinggames.4500coins":
			GameConstan.AddCoin (4500);
			SoundManager.instance.Sound_BuyIAP ();
			break;

		case "com.cook.cookinggames.10000coins":
			GameConstan.AddCoin (10000);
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
			PlayerPrefs.SetInt ("is_buy_starter_pack", 1);
			SoundManager.instance.Sound_BuyIAP ();
			break;
		}
		// Runs after the switch on every call, even for IDs with no matching case, so any
		// processed purchase marks the player as having bought something.
		PlayerPrefs.SetInt("buyAnyThing",1);
	}

	/// <summary>
	/// Public entry point for callers that already know the product ID; it skips the button-name
	/// mapping in buyIAPs.
	/// </summary>
	public void BuyProductWithID(string id)
	{
		BuyProductID(id);
	}

	/// <summary>
	/// Starts a purchase only when the store is initialized and the ID resolves to an available
	/// product; otherwise it only logs. The outcome is reported later through ProcessPurchase or
	/// OnPurchaseFailed, not here.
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

        
        // Only Apple platforms get an explicit restore; restored transactions come back through
        // ProcessPurchase, so they grant rewards by the same path as new purchases.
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
    /// Called by Unity IAP once the catalog is fetched. Storing both references makes IsInitialized
    /// true; the labels are then rewritten from store data.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        // Each available product overwrites _Currency, so the labels show the code of the last
        // available product in the collection; if none is available, the field keeps its previous
        // value.
        foreach (var item in controller.products.all)
        {
            if (item.availableToPurchase)
            {
                _Currency = item.metadata.isoCurrencyCode;
            }
        }
        for (int i = 0; i < 6; i++)
        {
            arrayCurrencyText[i].text = _Currency;
        }
        // localizedPrice is a decimal, so its text follows the current culture, e.g. 1.99 can
        // appear as 1,99; the currency code sits in the separate currency labels.
        arrayPriceText[0].text = controller.products.WithID("com.cook.cookinggames.2500coins").metadata.localizedPrice.ToString();
        arrayPriceText[1].text = controller.products.WithID("com.cook.cookinggames.4500coins").metadata.localizedPrice.ToString();
        arrayPriceText[2].text = controller.products.WithID("com.cook.cookinggames.10000coins").metadata.localizedPrice.ToString();
        arrayPriceText[3].text = controller.products.WithID("com.cook.cookinggames.kitchenpack").metadata.localizedPrice.ToString();
        arrayPriceText[4].text = controller.products.WithID("com.cook.cookinggames.restaurantpack").metadata.localizedPrice.ToString();
        arrayPriceText[5].text = controller.products.WithID("com.cook.cookinggames.megachefpack").metadata.localizedPrice.ToString();
    }


	public void OnInitializeFailed(InitializationFailureReason error)
	{
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


	/// <summary>
	/// Compares the purchased ID with ordinal matching and hands the same ID to addCoinGem, which
	/// holds the reward amounts. Every path, including an unmatched ID that only logs, returns
	/// Complete, so the store treats the transaction as finished.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// The gem IDs are not in the catalog built by InitializePurchasing, and addCoinGem has no
		// case for them, so for these IDs it only sets the buyAnyThing flag.
		if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.5gems", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggames.5gems");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.45gems", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggames.45gems");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.100gems", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggames.100gems");
		}
			
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.2500coins", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggames.2500coins");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.4500coins", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggames.4500coins");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.10000coins", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggames.10000coins");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.kitchenpack", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggames.kitchenpack");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.restaurantpack", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggames.restaurantpack");
		} 
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.megachefpack", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggames.megachefpack");
			
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggames.beginnerpack", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggames.beginnerpack");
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


	/// <summary>
	/// Only logs the store-specific ID and the reason; no rewards or flags change.
	/// </summary>
	public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
	{
	
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
