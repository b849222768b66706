/*
 * Awake publishes the latest awakened lose screen as instance, and BackMap leaves for another
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLost : MonoBehaviour
{
	public static GameLost instance;

	void Awake()
	{
		instance = this;
	}

	// The map is scene 2.
	public void BackMap()
	{
		SceneManager.LoadScene(2);
	}
}
