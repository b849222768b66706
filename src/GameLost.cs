using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLost : MonoBehaviour
{
	public static GameLost intance;

	void Awake()
	{
		intance = this;
	}

	// The map is scene 2.
	public void BackMap()
	{
		SceneManager.LoadScene(2);
	}
}
