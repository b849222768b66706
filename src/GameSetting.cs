using MobileNativePopups;

public class GameSetting
{
	// The store's currency and localized prices as last known: 0-2 the gem packs, 3-5 the coin packs,
	// 6-8 the kitchen, restaurant and megachef packs, 9 the beginner pack, 10 the life upgrade.
	public static string IAP_Currency = "";
	public static string[] localPriceArray = new string[11];

	public static int Num_Levels = 1;
	public static int Round_Pan_Num = 1;
	public static int Dish_Bugger_Num = 1;
	public static int Square_Pan_Num = 1;
	public static int Dish_Hotdog_Num = 1;

	public static void showNoInternetPopup()
	{
		NativeDialog.Show("No internet", "Please check your connection and try again.");
	}
}
