/*
 * Shows one tutorial step at a time: SetStep activates that index and hides the others, so an
 * index out of range hides every step.
 */
using UnityEngine;

public class TutorialMap : MonoBehaviour
{
	public static TutorialMap instance;
	public GameObject[] steps;

	void Awake()
	{
		instance = this;
	}

	public void SetStep(int step)
	{
		for (int i = 0; i < steps.Length; i++)
		{
			steps[i].SetActive(i == step);
		}
	}
}
