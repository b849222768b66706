/*
 * Awake publishes the latest awakened instance, and GameWin switches on the win screen object that
 * the scene wired in.
 */
using UnityEngine;

public class GameManage : MonoBehaviour
{
	public static GameManage instance;
	public GameObject _gameWin;
	public GameObject _gameLose;

	void Awake()
	{
		instance = this;
	}

	public void GameWin()
	{
		_gameWin.SetActive(true);
	}
}
