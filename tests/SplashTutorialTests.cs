using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class SplashTutorialTests
{
	[Fact]
	public void AFreshStartPlaysTheTutorialAndEndsInTheFrontEnd()
	{
		TestHost.Fresh();
		PlayGamesPlatform.achievementProgress.Remove(Achievements.m_achievementFinishedTutorial);
		TestHost.Run("SplashLoader", 0.1f);
		Assert.Equal("Tutorial", Application.loadedLevelName);
		Assert.True(Game.inst.IsInTutorialMode);

		// By 25 s the runner has passed the trigger that switches input off.
		EngineHost.Run(25f);
		Program.Apply("left");
		EngineHost.Run(1f);
		Assert.Equal(TrackLane.Center, Player.inst.GetCurrentLane());
		EngineHost.Run(8f);

		Assert.Contains("Popup text: Welcome! Swipe and jump to the beat. (4 s)", EngineHost.log);
		Assert.Contains("Popup text: Grab the roadie box for a surprise reward! (4 s)", EngineHost.log);
		Assert.Contains("Gesture hint: Tap", EngineHost.log);
		Assert.True(SaveGame.GetCompletedTutorial());
		Assert.Equal(3, SaveGame.GetGoalStars(0));
		Dictionary<string, object> runEnd = DeltaDNA.DDNA.RecordedEvents.Single(e => e.Key == "missionCompleted").Value;
		Assert.Equal("fade_out", runEnd["end_type"]);
		Assert.Equal(100.0, PlayGamesPlatform.achievementProgress[Achievements.m_achievementFinishedTutorial]);
		Assert.Equal(Scenes.FrontendScene, Application.loadedLevelName);
		Assert.False(Game.inst.IsInTutorialMode);
	}

	// Only a save with goal 0 three-starred and the asset pack at the data version skips the
	// tutorial (the fresh start above has neither); the front-end loader then shows its logo
	// before loading the front end.
	[Theory]
	[InlineData("4", "FrontendLoader")]
	[InlineData("3", "Tutorial")]
	public void TheSplashPicksTheFirstScene(string packVersion, string scene)
	{
		TestHost.Fresh();
		SaveGame.SetGoalStars(0, 3);
		string pack = Path.Combine(Application.persistentDataPath, "assetpack");
		Directory.CreateDirectory(pack);
		File.WriteAllText(Path.Combine(pack, Raven.Unity3d.VERSION_FILE_NAME), packVersion);

		TestHost.Run("SplashLoader", 0.5f);

		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Equal(scene == "Tutorial", Game.inst.IsInTutorialMode);
		if (scene == "FrontendLoader")
		{
			EngineHost.Run(1f);
			Assert.Equal(Scenes.FrontendScene, Application.loadedLevelName);
		}
	}
}
