using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static, as Unity is: one test at a time, each on a fresh player.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
	protected readonly StringWriter log = new StringWriter();
	protected readonly SoundManager sound;

	protected GameTest()
	{
		Engine.Reset();
		StoreCatalog.Clear();
		FB.IsLoggedIn = false;
		Console.SetOut(log);
		sound = SceneBuilder.Services();
	}

	protected static string[] Texts(Text[] texts)
	{
		return texts.Select(text => text.text).ToArray();
	}
}
