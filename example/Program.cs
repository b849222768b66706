// The start: does Unity's part for the game's scripts (SceneBuilder), runs frames, presses buttons
// and prints what each job shows.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		Console.WriteLine("== Sound switch");
		AudioMixer mixer = new AudioMixer();
		// SoundSwitch fills Immortal's private mixer field before switching it on, so Immortal's
		// Awake and OnEnable already see the mixer.
		Immortal immortal = SceneBuilder.SoundSwitch(mixer);
		Console.WriteLine("isSound on enable: " + IsSound(mixer));
		immortal.MuteSound();
		Console.WriteLine("isSound muted: " + IsSound(mixer));
		immortal.UnmuteSound();
		Console.WriteLine("isSound unmuted: " + IsSound(mixer));

		Console.WriteLine("== Order slot");
		ListOrder order = SceneBuilder.OrderSlot();
		order.checkCus = true;
		// Switching the object off sends no OnDisable here. Switching it on sends OnEnable again
		// but not Awake, which already ran, so the print shows what OnEnable does to instance and
		// checkCus.
		order.gameObject.SetActive(false);
		order.gameObject.SetActive(true);
		Console.WriteLine("instance: " + (ListOrder.instance == order) + ", checkCus once enabled again: " + order.checkCus);

		Console.WriteLine("== Shops");
		GameSetting.IAP_Currency = "EUR";
		// One local price per product, in the SceneBuilder.products order: index i gets 0.89 + i,
		// so "2500coins" at 3 gets 3.89. That is 0.10 below the catalog's 3.99 USD, so each
		// printed price shows which source it came from.
		GameSetting.localPriceArray = SceneBuilder.products.Select((product, i) => (0.89m + i).ToString()).ToArray();
		// SkeletonIRVExample.HasInternet is true for any reachability except NotReachable.
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		SceneBuilder.Services();
		Console.WriteLine("The store's catalog is empty:");
		IAPManager coins = SceneBuilder.CoinShop();
		// Three frames. A store connection answers in the second frame after Initialize, and with
		// an empty catalog no product is available, so that answer is OnInitializeFailed.
		SceneBuilder.Frames(0.15f);
		coins.BuyProductWithID("com.cook.cookinggames.2500coins");
		Console.WriteLine("The catalog is filled and the coin shop opened again:");
		// From here on the catalog sells every product at 0.99 + i USD. Switching the coin shop
		// off and on sends its OnEnable again, this time against the filled catalog.
		SceneBuilder.Catalog();
		coins.gameObject.SetActive(false);
		coins.gameObject.SetActive(true);
		IAPManagerGem gems = SceneBuilder.GemShop();
		IAPManagerBuyLife life = SceneBuilder.LifeShop();
		IAPManagerBuyLife offer = SceneBuilder.GameScreens();
		IAPManagerStarterPack pack = SceneBuilder.StarterPackPopup();
		// A store connection answers only in the second frame after Initialize, so prices from a
		// connection begun here are not in after this single frame but are in after the next two.
		SceneBuilder.Frames(0.05f);
		PrintPrices("last known", coins, gems, life, offer, pack);
		SceneBuilder.Frames(0.1f);
		PrintPrices("from the store", coins, gems, life, offer, pack);

		// Select marks each button as clicked before its handler runs. StoreCatalog.pays is never
		// set, so every purchase that reaches the store gets OnPurchaseFailed with PaymentDeclined
		// one frame later.
		foreach (string button in new[] { "500Coins", "3000Coins", "6000Coins", "juniorpack", "masterpack", "sounspack", "btnBuyStarterPack" })
		{
			SceneBuilder.Select(coins, button);
			coins.buyIAPs(button);
		}
		SceneBuilder.Frames(0.05f);
		foreach (string button in new[] { "5Gems", "30Gems", "60Gems", "juniorpack", "masterpack", "sounspack", "btnBuyStarterPack" })
		{
			SceneBuilder.Select(gems, button);
			gems.buyIAPs(button);
		}
		SceneBuilder.Frames(0.05f);
		SceneBuilder.Select(life, "ButtonBuy");
		life.buyIAPs("ButtonBuy");
		SceneBuilder.Select(offer, "btnBuyStarterPack");
		offer.buyIAPs("btnBuyStarterPack");
		pack.buyIAPs();
		SceneBuilder.Frames(0.05f);
		Console.WriteLine("Without internet:");
		// From here on HasInternet is false.
		Application.internetReachability = NetworkReachability.NotReachable;
		SceneBuilder.Select(life, "ButtonBuy");
		life.buyIAPs("ButtonBuy");
		// Nothing was ever paid, so StoreCatalog.owned is empty and a restore that reaches the
		// store replays no purchase.
		coins.RestorePurchases();
		gems.RestorePurchases();
		life.RestorePurchases();
		pack.RestorePurchases();
		Console.WriteLine("coins " + PlayerPrefs.GetInt("Coin") + ", gems " + PlayerPrefs.GetInt("Gem") + ", hearts " + PlayerPrefs.GetInt("Heart"));

		Console.WriteLine("== Level popup");
		LevelScreen screen = SceneBuilder.LevelPopup();
		// These values are set before the popup is switched on, so its Awake, OnEnable and first
		// Start already read them.
		GameSetting.Num_Levels = 12;
		LevelScreen.numberStar = 2;
		SettingSoundMusic.volumSound = 0.8f;
		PlayerPrefs.SetInt("Pan1", 3);
		screen.gameObject.SetActive(true);
		// Time.time moves only in Engine.Frame, so t counts the frames run since opening, at 0.05
		// s each.
		float opened = Time.time;
		Console.WriteLine(Find(screen, "txtLevel").GetComponent<Text>().text + ", volume " + screen.audio.volume + ", backdrop " + screen.blue.enabled
			+ ", upgrade " + screen.buttonUpgrade.activeInHierarchy + ", lock " + screen.lockUpgrade.activeInHierarchy + ", Facebook button " + screen.btnFacebook.activeInHierarchy + ", high scores " + screen.highScores.activeInHierarchy);
		Console.WriteLine("pans " + GameSetting.Round_Pan_Num + " " + GameSetting.Square_Pan_Num + ", dishes " + GameSetting.Dish_Bugger_Num + " " + GameSetting.Dish_Hotdog_Num);
		// Fourteen steps of two frames each follow the popup for 1.4 s. A star prints * when its
		// sprite is named "star-level", and tutorial step -1 means that no step is active.
		for (int i = 1; i <= 14; i++)
		{
			SceneBuilder.Frames(0.1f);
			string stars = new string(screen.star.Select(star => star.GetComponent<Image>().sprite.name == "star-level" ? '*' : '-').ToArray());
			Console.WriteLine(string.Format("t={0:0.0}s x={1:0.#} stars {2} Facebook functions {3} tutorial step {4}", Time.time - opened, screen.transform.localPosition.x,
				stars, screen._FBFunctions.activeSelf, Array.FindIndex(TutorialMap.instance.steps, step => step.activeSelf)));
		}
		screen.Play();
		// Instantiate names its copy "Loading(Clone)", so this finds the overlay only once it has
		// been placed under the popup's root canvas.
		Transform overlay = screen.transform.root.FindChild("Loading(Clone)");
		Console.WriteLine("Play: loading overlay " + (overlay != null) + ", waves " + Find(screen.transform.root, "wave0").gameObject.activeSelf + ", TutorialMap1 " + PlayerPrefs.HasKey("TutorialMap1"));
		// Ten frames. The scene reads 0 until a requested load takes effect at the start of a
		// frame.
		SceneBuilder.Frames(0.5f);
		Console.WriteLine("logo scale " + overlay.FindChild("Animlogo").localScale.x.ToString("0.00") + ", scene " + SceneManager.GetActiveScene().buildIndex);
		// 52 more frames, which makes 3.1 s after Play. A scene load destroys every root object
		// that DontDestroyOnLoad did not mark, and a destroyed object converts to false.
		SceneBuilder.Frames(2.6f);
		Console.WriteLine("after 3 s: scene " + SceneManager.GetActiveScene().buildIndex + ", level popup kept " + (bool)screen + ", sound switch kept " + (bool)immortal);

		// The load destroyed the unmarked roots, so the services and the popup are built again.
		// LevelPopup also hands over a new Loading prefab, which replaces the old one.
		SceneBuilder.Services();
		screen = SceneBuilder.LevelPopup();
		screen.gameObject.SetActive(true);
		// 20 frames with the popup open, then 8 frames after Closed.
		SceneBuilder.Frames(1f);
		screen.Closed();
		SceneBuilder.Frames(0.4f);
		Console.WriteLine("Closed: x " + screen.transform.localPosition.x + ", scale " + screen.transform.localScale.x + ", active " + screen.gameObject.activeSelf + ", backdrop " + screen.blue.enabled);
		screen.afterLoading();
		// A load requested by afterLoading takes effect within this one frame.
		SceneBuilder.Frames(0.05f);
		Console.WriteLine("afterLoading: scene " + SceneManager.GetActiveScene().buildIndex);
	}

	/// <summary>
	/// Gives 0 when the parameter was never set, because GetFloat then leaves its out value at the
	/// default.
	/// </summary>
	static float IsSound(AudioMixer mixer)
	{
		float value;
		mixer.GetFloat("isSound", out value);
		return value;
	}

	/// <summary>
	/// Searches direct children only, by exact name, and gives null when none matches.
	/// </summary>
	static Transform Find(Component owner, string name)
	{
		return owner.transform.FindChild(name);
	}

	/// <summary>
	/// Shows only the first currency text of each shop, next to all six of its price texts.
	/// </summary>
	static void PrintPrices(string when, IAPManager coins, IAPManagerGem gems, IAPManagerBuyLife life, IAPManagerBuyLife offer, IAPManagerStarterPack pack)
	{
		Console.WriteLine("Prices, " + when + ":");
		Console.WriteLine("  coin shop: " + coins.arrayCurrencyText[0].text + " " + string.Join(" ", coins.arrayPriceText.Select(text => text.text)));
		Console.WriteLine("  gem shop: " + gems.arrayCurrencyText[0].text + " " + string.Join(" ", gems.arrayPriceText.Select(text => text.text)));
		Console.WriteLine("  life upgrade: " + life.lifeCurrency.text + " " + life.lifePrice.text + ", starter pack offer: " + offer.startPackPrice.text + ", starter pack popup: " + pack.startPackPrice.text);
	}
}
