using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in and the services keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from nothing: a new save folder, a reset engine with the example's scenes
/// registered, no Facebook user and no recorded events.
/// </summary>
public static class TestHost
{
	public static string Fresh()
	{
		string dir = Path.Combine(Path.GetTempPath(), "rr-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
		Environment.SetEnvironmentVariable("RAVEN_STORAGE_ROOT", null);
		EngineHost.Reset();
		FB.Logout();
		FB.SetFriends();
		DeltaDNA.DDNA.RecordedEvents.Clear();
		VelteNor.Analytics.Events.GenericEvent.sentEvents.Clear();
		Scenes.RegisterAll();
		return dir;
	}

	/// <summary>
	/// Loads the scene as the start does and runs the loop for that much game time.
	/// </summary>
	public static void Run(string scene, float seconds)
	{
		EngineHost.LoadScene(scene);
		EngineHost.Run(seconds);
	}
}
