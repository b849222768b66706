/*
 * Runs the coin, gem, life and starter-pack purchase scripts against StoreCatalog. The constructor
 * sets a cached currency and an eleven-entry local price list, reports the network as reachable
 * and fills the catalog. A shop first shows those cached values, then store prices about 0.1s
 * later, once the store has answered. StoreCatalog.pays decides whether a purchase is paid or
 * declined, and the grants are read back from PlayerPrefs keys such as Coin, Gem and Heart and
 * from flag keys.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

public class ShopTests : GameTest
{
	public ShopTests()
	{
		GameSetting.IAP_Currency = "EUR";
		// Each shop shows its own entries: the coin shop indexes 3-8, the gem shop 0-2 and 6-8,
		// the starter offer 9 and the life shop 10.
		GameSetting.localPriceArray = new[] { "g0", "g1", "g2", "c3", "c4", "c5", "p6", "p7", "p8", "b9", "l10" };
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		SceneBuilder.Catalog();
	}

	[Fact]
	public void CoinShopShowsLastKnownPricesThenTheStores()
	{
		IAPManager shop = SceneBuilder.CoinShop();
		// One 0.05s frame shows the cached values, and a further 0.1s brings the store's USD
		// prices, such as 3.99 for index 3.
		Engine.Frame(0.05f);
		Assert.Equal(new[] { "EUR", "EUR", "EUR", "EUR", "EUR", "EUR" }, Texts(shop.arrayCurrencyText));
		Assert.Equal(new[] { "c3", "c4", "c5", "p6", "p7", "p8" }, Texts(shop.arrayPriceText));
		SceneBuilder.Frames(0.1f);
		Assert.Equal("USD", shop.arrayCurrencyText[5].text);
		Assert.Equal(new[] { "3.99", "4.99", "5.99", "6.99", "7.99", "8.99" }, Texts(shop.arrayPriceText));
	}

	[Fact]
	public void GemShopShowsLastKnownPricesThenTheStores()
	{
		IAPManagerGem shop = SceneBuilder.GemShop();
		Engine.Frame(0.05f);
		Assert.Equal("EUR", shop.arrayCurrencyText[5].text);
		Assert.Equal(new[] { "g0", "g1", "g2", "p6", "p7", "p8" }, Texts(shop.arrayPriceText));
		SceneBuilder.Frames(0.1f);
		Assert.Equal("USD", shop.arrayCurrencyText[0].text);
		Assert.Equal(new[] { "0.99", "1.99", "2.99", "6.99", "7.99", "8.99" }, Texts(shop.arrayPriceText));
	}

	[Fact]
	public void CoinShopGrantsWhatIsPaid()
	{
		StoreCatalog.pays = true;
		IAPManager shop = SceneBuilder.CoinShop();
		// The 0.15s wait lets the store initialize first; NothingIsBoughtBeforeTheStoreAnswers
		// shows what happens without it.
		SceneBuilder.Frames(0.15f);
		// These tests pair every buyIAPs call with a Select of the same button name.
		SceneBuilder.Select(shop, "500Coins");
		shop.buyIAPs("500Coins");
		SceneBuilder.Frames(0.05f);
		// 500Coins grants 2500 coins, sets buyAnyThing and plays the "buy" clip.
		Assert.Equal(2500, PlayerPrefs.GetInt("Coin"));
		Assert.Equal(1, PlayerPrefs.GetInt("buyAnyThing"));
		Assert.Equal("buy", sound.audioSource.clip.name);

		SceneBuilder.Select(shop, "btnBuyStarterPack");
		shop.buyIAPs("btnBuyStarterPack");
		// The starter pack gives 4000 coins and 25 gems, and the megachefpack ID adds 200000 coins
		// and 1000 gems, for totals of 206500 and 1025.
		shop.BuyProductWithID("com.cook.cookinggames.megachefpack");
		SceneBuilder.Frames(0.05f);
		Assert.Equal(2500 + 4000 + 200000, PlayerPrefs.GetInt("Coin"));
		Assert.Equal(25 + 1000, PlayerPrefs.GetInt("Gem"));
		Assert.Equal(1, PlayerPrefs.GetInt("is_buy_starter_pack"));
	}

	[Fact]
	public void GemShopGrantsWhatIsPaid()
	{
		StoreCatalog.pays = true;
		IAPManagerGem shop = SceneBuilder.GemShop();
		SceneBuilder.Frames(0.15f);
		SceneBuilder.Select(shop, "60Gems");
		shop.buyIAPs("60Gems");
		SceneBuilder.Select(shop, "btnBuyStarterPack");
		shop.buyIAPs("btnBuyStarterPack");
		SceneBuilder.Frames(0.05f);
		// 60Gems adds 100 gems to the starter pack's 25 gems and 4000 coins.
		Assert.Equal(100 + 25, PlayerPrefs.GetInt("Gem"));
		Assert.Equal(4000, PlayerPrefs.GetInt("Coin"));
		Assert.Equal(1, PlayerPrefs.GetInt("is_buy_starter_pack"));
		Assert.Equal(1, PlayerPrefs.GetInt("buyAnyThing"));
		Assert.Equal("buy", sound.audioSource.clip.name);
	}

	[Fact]
	public void UnpaidPurchasesGrantNothing()
	{
		IAPManager shop = SceneBuilder.CoinShop();
		SceneBuilder.Frames(0.15f);
		SceneBuilder.Select(shop, "juniorpack");
		shop.buyIAPs("juniorpack");
		SceneBuilder.Frames(0.05f);
		// The juniorpack button buys the kitchenpack product. Unpaid, it is logged as
		// PaymentDeclined, no Coin key is written and the last clip stays "click".
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'com.cook.cookinggames.kitchenpack', PurchaseFailureReason: PaymentDeclined", log.ToString());
		Assert.False(PlayerPrefs.HasKey("Coin"));
		Assert.Equal("click", sound.audioSource.clip.name);
	}

	[Fact]
	public void NothingIsBoughtBeforeTheStoreAnswers()
	{
		StoreCatalog.pays = true;
		IAPManager coins = SceneBuilder.CoinShop();
		IAPManagerGem gems = SceneBuilder.GemShop();
		// Both calls come before any frame, so the store hasn't initialized: the coin shop logs
		// "Not initialized", the gem shop logs "Product init failed." and nothing is granted.
		coins.BuyProductWithID("com.cook.cookinggames.2500coins");
		gems.BuyProductWithID("com.cook.cookinggames.5gems");
		SceneBuilder.Frames(0.2f);
		Assert.Contains("BuyProductID FAIL. Not initialized.", log.ToString());
		Assert.Contains("Product init failed.", log.ToString());
		Assert.False(PlayerPrefs.HasKey("buyAnyThing"));
	}

	[Fact]
	public void LifeUpgradeGivesFiveHearts()
	{
		StoreCatalog.pays = true;
		IAPManagerBuyLife shop = SceneBuilder.LifeShop();
		Engine.Frame(0.05f);
		Assert.Equal("EUR l10", shop.lifeCurrency.text + " " + shop.lifePrice.text);
		SceneBuilder.Frames(0.1f);
		Assert.Equal("USD 10.99", shop.lifeCurrency.text + " " + shop.lifePrice.text);
		SceneBuilder.Select(shop, "ButtonBuy");
		shop.buyIAPs("ButtonBuy");
		SceneBuilder.Frames(0.05f);
		// One paid purchase sets hearts to 5 in the shop, in PlayerPrefs and on the top bar, hides
		// the buy button and sets both flags.
		Assert.Equal("5", shop.numberLife.text);
		Assert.False(shop.buttonBuy.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("is_buy_life"));
		Assert.Equal(1, PlayerPrefs.GetInt("BoostShopHeart"));
		Assert.Equal(5, PlayerPrefs.GetInt("Heart"));
		Assert.Equal("5", TopBarMap.instance.txtHeart.text);
	}

	[Fact]
	public void WithoutInternetTheLifeShopShowsThePopupAndBuysNothing()
	{
		StoreCatalog.pays = true;
		// Without network, the life price stays null and the buy attempt only logs the no-internet
		// popup, never a purchase.
		Application.internetReachability = NetworkReachability.NotReachable;
		IAPManagerBuyLife shop = SceneBuilder.LifeShop();
		SceneBuilder.Frames(0.05f);
		Assert.Null(shop.lifePrice.text);
		SceneBuilder.Frames(0.1f);
		SceneBuilder.Select(shop, "ButtonBuy");
		shop.buyIAPs("ButtonBuy");
		SceneBuilder.Frames(0.05f);
		Assert.Contains("Popup: No internet", log.ToString());
		Assert.DoesNotContain("Purchasing product", log.ToString());
		Assert.False(PlayerPrefs.HasKey("Heart"));
	}

	[Theory]
	[InlineData(true, 0)]
	[InlineData(false, 2)]
	public void StarterPackOnTheWinOrLoseScreen(bool won, int scene)
	{
		StoreCatalog.pays = true;
		IAPManagerBuyLife offer = SceneBuilder.GameScreens();
		Engine.Frame(0.05f);
		Assert.Equal("EUR b9", offer.startPackPrice.text);
		SceneBuilder.Frames(0.1f);
		// The win and lose screens differ only after the purchase: both get the same grants and
		// destroy the offer, but a win leaves scene 0 while a loss loads scene 2.
		Assert.Equal("USD 9.99", offer.startPackPrice.text);
		(won ? GameManage.instance._gameWin : GameManage.instance._gameLose).SetActive(true);
		SceneBuilder.Select(offer, "btnBuyStarterPack");
		offer.buyIAPs("btnBuyStarterPack");
		SceneBuilder.Frames(0.1f);
		Assert.Equal(4000, PlayerPrefs.GetInt("Coin"));
		Assert.Equal(25, PlayerPrefs.GetInt("Gem"));
		Assert.Equal(1, PlayerPrefs.GetInt("is_buy_starter_pack"));
		Assert.False(offer);
		Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
	}

	[Fact]
	public void StarterPackPopupGrantsAndCloses()
	{
		StoreCatalog.Add("subscription", 4.99m, "USD");
		StoreCatalog.pays = true;
		IAPManagerStarterPack popup = SceneBuilder.StarterPackPopup();
		Engine.Frame(0.05f);
		Assert.Equal("EUR b9", popup.startPackPrice.text);
		SceneBuilder.Frames(0.1f);
		Assert.Equal("USD 9.99", popup.startPackPrice.text);
		popup.buyIAPs();
		SceneBuilder.Frames(0.05f);
		Assert.Equal(4000, PlayerPrefs.GetInt("Coin"));
		Assert.Equal(25, PlayerPrefs.GetInt("Gem"));
		Assert.Equal(1, PlayerPrefs.GetInt("is_buy_starter_pack"));
		Assert.False(popup);
		Assert.Equal("buy", sound.audioSource.clip.name);
	}

	[Fact]
	public void RestoreOnIPhoneHandsBackWhatIsOwned()
	{
		StoreCatalog.pays = true;
		// On iPhone, restore is allowed. The first call comes before the store answers and logs
		// "Not initialized"; the second continues. The coin count of 8000 is the 4000 bought
		// earlier plus 4000 handed back by the restore.
		Application.platform = RuntimePlatform.IPhonePlayer;
		IAPManagerStarterPack popup = SceneBuilder.StarterPackPopup();
		SceneBuilder.Frames(0.15f);
		popup.buyIAPs();
		SceneBuilder.Frames(0.05f);
		IAPManager shop = SceneBuilder.CoinShop();
		shop.RestorePurchases();
		SceneBuilder.Frames(0.15f);
		shop.RestorePurchases();
		Assert.Contains("RestorePurchases FAIL. Not initialized.", log.ToString());
		Assert.Contains("RestorePurchases continuing: True", log.ToString());
		Assert.Equal(8000, PlayerPrefs.GetInt("Coin"));
	}

	[Fact]
	public void RestoreElsewhereIsNotSupported()
	{
		IAPManagerGem shop = SceneBuilder.GemShop();
		SceneBuilder.Frames(0.15f);
		shop.RestorePurchases();
		// The test platform is LinuxPlayer, so restore is refused with a log line.
		Assert.Contains("RestorePurchases failed. Not supported on this platform. Current = LinuxPlayer", log.ToString());
	}

	[Fact]
	public void StoreFailuresAreLogged()
	{
		// With an empty catalog, initialization fails with NoProductsAvailable.
		StoreCatalog.Clear();
		SceneBuilder.CoinShop();
		SceneBuilder.Frames(0.15f);
		Assert.Contains("OnInitializeFailed InitializationFailureReason:NoProductsAvailable", log.ToString());

		SceneBuilder.Catalog();
		// The subscription product exists in the store, yet buying it logs "Error no product !"
		// and grants no coins.
		StoreCatalog.Add("subscription", 4.99m, "USD");
		StoreCatalog.pays = true;
		IAPManager shop = SceneBuilder.CoinShop();
		SceneBuilder.Frames(0.15f);
		shop.BuyProductWithID("subscription");
		SceneBuilder.Frames(0.05f);
		Assert.Contains("Error no product !", log.ToString());
		Assert.False(PlayerPrefs.HasKey("Coin"));
	}
}
