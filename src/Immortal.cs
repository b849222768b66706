/*
 * Keeps an audio mixer's isSound parameter at 0 to unmute or -80 to mute, persisting across scene
 * loads.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Immortal : MonoBehaviour
{
	[SerializeField] private AudioMixer _audioMixed;
    float unmute = 0f;
    float mute = -80f;
    string sound = "isSound";
	public static Immortal instance = null;

	void OnEnable()
	{
		_audioMixed.SetFloat (sound, unmute);
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void MuteSound()
	{
		_audioMixed.SetFloat (sound, mute);
	}

	public void UnmuteSound()
	{
		_audioMixed.SetFloat (sound, unmute);
	}

}
