/*
 * Checks two small components that SceneBuilder creates. Immortal switches the mixer's isSound
 * value between 0 and -80 and outlives scene loads. ListOrder registers itself as the instance and
 * clears checkCus when it is enabled again.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Xunit;

public class OtherTests : GameTest
{
	[Fact]
	public void SoundSwitchMutesUnmutesAndSurvivesSceneLoads()
	{
		AudioMixer mixer = new AudioMixer();
		Immortal immortal = SceneBuilder.SoundSwitch(mixer);
		float isSound;
		Assert.True(mixer.GetFloat("isSound", out isSound));
		Assert.Equal(0f, isSound);
		immortal.MuteSound();
		mixer.GetFloat("isSound", out isSound);
		Assert.Equal(-80f, isSound);
		immortal.UnmuteSound();
		mixer.GetFloat("isSound", out isSound);
		Assert.Equal(0f, isSound);

		// The scene load destroys the shared SoundManager but keeps the switch.
		SceneManager.LoadScene(3);
		Engine.Frame(0.05f);
		Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
		Assert.True(immortal);
		Assert.False(sound);
	}

	[Fact]
	public void OrderSlotRegistersAndResetsItsCheckWhenEnabledAgain()
	{
		ListOrder order = SceneBuilder.OrderSlot();
		Assert.Same(order, ListOrder.instance);
		order.checkCus = true;
		order.gameObject.SetActive(false);
		Assert.True(order.checkCus);
		order.gameObject.SetActive(true);
		Assert.False(order.checkCus);
	}
}
