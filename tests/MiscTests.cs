/*
 * Covers the smaller game systems. It checks beat timing and the objects that pulse or change
 * colour to the beat, how a sound category's volume reaches the sounds played in it, SaveGame's
 * range checks and what survives a save and reload, and the ScreenResolution arithmetic. It also
 * checks costume lookup after scene loads and the reminder notifications scheduled on pause. Every
 * test begins with TestHost.Fresh and builds its objects through EngineHost.Build, a registered
 * scene, or TestHost.Run on a game scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MiscTests
{
	static Material Neon()
	{
		// The Emissive override tag set to "True" marks this material as one the emissive
		// components take over. The plain material in the test below has no tag and stays
		// untouched.
		Material material = new Material(Shader.Find("Diffuse"));
		material.SetOverrideTag("Emissive", "True");
		return material;
	}

	// The documented example: 120 bpm with BeatFrequency 2 beats every 1 s.
	[Fact]
	public void BeatsComeEverySixtyOverBpmTimesBeatFrequency()
	{
		TestHost.Fresh();
		AudioTransform pin = null;
		EngineHost.Build(() =>
		{
			TrackChunkAudio song = new GameObject("Song").AddComponent<TrackChunkAudio>();
			song.bpm = 120f;
			// With a 600 s length, the song is still playing well past the 8 s this test runs.
			song.length = 600f;
			new GameObject("FrontendMusicManager").AddComponent<FrontendMusicManager>().m_songs = new[] { song };
			new GameObject("AudioEventController").AddComponent<AudioEventController>().BeatFrequency = 2;
			pin = new GameObject("Pin").AddComponent<AudioTransform>();
		});

		// Each beat pops the pin to beatScale, from where it eases back over one beat.
		List<float> beats = new List<float>();
		float lastScale = 1f;
		while (Time.time < 8f)
		{
			EngineHost.Step();
			float scale = pin.transform.localScale.x;
			// Between beats the scale only eases downward, so any rise bigger than float noise
			// marks a beat. The time recorded is the frame in which the rise was seen.
			if (scale > lastScale + 1E-4f)
			{
				beats.Add(Time.time);
			}
			lastScale = scale;
		}

		Assert.True(beats.Count >= 5, "beats: " + beats.Count);
		// The first gap is skipped. Every later gap must be 1 s within one frame plus 1 ms; if
		// frameTime were 1/60 s, that range would be about 0.982 s to 1.018 s.
		for (int i = 2; i < beats.Count; i++)
		{
			Assert.InRange(beats[i] - beats[i - 1], 1f - EngineHost.frameTime - 1E-3f, 1f + EngineHost.frameTime + 1E-3f);
		}
	}

	[Fact]
	public void BeatEventsWithoutTrackOrFrontendMusicStopWithAnError()
	{
		TestHost.Fresh();
		AudioEventController controller = null;
		EngineHost.Build(() => controller = new GameObject("AudioEventController").AddComponent<AudioEventController>());
		EngineHost.Step();

		// With no music source to follow, the controller disables itself during its first step and
		// logs the error checked below.
		Assert.False(controller.enabled);
		Assert.Contains(EngineHost.log, line => line.Contains("Could not find Track.inst or FrontendMusicManager for beat detection."));
	}

	[Fact]
	public void EmissivesShareOneControllerAndOneMaterialCopyPerKeyAfterEverySceneLoad()
	{
		TestHost.Fresh();
		Material neon = Neon();
		Material plain = new Material(Shader.Find("Diffuse"));
		Renderer[] lights = new Renderer[3];
		EngineHost.RegisterScene("Lights", () =>
		{
			for (int i = 0; i < lights.Length; i++)
			{
				GameObject go = new GameObject("Lights " + i);
				lights[i] = go.AddComponent<MeshRenderer>();
				lights[i].sharedMaterials = new[] { neon, plain };
				// Two lights use frequency 1 and one uses frequency 2, giving two distinct keys.
				go.AddComponent<AudioEventEmissive>().frequency = i < 2 ? 1 : 2;
			}
		});
		// The controller type is looked up by name in the game's assembly, and its live instances
		// are counted.
		Type controllerType = typeof(AudioEventEmissive).Assembly.GetType("AudioEventEmissiveController");

		for (int load = 0; load < 2; load++)
		{
			EngineHost.LoadScene("Lights");

			// There is one controller per frequency, 2 in all. Loading the scene a second time
			// must not leave extra controllers behind.
			Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(controllerType).Length);
			Material shared = lights[0].sharedMaterials[0];
			// The tagged slot is replaced by a copy. Lights with the same frequency share one
			// copy, a different frequency gets a different copy, and the untagged second slot
			// keeps the original material.
			Assert.NotSame(neon, shared);
			Assert.Same(shared, lights[1].sharedMaterials[0]);
			Assert.NotSame(shared, lights[2].sharedMaterials[0]);
			Assert.Same(plain, lights[2].sharedMaterials[1]);
		}
	}

	// The lights of the pickups kit step through their material's two tints, one a beat.
	[Fact]
	public void TheEmissiveColourCyclesThroughTheMaterialsTints()
	{
		TestHost.Fresh();
		TestHost.Run("Game", 0.1f);
		List<Color> colours = new List<Color>();
		while (Time.time < 4f)
		{
			EngineHost.Step();
			// The light is looked up again every step, and its colour is read from its shared
			// material.
			AudioEventEmissive lights = UnityEngine.Object.FindObjectOfType<AudioEventEmissive>();
			Color colour = lights.renderer.sharedMaterial.GetColor("_TintColorOn0");
			// Alpha is forced to 1 so that only RGB is compared: magenta (1, 0, 1) against cyan
			// (0, 1, 1).
			colour.a = 1f;
			// Only changes are recorded. At least 4 entries therefore means at least three
			// switches within 4 s, and the set check allows exactly those two colours.
			if (colours.Count == 0 || colours[colours.Count - 1] != colour)
			{
				colours.Add(colour);
			}
		}
		Assert.True(colours.Count >= 4, string.Join(", ", colours));
		Assert.Equal(new HashSet<Color> { Color.magenta, new Color(0f, 1f, 1f) }, new HashSet<Color>(colours));
	}

	// A volume set in the scene, and a later change, reach every sound played in the category.
	[Fact]
	public void ACategorysVolumeReachesEverySoundPlayedInIt()
	{
		TestHost.Fresh();
		AudioCategorySettings settings = new AudioCategorySettings();
		// The private field is written directly, the way loaded scene data would set it. The
		// volume setter is used later, at the change to 0.25.
		typeof(AudioCategorySettings).GetField("m_volume", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(settings, 0.5f);
		AudioManager manager = null;
		EngineHost.Build(() => manager = new GameObject("AudioManager").AddComponent<AudioManager>());
		manager.categorySettings = new[] { settings };
		AudioClip clip = AudioClip.Create("Hit", 44100, 1, 44100, false);
		Func<float> play = () =>
		{
			manager.Play(clip);
			// The last AudioSource found is taken to be the one this Play call just created, and
			// its volume is read.
			return UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Last().volume;
		};

		Assert.Equal(new[] { 0.5f, 0.5f }, new[] { play(), play() });
		settings.volume = 0.25f;
		Assert.Equal(new[] { 0.25f, 0.25f }, new[] { play(), play() });
	}

	[Theory]
	[InlineData(100, 3, 3)]
	[InlineData(7, 4, 0)]
	[InlineData(101, 2, -1)]
	public void GoalStarsKeepLevelsInZeroToHundredAndStarsInZeroToThree(int level, int stars, int readBack)
	{
		TestHost.Fresh();
		SaveGame.SetGoalStars(level, stars);

		Assert.Equal(readBack, SaveGame.GetGoalStars(level));
		// A stored value logs nothing. A rejected one logs a single SetGoalStars() line. Level 100
		// with 3 stars is kept. Level 7 with 4 stars is refused, so it reads 0. Level 101 is out
		// of range, so it reads -1.
		Assert.Equal(readBack == stars ? 0 : 1, EngineHost.log.Count(line => line.Contains("SetGoalStars(): ")));
	}

	[Theory]
	[InlineData(4, true)]
	[InlineData(5, false)]
	public void OnlyGatesOneToFourUnlock(int gate, bool unlocked)
	{
		TestHost.Fresh();
		SaveGame.UnlockGate(gate);
		Assert.Equal(unlocked, SaveGame.IsGateUnlocked(gate));
	}

	[Fact]
	public void SaveGameValuesSurviveAPlayerPrefsSaveAndReload()
	{
		TestHost.Fresh();
		SaveGame.SetRegularCurrencyNumber(1234);
		SaveGame.SetPremiumCurrencyNumber(56);
		SaveGame.AddShields(2);
		SaveGame.AddShields(3);
		// Shields add up to 2 + 3 - 1 = 4, and goal stars to 3 + 2 = 5. The high score of 400
		// comes after 900, so 900 stays.
		SaveGame.UseAShield();
		SaveGame.SetGoalStars(0, 3);
		SaveGame.SetGoalStars(1, 2);
		SaveGame.UnlockGate(2);
		SaveGame.SetHighScoreIfGreater(900);
		SaveGame.SetHighScoreIfGreater(400);
		SaveGame.SetCostume("PixelCostume");
		SaveGame.SetCostumeBought("PixelCostume");
		SaveGame.AddCostumeTokens("LindseyCostume1", 2);
		SaveGame.AddCostumeTokens("LindseyCostume1", 3);
		SaveGame.AddFeaturedArtistTokens(FeaturedArtist.TheLanterns, 4);
		// Generic gets no tokens (read back as 0 below), while TheLanterns keeps 4.
		SaveGame.AddFeaturedArtistTokens(FeaturedArtist.Generic, 4);
		SaveGame.SetLastStartupDateTime();
		SaveGame.SetCurrentLoginTimeToNow();
		SaveGame.MigrateCurrentToLastLoginTime();
		string lastLogin = SaveGame.GetLastLoginTime();
		SaveGame.SaveNow();

		// Drops the prefs from memory: everything below is read back from the file.
		EngineHost.Reset();

		Assert.Equal(1234, SaveGame.GetRegularCurrencyNumber());
		Assert.Equal(56, SaveGame.GetPremiumCurrencyNumber());
		Assert.Equal(4, SaveGame.GetShieldCount());
		Assert.Equal(5, SaveGame.GetTotalGoalStars());
		Assert.True(SaveGame.IsGateUnlocked(2));
		Assert.False(SaveGame.IsGateUnlocked(3));
		Assert.Equal(900, SaveGame.GetHighScore());
		Assert.Equal("PixelCostume", SaveGame.GetCostume());
		Assert.True(SaveGame.GetCostumeBought("PixelCostume"));
		Assert.False(SaveGame.GetCostumeBought("LindseyCostume1"));
		Assert.Equal(5, SaveGame.GetCostumeTokens("LindseyCostume1"));
		Assert.Equal(4, SaveGame.GetFeaturedArtistTokens(FeaturedArtist.TheLanterns));
		Assert.Equal(0, SaveGame.GetFeaturedArtistTokens(FeaturedArtist.Generic));
		Assert.Equal(DateTime.Today, SaveGame.GetLastStartupDateTime());
		Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\dZ$", lastLogin);
		Assert.Equal(lastLogin, SaveGame.GetLastLoginTime());

		// Reset goes back to fresh values: no stars, level 1, and no high score.
		SaveGame.Reset();
		Assert.Equal(0, SaveGame.GetTotalGoalStars());
		Assert.Equal(1, SaveGame.GetLevel());
		Assert.Equal(0, SaveGame.GetHighScore());
	}

	[Theory]
	[InlineData(1920, 1080, 440.58144f, 5f, 1115, 627)]
	[InlineData(720, 1280, 200f, 7.343f, 460, 819)]
	[InlineData(1920, 1080, 96f, 22.95f, 1920, 1080)]
	public void ScreenResolutionFollowsTheDocumentedExamples(int width, int height, float dpi, float inches, int reducedWidth, int reducedHeight)
	{
		TestHost.Fresh();
		EngineHost.screenWidth = width;
		EngineHost.screenHeight = height;
		EngineHost.screenDpi = dpi;

		Assert.Equal(width + "x" + height, ScreenResolution.GetResolutionString());
		// The physical size is the pixel diagonal divided by dpi. 1920x1080 has a diagonal of
		// about 2202.9 px, which is 5.0 in at 440.58 dpi and 22.95 in at 96 dpi. 720x1280 has
		// about 1468.6 px, which is 7.343 in at 200 dpi.
		Assert.Equal(inches, ScreenResolution.GetPhysicalScreenSize(), 2);
		Vector2 native = ScreenResolution.DpiToResolution(dpi);
		Assert.Equal(width, native.x, 1);
		Assert.Equal(height, native.y, 1);
		// DpiToResolution and GetDpiFromResolution must each undo the size calculation and give
		// back the starting pixels and dpi.
		Assert.Equal(dpi, ScreenResolution.GetDpiFromResolution(new Vector2(width, height), ScreenResolution.GetPhysicalScreenSize()), 2);

		// Capped at 256 dpi from 300 dpi up, else 128, and truncated to whole pixels; a screen
		// already below its cap keeps its resolution.
		ScreenResolution.AutoReduceResolutionLikePanDid();
		// Worked through: 256/440.58 is about 0.581, which turns 1920x1080 into 1115.6x627.5 and
		// then 1115x627. 128/200 = 0.64 turns 720x1280 into 460.8x819.2 and then 460x819. At 96
		// dpi the screen is already under 128, so it keeps 1920x1080.
		Assert.Equal(reducedWidth + "x" + reducedHeight, ScreenResolution.GetResolutionString());
	}

	[Fact]
	public void CostumeItemsAreFoundByPrefabNameAcrossSceneLoads()
	{
		TestHost.Fresh();
		TestHost.Run(Scenes.FrontendScene, 0.1f);
		CostumeItems.Instance.AddCostumeItem(new CostumeItem { PrefabFileName = "NewCostume" });
		// An item added at runtime is still there after the loader scene runs again.
		EngineHost.LoadScene("FrontendLoader");

		Assert.Equal("PixelCostume", CostumeItems.Instance.Find("PixelCostume").PrefabFileName);
		Assert.NotNull(CostumeItems.Instance.Find("NewCostume"));
		// The lookup is an exact match on PrefabFileName, so a name with an added space finds
		// nothing.
		Assert.Null(CostumeItems.Instance.Find("Pixel Costume"));
	}

	[Fact]
	public void PausingSchedulesOneReminderPerIntervalFromTheTemplates()
	{
		TestHost.Fresh();
		TestHost.Run(Scenes.FrontendScene, 0.1f);
		TestHost.Run(Scenes.FrontendScene, 0.1f);
		// Running the front end twice still leaves only one notifier.
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(PlayMeNotifier)));

		HashSet<string> texts = new HashSet<string>();
		for (int i = 0; i < 10; i++)
		{
			DateTime now = DateTime.Now;
			EngineHost.Pause(true);
			LocalNotification[] scheduled = NotificationServices.scheduledLocalNotifications;
			// Each pause schedules two reminders, 24 and 72 hours after now, rounded to hundredths
			// of an hour. Resuming cancels them all.
			Assert.Equal(new[] { 24.0, 72.0 }, scheduled.Select(n => Math.Round((n.fireDate - now).TotalHours, 2)));
			texts.UnionWith(scheduled.Select(n => n.alertBody));
			EngineHost.Pause(false);
			Assert.Empty(NotificationServices.scheduledLocalNotifications);
		}
		// Each reminder names one of the scene's artists or songs, through its template.
		string[] artists = { "The Lanterns", "Copper Sky", "Ninefold" }, songs = { "Night Drive", "Slow Signal", "Glass Highway" };
		Assert.All(texts, t => Assert.Contains(artists.Concat(songs), name => t.Contains(name)));
		string[] shoutouts = artists.Select(a => string.Format(Localization.Get("text_lowercase_notif_playme_artist"), a))
			.Concat(songs.Select(s => string.Format(Localization.Get("text_lowercase_notif_playme_song"), s))).ToArray();
		// Every text seen must be one of the six formatted shoutouts. Ten rounds are collected
		// because the text picked can change from one pause to the next.
		Assert.Subset(new HashSet<string>(shoutouts), texts);

		// With a featured artist the VIP text joins them.
		FeaturedArtistManager.inst.artists = new[] { new FeaturedArtistManager.ArtistInfo { artist = FeaturedArtist.TheLanterns, artistName = "The Lanterns" } };
		FeaturedArtistManager.inst.currentArtist = FeaturedArtist.TheLanterns;
		for (int i = 0; i < 10; i++)
		{
			EngineHost.Pause(true);
			texts.UnionWith(NotificationServices.scheduledLocalNotifications.Select(n => n.alertBody));
		}
		// With a featured artist set, the VIP text must appear at least once in ten pauses.
		Assert.Contains(Localization.Get("text_lowercase_notif_playme_vip"), texts);
	}
}
