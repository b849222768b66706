/*
 * Shows the saved heart count: updateHeart copies PlayerPrefs "Heart", or 0 if unset, into
 * txtHeart.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopBarMap : MonoBehaviour
{
	public static TopBarMap instance;
	public Text txtHeart;

	void Awake()
	{
		instance = this;
	}

	public void updateHeart()
	{
		txtHeart.text = PlayerPrefs.GetInt("Heart").ToString();
	}
}
