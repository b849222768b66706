/*
 * Plays UI sounds through one wired AudioSource: each Sound method puts its clip on that source
 * and plays it, so a new sound replaces the one before. Awake sets the static instance.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public static SoundManager instance;
	public AudioSource audioSource;
	public AudioClip buttonClick;
	public AudioClip buttonClosed;
	public AudioClip buttonPlay;
	public AudioClip buyIAP;

	void Awake()
	{
		instance = this;
	}

	public void SoundButtonClick()
	{
		Play(buttonClick);
	}

	public void SoundButtonClosed()
	{
		Play(buttonClosed);
	}

	public void Sound_ButtonPlay()
	{
		Play(buttonPlay);
	}

	public void Sound_BuyIAP()
	{
		Play(buyIAP);
	}

	void Play(AudioClip clip)
	{
		audioSource.clip = clip;
		audioSource.Play();
	}
}
