// Unity's part: builds the objects that the game's scenes hold and wires their fields as the editor does,
// fills the store's console, runs frames and selects the button that is clicked.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public static class SceneBuilder
{
	/// <summary>
	/// Eleven product names in the same order as GameSetting.localPriceArray, so index i names the
	/// product whose local price sits at i. Store ids prefix each name with
	/// "com.cook.cookinggames.".
	/// </summary>
	public static readonly string[] products = { "5gems", "45gems", "100gems", "2500coins", "4500coins", "10000coins", "kitchenpack", "restaurantpack", "megachefpack", "beginnerpack", "upgradelifes" };

	// The store's console: every product that the shops sell, in one currency.
	public static void Catalog()
	{
		for (int i = 0; i < products.Length; i++)
		{
			// Index i costs 0.99 + i, so "2500coins" at 3 costs 3.99 USD. Adding an id again only
			// replaces its price.
			StoreCatalog.Add("com.cook.cookinggames." + products[i], 0.99m + i, "USD");
		}
	}

	public static void Frames(float seconds)
	{
		// Frames are a fixed 0.05 s, so the seconds round to the nearest count of frames: 0.15
		// gives 3, 2.6 gives 52, and anything under 0.025 gives none.
		int frames = (int)System.Math.Round(seconds / 0.05f);
		for (int i = 0; i < frames; i++)
		{
			Engine.Frame(0.05f);
		}
	}

	// What a click does before the button's handler runs.
	public static void Select(Component owner, string button)
	{
		// Throws NullReferenceException when button names no direct child of owner.
		EventSystem.current.SetSelectedGameObject(owner.transform.FindChild(button).gameObject);
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		// Parenting runs no Activate, so a script added to this child later is enabled only if
		// every object up the chain is active.
		child.transform.SetParent(parent.transform);
		return child;
	}

	static T Put<T>(GameObject parent, string name) where T : Component, new()
	{
		// Under an active parent, a MonoBehaviour such as Text is enabled at once. Under an object
		// made by Script, it waits until that object is switched on.
		return Child(parent, name).AddComponent<T>();
	}

	static Text[] Texts(GameObject parent, string name)
	{
		// Six texts named name0 to name5, so the shops' text arrays always hold six entries.
		Text[] texts = new Text[6];
		for (int i = 0; i < texts.Length; i++)
		{
			texts[i] = Put<Text>(parent, name + i);
		}
		return texts;
	}

	static void Buttons(GameObject parent, params string[] names)
	{
		foreach (string name in names)
		{
			// Plain named children that Select finds by name.
			Child(parent, name);
		}
	}

	// A script's object stays inactive while its fields are wired; the caller turns it on.
	static T Script<T>(string name, GameObject parent = null) where T : MonoBehaviour, new()
	{
		// A null or destroyed parent makes this a root object, because the test uses Object's bool
		// conversion.
		GameObject gameObject = parent ? Child(parent, name) : new GameObject(name);
		// The object is inactive before AddComponent, so Awake and OnEnable wait for the caller's
		// SetActive(true). That call runs them for this script first and then for the scripts on
		// its children.
		gameObject.SetActive(false);
		return gameObject.AddComponent<T>();
	}

	public static SoundManager Services()
	{
		// Switched on at once, so its OnEnable makes it EventSystem.current, which Select needs.
		Script<EventSystem>("EventSystem").gameObject.SetActive(true);
		SoundManager sound = Script<SoundManager>("SoundManager");
		// The source and clips are wired before SetActive(true), so every sound is ready by the
		// time SoundManager's Awake sets instance.
		sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
		sound.buttonClick = new AudioClip { name = "click" };
		sound.buttonClosed = new AudioClip { name = "closed" };
		sound.buttonPlay = new AudioClip { name = "play" };
		sound.buyIAP = new AudioClip { name = "buy" };
		sound.gameObject.SetActive(true);
		return sound;
	}

	public static IAPManager CoinShop()
	{
		IAPManager shop = Script<IAPManager>("CoinShop");
		shop.arrayCurrencyText = Texts(shop.gameObject, "currency");
		shop.arrayPriceText = Texts(shop.gameObject, "price");
		// The button names match the arguments that the example passes to buyIAPs.
		Buttons(shop.gameObject, "500Coins", "3000Coins", "6000Coins", "juniorpack", "masterpack", "sounspack", "btnBuyStarterPack");
		shop.gameObject.SetActive(true);
		return shop;
	}

	public static IAPManagerGem GemShop()
	{
		IAPManagerGem shop = Script<IAPManagerGem>("GemShop");
		shop.arrayCurrencyText = Texts(shop.gameObject, "currency");
		shop.arrayPriceText = Texts(shop.gameObject, "price");
		Buttons(shop.gameObject, "5Gems", "30Gems", "60Gems", "juniorpack", "masterpack", "sounspack", "btnBuyStarterPack");
		shop.gameObject.SetActive(true);
		return shop;
	}

	// The map's top bar and its life upgrade shop.
	public static IAPManagerBuyLife LifeShop()
	{
		// The top bar is switched on first, so TopBarMap.instance is set before the life shop's
		// own Awake and OnEnable run.
		TopBarMap topBar = Script<TopBarMap>("TopBar");
		topBar.txtHeart = Put<Text>(topBar.gameObject, "txtHeart");
		topBar.gameObject.SetActive(true);
		IAPManagerBuyLife shop = Script<IAPManagerBuyLife>("LifeShop");
		shop.lifePrice = Put<Text>(shop.gameObject, "lifePrice");
		shop.lifeCurrency = Put<Text>(shop.gameObject, "lifeCurrency");
		shop.numberLife = Put<Text>(shop.gameObject, "numberLife");
		shop.buttonBuy = Child(shop.gameObject, "ButtonBuy");
		shop.gameObject.SetActive(true);
		return shop;
	}

	// The game's win and lose screens, both closed, and the starter pack offer shown with them.
	public static IAPManagerBuyLife GameScreens()
	{
		GameManage game = Script<GameManage>("Game");
		game._gameWin = Child(game.gameObject, "GameWin");
		game._gameWin.SetActive(false);
		game._gameLose = Child(game.gameObject, "GameLose");
		game._gameLose.SetActive(false);
		// GameLost sits on an inactive object, so its Awake, which sets GameLost.instance, does
		// not run until the lose screen is shown.
		game._gameLose.AddComponent<GameLost>();
		IAPManagerBuyLife offer = Script<IAPManagerBuyLife>("StarterPackOffer", game.gameObject);
		offer.startPackPrice = Put<Text>(offer.gameObject, "startPackPrice");
		Buttons(offer.gameObject, "btnBuyStarterPack");
		// The offer's parent is still off, so this only sets the offer's flag. Its scripts wake
		// when Game is switched on next, right after GameManage's Awake, because an object's
		// components run before its children.
		offer.gameObject.SetActive(true);
		game.gameObject.SetActive(true);
		return offer;
	}

	public static IAPManagerStarterPack StarterPackPopup()
	{
		IAPManagerStarterPack popup = Script<IAPManagerStarterPack>("StarterPackPopup");
		popup.startPackPrice = Put<Text>(popup.gameObject, "startPackPrice");
		popup.gameObject.SetActive(true);
		return popup;
	}

	// The map's level popup, closed, under the map's canvas with its waves, the map tutorial and the Loading prefab.
	public static LevelScreen LevelPopup()
	{
		GameObject canvas = new GameObject("Canvas");
		TutorialMap tutorial = Script<TutorialMap>("TutorialMap", canvas);
		// Five steps, all inactive, so no step shows until SetStep picks one.
		tutorial.steps = new GameObject[5];
		for (int i = 0; i < tutorial.steps.Length; i++)
		{
			tutorial.steps[i] = Child(tutorial.gameObject, "step" + i);
			tutorial.steps[i].SetActive(false);
		}
		tutorial.gameObject.SetActive(true);
		// The waves are direct children of the canvas and are found there by name.
		GameObject[] waves = { Child(canvas, "wave0"), Child(canvas, "wave1"), Child(canvas, "wave2") };

		LevelScreen screen = Script<LevelScreen>("LevelScreen", canvas);
		GameObject popup = screen.gameObject;
		// txtLevel and wave are private serialized fields, so they are set by reflection.
		Engine.SetField(screen, "txtLevel", Put<Text>(popup, "txtLevel"));
		Engine.SetField(screen, "wave", waves);
		// The backdrop lives on the canvas, outside the popup, and stays disabled while the popup
		// is closed.
		screen.blue = Put<Image>(canvas, "blue");
		screen.blue.enabled = false;
		screen.buttonUpgrade = Child(popup, "buttonUpgrade");
		screen.lockUpgrade = Child(popup, "lockUpgrade");
		// Three star Images that have no sprite yet.
		screen.star = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			screen.star[i] = Put<Image>(popup, "star" + i).gameObject;
		}
		screen._FBFunctions = Put<GS.FBManager>(popup, "FBFunctions").gameObject;
		screen._FBFunctions.SetActive(false);
		screen.btnFacebook = Child(popup, "btnFacebook");
		screen.highScores = Child(popup, "highScores");
		screen.audio = popup.AddComponent<AudioSource>();
		// The closed popup waits off to the left at x = -1024.
		popup.transform.localPosition = new Vector3(-1024f, 0f, 0f);

		// The Loading prefab is built here and handed to Resources, which takes it and its child
		// out of the engine's objects. Frames therefore never start it and scene loads never
		// destroy it, while copies made by Instantiate are registered again.
		GameObject loading = new GameObject("Loading");
		Put<LoadingAnimation>(loading, "Animlogo");
		Resources.Add("Loading", loading);
		return screen;
	}

	public static Immortal SoundSwitch(AudioMixer mixer)
	{
		Immortal immortal = Script<Immortal>("Immortal");
		// _audioMixed is private, so it is set by reflection before Awake runs.
		Engine.SetField(immortal, "_audioMixed", mixer);
		immortal.gameObject.SetActive(true);
		return immortal;
	}

	public static ListOrder OrderSlot()
	{
		ListOrder order = Script<ListOrder>("ListOrder");
		order.gameObject.SetActive(true);
		return order;
	}
}
