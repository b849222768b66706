/// <summary>
/// A static flag that every script shares; it starts false.
/// </summary>
public class TutorialUpgrade
{
	public static bool isTutorial;
}
