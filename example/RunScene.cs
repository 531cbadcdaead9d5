/*
 * Builds the run scene in code: camera, track with its sequencers and sky, the player, the run
 * managers and the HUD. On the first build it also creates every asset the run loads through
 * Resources and registers it with EngineHost.RegisterResource: costume characters, clips,
 * materials, kits, one chunk per song, difficulty and scenery, and the tutorial chunk. The asset
 * builders nest inside each other. Item makes a pooled on-track prefab, Place puts an OnTrack
 * locator for it into a Kit, and Chunk bundles a list of kits with a timed song. BuildRunAssets
 * must finish before the track loads any chunk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The run scenes (Tutorial and the normal run) and the assets they load: character prefabs,
/// track chunks with their kits and on-track objects, clips and materials.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// Length of every kit along -z. Kit puts the floor midway and the end marker at -60, and Chunk
	/// divides the kits' total length by the chunk speed to time its song.
	/// </summary>
	const float KitLength = 60f;
	/// <summary>
	/// Three lanes wide. Full-width triggers (ramp, beat swipes, tutorial triggers) use it so the
	/// runner crosses them in any lane.
	/// </summary>
	const float TrackWidth = Track.LaneWidth * 3f;

	/// <summary>
	/// tutorial only picks the node mode and level when the managers are created here; the rest of
	/// the scene is the same for both runs.
	/// </summary>
	static void BuildRun(bool tutorial)
	{
		if (BuildManagers())
		{
			// Started directly: enter as the splash (tutorial) or the map (first goal) would.
			Game.inst.nodeMode = tutorial ? Game.NodeMode.Tutorial : Game.NodeMode.Normal;
			// Level 0 is the tutorial, 1 the first goal of a normal run.
			GoalManager.inst.currentLevel = tutorial ? 0 : 1;
		}
		// The tutorial chunk is the last resource BuildRunAssets registers, so finding it means
		// every run asset already exists, and a second build of the scene reuses them instead of
		// registering them again.
		if (Resources.Load(GameMode.TutorialChunkPath) == null)
		{
			BuildRunAssets();
		}

		// The camera starts 4 up and 8 along +z, the opposite way from the kits, which run down
		// -z.
		GameObject cameraObject = Make("Main Camera", null, 0f, 4f, 8f);
		// Unity's Camera.main finds the camera by this tag.
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<FollowCameraController>();
		cameraObject.AddComponent<CameraFade>();
		// ShieldPowerup and Enemy are internal to the game's assembly, so they are added by name. The
		// shield overlay sits under the main camera, so it follows the view.
		Make("Shield", cameraObject.transform).AddComponent("ShieldPowerup");

		Track track = Make<Track>("Track");
		track.gameObject.AddComponent<AudioSource>();
		track.genericTransitionKit = Kit("Generic Transition");
		// Two Easy entries followed by two Medium ones.
		track.difficultyProgression = new List<TrackChunkDifficulty> { TrackChunkDifficulty.Easy, TrackChunkDifficulty.Easy, TrackChunkDifficulty.Medium, TrackChunkDifficulty.Medium };
		track.spawnAnimationDistances = new List<float> { 25f, 40f };
		// Each sequencer is its own prefab from Sequence, with its own In, Out and Sweep clips.
		track.introOutroSequencers = new List<Sequencer> { Sequence("Outro A"), Sequence("Outro B") };
		track.crossfadeSequencers = new List<Sequencer> { Sequence("Crossfade A"), Sequence("Crossfade B") };
		// The sky sits 400 along -z, far ahead down the track.
		track.m_CustomSkyScript = Make<CustomSky>("Sky", null, 0f, 0f, -400f);
		track.m_CustomSkyScript.gameObject.AddComponent<MeshRenderer>().sharedMaterial = Mat("Sky");
		track.m_CustomSkyScript.sceneryColors = new Color[] { new Color(1f, 0.6f, 0.8f), new Color(0.9f, 0.4f, 0.2f), Color.white, new Color(0.1f, 0.9f, 1f), new Color(0.5f, 1f, 0.4f) };
		Make<AudioTransform>("Speaker", track.transform, 9f, 0f, -20f);

		BuildPlayer();

		Make<StatsManager>("StatsManager");
		Make<AudioManager>("AudioManager").categorySettings = new AudioCategorySettings[] { new AudioCategorySettings(), new AudioCategorySettings(), new AudioCategorySettings(), new AudioCategorySettings() };
		Make<SpawnAnimationManager>("SpawnAnimationManager");
		Make<RoadieBoxManager>("RoadieBoxManager");
		// Makes Play Games the platform that the run's achievements (finished tutorial, beat-swipe streak) reach.
		Make<Achievements>("Achievements");
		Make<AudioEventController>("AudioEventController");
		Make<DeleteWhenRunStarts>("Tap To Start");

		// HUD root: every chyron, menu and popup below is parented under it.
		GameObject hud = Make("HUD");
		track.chyronControllerRight = Chyron("Chyron", hud.transform, true);
		// The pause menu and the game-over screen start inactive, and their chyrons are built
		// under them with popup off.
		GameObject pause = Inactive(Make("PauseMenu", hud.transform));
		track.chyronControllerPauseMenu = Chyron("Chyron", pause.transform, false);
		GameOverButton gameOver = Make<GameOverButton>("GameOverButton", hud.transform);
		// The button keeps a reference to the inactive screen it belongs to.
		gameOver.gameOverScreen = Inactive(Make("GameOverScreen", hud.transform));
		track.chyronControllerGameOverScreen = Chyron("Chyron", gameOver.gameOverScreen.transform, false);
		ResumeGame resume = Make<ResumeGame>("ResumeGame", hud.transform);
		resume.countdownLabel = Label("Countdown", resume.transform);
		// The popup's label is a sibling under the HUD, not a child of the PopupText object.
		Make<InGamePopupText>("PopupText", hud.transform).label = Label("Text", hud.transform);
		TutorialGestureController gestures = Make<TutorialGestureController>("Gestures", hud.transform);
		gestures.gestureHints = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			// Hint i is named after the GestureTypes value i, so the array index and the gesture
			// value match for values 0 to 4.
			gestures.gestureHints[i] = Make(((PickupPopupTouchGesture.GestureTypes)i).ToString(), gestures.transform);
		}
	}

	// Only the HUD's chyron pops up; the pause and game-over screens show theirs with the screen.
	static ChyronController Chyron(string name, Transform parent, bool popup)
	{
		ChyronController chyron = Make<ChyronController>(name, parent);
		Transform labels = chyron.transform;
		// With popup, the labels and album art go under a Popup child stored as popupRoot; without
		// it, they sit directly on the chyron.
		if (popup)
		{
			chyron.popupRoot = Make("Popup", chyron.transform);
			labels = chyron.popupRoot.transform;
		}
		chyron.artistLabel = Label("Artist", labels);
		chyron.titleLabel = Label("Title", labels);
		chyron.albumArtTexture = Make<UITexture>("AlbumArt", labels);
		return chyron;
	}

	static Sequencer Sequence(string name)
	{
		// Builds a sequencer prefab named name with three 4-second clips whose names add In, Out
		// or Sweep, e.g. "Outro A In".
		Sequencer sequencer = EngineHost.Prefab(name).AddComponent<Sequencer>();
		sequencer.introClip = Clip(name + " In", 4f);
		sequencer.outroClip = Clip(name + " Out", 4f);
		sequencer.transitionClip = Clip(name + " Sweep", 4f);
		return sequencer;
	}

	// ---- the runner

	static void BuildPlayer()
	{
		// The player root carries a Rigidbody, GravityPhysics and the audio and event components,
		// and Player is added after them.
		GameObject go = Make("Player");
		go.AddComponent<Rigidbody>();
		go.AddComponent<AudioSource>();
		go.AddComponent<MecanimEventEmitter>();
		go.AddComponent<GravityPhysics>();
		Player player = go.AddComponent<Player>();

		// The gliding and boombox bodies are separate prefabs built by Character, the same way as
		// the costume prefabs registered in BuildRunAssets.
		player.characterGlidingPrefab = Character("RunnerGliding");
		player.characterBoomBoxPrefab = Character("RunnerBoombox");
		player.runAnimationClips = new AnimationClip[] { Anim("Run"), Anim("Run_Dance") };
		player.sonicBoomExplodeEffect = Effect("SonicBoom", 1f);
		player.m_audioDeathSmackIntoScreen = Clip("Death_Smack", 1f);
		player.m_audioDeathNoSmackIntoScreen = Clip("Death_NoSmack", 1f);
		// Each Sound is a child AudioEffect with a half-second clip of the same name.
		player.m_audioEffectJump = Sound("Jump", go.transform);
		player.m_audioEffectSwipe = Sound("Swipe", go.transform);
		player.m_audioEffectBeatSwipePass = Sound("BeatSwipe_Pass", go.transform);
		player.m_audioEffectBeatSwipeFail = Sound("BeatSwipe_Fail", go.transform);
		player.m_audioEffectGlidingStart = Sound("Glide_Start", go.transform);
		player.m_audioEffectGlidingLoop = Sound("Glide_Loop", go.transform);
		player.m_audioEffectGlidingStop = Sound("Glide_Stop", go.transform);
		// Locators with lifetime 1 play a one-second effect. CoinStream and Shield use 0, so their
		// effects stay until stopped.
		player.m_effectCoinPickup = Locator("CoinPickup", go.transform, 1f);
		player.m_effectCoinStream = Locator("CoinStream", go.transform, 0f);
		player.m_effectCoinStreamEnd = Locator("CoinStreamEnd", go.transform, 1f);
		player.m_effectCoinStreamHitNode = Locator("CoinStreamHitNode", go.transform, 1f);
		player.m_effectShield = Locator("Shield", go.transform, 0f);

		CostumeTrail trail = EngineHost.Prefab("Sparkle Trail").AddComponent<CostumeTrail>();
		trail.MatchCostumeName = "Default";
		trail.AttachToRightHand = true;
		trail.AttachToLeftFoot = true;
		// The trail prefab is the only entry in PFXTrails.
		player.PFXTrails = new List<GameObject> { trail.gameObject };

		// The shadow projector sits 5 above the runner's origin.
		Make<Projector>("Shadow", go.transform, 0f, 5f, 0f).material = Mat("Shadow");
		// Jump-over volume under the feet, slide-under volume over the head.
		GameObject jumpOver = Make("JumpOver", go.transform);
		// Centred 1 below the origin and 1.5 tall, the trigger spans y -1.75 to -0.25.
		Box(jumpOver, new Vector3(0f, -1f, 0f), new Vector3(1f, 1.5f, 1f), true);
		jumpOver.AddComponent<JumpOverCollider>();
		GameObject slideUnder = Make("SlideUnder", go.transform);
		// Centred at 2.75 and 0.5 tall, the trigger spans y 2.5 to 3.0, just above the 2-high
		// capsule Character builds.
		Box(slideUnder, new Vector3(0f, 2.75f, 0f), new Vector3(1f, 0.5f, 1f), true);
		slideUnder.AddComponent<SlideUnderCollider>();
	}

	/// <summary>
	/// A character body: costume view with its bones, animator (controller with the run clips,
	/// three layers) and the capsule on the Player layer that meets the track's triggers.
	/// </summary>
	static GameObject Character(string name)
	{
		GameObject prefab = EngineHost.Prefab(name);
		CharacterCostumeView view = prefab.AddComponent<CharacterCostumeView>();
		// Hands sit at x ±0.4 and height 1.2, and feet at x ±0.2 on the ground. The body material
		// is named after the prefab.
		view.handLeft = Make("HandL", prefab.transform, 0.4f, 1.2f).transform;
		view.handRight = Make("HandR", prefab.transform, -0.4f, 1.2f).transform;
		view.footLeft = Make("FootL", prefab.transform, 0.2f).transform;
		view.footRight = Make("FootR", prefab.transform, -0.2f).transform;
		Make<MeshRenderer>("Body", prefab.transform, 0f, 1f).sharedMaterial = Mat(name);

		Animator animator = prefab.AddComponent<Animator>();
		// Each character gets a new empty controller named Runner and a new Avatar. The clips
		// themselves are handed to Player separately.
		RuntimeAnimatorController controller = new RuntimeAnimatorController();
		controller.name = "Runner";
		animator.runtimeAnimatorController = controller;
		animator.avatar = new Avatar();
		animator.layerCount = 3;

		CapsuleCollider capsule = Make<CapsuleCollider>("Capsule", prefab.transform);
		capsule.gameObject.layer = (int)Layer.Player;
		// With centre 1, height 2 and radius 0.5, the capsule spans y 0 to 2.
		capsule.center = new Vector3(0f, 1f, 0f);
		capsule.height = 2f;
		capsule.radius = 0.5f;
		return prefab;
	}

	static AnimationClip Anim(string name)
	{
		// An empty clip that only its name tells apart.
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		return clip;
	}

	static AudioEffect Sound(string name, Transform parent)
	{
		AudioEffect effect = Make<AudioEffect>(name, parent);
		// The clip has the AudioEffect's own name and lasts half a second.
		effect.clip = Clip(name, 0.5f);
		return effect;
	}

	/// <summary>
	/// A particle effect prefab; lifetime 0 keeps it until it is stopped.
	/// </summary>
	static GameObject Effect(string name, float lifetime)
	{
		// The prefab name gets " FX" appended, e.g. Effect("SonicBoom", 1f) builds "SonicBoom FX".
		GameObject prefab = EngineHost.Prefab(name + " FX");
		prefab.AddComponent<Effect>().lifetime = lifetime;
		return prefab;
	}

	static EffectLocator Locator(string name, Transform parent, float lifetime)
	{
		// The locator sits 1 above its parent, and each call builds its own effect prefab.
		EffectLocator locator = Make<EffectLocator>(name, parent, 0f, 1f);
		locator.effectPrefab = Effect(name, lifetime);
		return locator;
	}

	// ---- assets loaded through Resources

	static void BuildRunAssets()
	{
		foreach (string costume in new string[] { "DefaultRunner", "PixelCostume", "LindseyCostume1" })
		{
			// Each costume becomes a Character prefab under CharacterCostumeView.CharacterPath
			// plus its name.
			EngineHost.RegisterResource(CharacterCostumeView.CharacterPath + costume, Character(costume));
		}
		foreach (string clip in new string[] { "Dash_Boost_Impact_1", "Dash_Boost_Impact_2", "Dash_Boost_Impact_3", "Dash_CStream_Start", "Dash_CStream_Success", "Dash_CStream_Fail" })
		{
			// Six one-second dash clips under AudioManager.ClipPath.
			EngineHost.RegisterResource(AudioManager.ClipPath + clip, Clip(clip, 1f));
		}
		EngineHost.RegisterResource("Materials/CoinStreamLine", Mat("CoinStreamLine"));
		EngineHost.RegisterResource("Materials/CoinStreamLineOverlay", Mat("CoinStreamLineOverlay"));
		// Lifetime 0, so the flare stays until stopped.
		EngineHost.RegisterResource("Prefabs/CoinStreamFlare", Effect("CoinStreamFlare", 0f));
		EngineHost.RegisterResource("Prefabs/PinkOnTrack", Item<OnTrackPrefab>("PinkOnTrack", 0f, 0f));

		// On-track objects, each a pooled prefab placed by an OnTrack locator in a kit.
		Component ring = Item<MusicRingPickup>("MusicRing", 1f, 1.5f);
		// Pickups sit 1 high with a 1.5-wide trigger box.
		Component diamond = Item<DiamondPickup>("Diamond", 1f, 1.5f);
		Component themed = Item<ThemedPickup>("ThemedPickup", 1f, 1.5f);
		Component doubler = Item<MultiplierDoublerPickup>("MultiplierDoubler", 1f, 1.5f);
		Component roadieBox = Item<RoadieBoxPickup>("RoadieBox", 1f, 1.5f);
		// The glider hangs high: a ramp's forced jump carries the runner up into it.
		Component glider = Item<GliderPickup>("Glider", 6.5f, 1.5f);
		// The ramp trigger sits at height 0 across all three lanes, so the runner cannot go around
		// it.
		Component ramp = Item<JumpTrigger>("Ramp", 0f, TrackWidth);
		((JumpTrigger)ramp).jumpHeight = 6f;
		((JumpTrigger)ramp).jumpTime = 0.6f;
		Component glideRing = Item<MusicRingPickup>("GlideRing", 1f, 1.5f);
		// GlideRing is a second MusicRingPickup prefab, separate from ring, that carries a
		// GlidingTargetPositioner child.
		Make<GlidingTargetPositioner>("Target", glideRing.transform);
		Component[] beatSwipes = new Component[5];
		for (int i = 0; i < 5; i++)
		{
			// beatSwipes is indexed by the Direction value, and the kits below read it back with
			// (int)Direction.
			beatSwipes[i] = BeatSwipePrefab((BeatSwipe.Direction)i);
		}

		Component car = Item<Vehicle>("Car", 1f, 0f);
		// Width 0 gives the car no trigger from Item. It gets a solid 2.5 by 2 by 4 box instead.
		Box(car.gameObject, Vector3.zero, new Vector3(2.5f, 2f, 4f), false);
		((Vehicle)car).speed = 10f;
		((Vehicle)car).direction = Vehicle.Direction.Back;
		Component enemy = Item<Animator>("Enemy", 1f, 0f);
		// The 12-long trigger is centred 6 along +z, so it spans z 0 to 12, the side that a runner
		// moving down -z reaches first.
		Box(enemy.gameObject, new Vector3(0f, 0f, 6f), new Vector3(3f, 2.5f, 12f), true);
		enemy.gameObject.AddComponent<EffectLocator>().effectPrefab = Effect("EnemyFire", 1f);
		// The 3-unit m_bounds is smaller than the 12-long trigger.
		Set(enemy.gameObject.AddComponent("Enemy"), "m_bounds", new Bounds(Vector3.zero, new Vector3(3f, 3f, 3f)));
		Component bar = Item<Slide>("SlideBar", 2f, 0f);
		bar.gameObject.layer = 16;
		// Scaled 4 on x, the bar stretches across the lanes at height 2.
		bar.transform.localScale = new Vector3(4f, 1f, 1f);
		bar.gameObject.AddComponent<MeshCollider>();
		PhysicsMaterialMesh mesh = bar.gameObject.AddComponent<PhysicsMaterialMesh>();
		mesh.meshCollider = bar.GetComponent<MeshCollider>();
		// The single material index is Death, and Set also hands the same PhysicsMaterialMesh to
		// the Slide.
		mesh.materialIndices = new byte[] { (byte)PlatformPhysicsMaterial.Death };
		Set(bar, "m_physicalsMaterialMesh", mesh);
		Component billboard = Item<OnTrackPrefab>("Billboard", 0f, 0f);
		// The sign is a SpawnAnimation child 2 above the billboard.
		Make<SpawnAnimation>("Sign", billboard.transform, 0f, 2f).gameObject.AddComponent<MeshRenderer>().sharedMaterial = Mat("Sign");

		TrackKit pickups = Kit("Kit Pickups");
		// Side walls (layer 27) beside the far lanes along part of this kit, 4.5 high: only here does a
		// swipe past an outer lane reach the far lane.
		foreach (float side in new float[] { -1f, 1f })
		{
			// x is ±(2 × LaneWidth + 0.85). y 2.25 is half the 4.5 height. Centred at -30 and 40
			// long, each wall covers z -10 to -50 of the 60-long kit.
			GameObject wall = Make("Side Wall", pickups.transform, side * (Track.LaneWidth * 2f + 0.85f), 2.25f, -30f);
			wall.layer = 27;
			Box(wall, Vector3.zero, new Vector3(0.5f, 4.5f, 40f), false);
		}
		OnTrackGroup arc = Make<OnTrackGroup>("Coin Arc", pickups.transform);
		arc.arc = true;
		arc.rotateYDelta = 30f;
		for (int i = 0; i < 5; i++)
		{
			// Rings at 8, 10, 12, 14 and 16 sit under the arc group, not directly under the kit.
			Place(arc.transform, ring, 8f + 2f * i);
		}
		Place(pickups.transform, diamond, 24f);
		Place(pickups.transform, themed, 30f);
		Place(pickups.transform, doubler, 36f);
		Place(pickups.transform, roadieBox, 42f);
		Place(pickups.transform, ring, 50f);
		// The lights at x 9, y 3, mid-kit, use the emissive material.
		Make<AudioEventEmissive>("Lights", pickups.transform, 9f, 3f, -30f).gameObject.AddComponent<MeshRenderer>().sharedMaterial = EmissiveMat();

		TrackKit stream = Kit("Kit Stream");
		// Passing typeof(CoinStreamOnTrack) makes Place add that locator type instead of OnTrack,
		// which is why the cast holds.
		CoinStreamOnTrack coinStream = (CoinStreamOnTrack)Place(stream.transform, CoinStreamNode(), 6f, typeof(CoinStreamOnTrack));
		// Four nodes, spaced 10 apart down -z.
		coinStream.nodes = new List<MultiCoinStreamNode> { new MultiCoinStreamNode(Vector3.zero), new MultiCoinStreamNode(new Vector3(0f, 0f, -10f)), new MultiCoinStreamNode(new Vector3(0f, 0f, -20f)), new MultiCoinStreamNode(new Vector3(0f, 0f, -30f)) };
		Place(stream.transform, beatSwipes[(int)BeatSwipe.Direction.Up], 46f);
		Place(stream.transform, billboard, 56f);

		TrackKit hazards = Kit("Kit Hazards");
		// The ramp at 12 comes before the glider at 20, so its forced jump leads into the glider.
		Place(hazards.transform, car, 8f);
		Place(hazards.transform, ramp, 12f);
		Place(hazards.transform, glider, 20f);
		Place(hazards.transform, glideRing, 32f);
		Place(hazards.transform, bar, 42f);
		Place(hazards.transform, enemy, 54f);

		TrackKit transition = Kit("Transition");
		// Boomboxes throw the runner from one to the next: centre, left lane, centre.
		Boombox[] boomboxes = new Boombox[3];
		for (int i = 0; i < boomboxes.Length; i++)
		{
			// Boombox 0 is at z -10, 1 at x LaneWidth and z -25, and 2 at z -40. Each has a 2 by 1
			// by 2 trigger.
			boomboxes[i] = Make<Boombox>("Boombox " + i, transition.transform, i == 1 ? Track.LaneWidth : 0f, 0.5f, -10f - 15f * i);
			Box(boomboxes[i].gameObject, Vector3.zero, new Vector3(2f, 1f, 2f), true);
			if (i > 0)
			{
				// The chain runs 0 → 1 → 2, and the last boombox gets no next here.
				boomboxes[i - 1].next = boomboxes[i];
			}
		}
		// Three kits twice, so every normal chunk is 6 × 60 = 360 long.
		List<TrackKit> kits = new List<TrackKit> { pickups, stream, hazards, pickups, stream, hazards };

		// One chunk prefab per song, difficulty and scenery of the chunk list, where GameMode
		// loads them.
		TextAsset list = Resources.Load(GameMode.ChunkRootPath + "ChunkList") as TextAsset;
		HashSet<string> songs = new HashSet<string>();
		using (StringReader reader = new StringReader(list.text))
		{
			// The chunk list must be present. Its first line is the entry count, and each
			// following line is one ChunkMetaData entry.
			int count = int.Parse(reader.ReadLine());
			for (int i = 0; i < count; i++)
			{
				ChunkMetaData entry = new ChunkMetaData(reader.ReadLine());
				// Repeated "Artist - Song" lines are skipped, so each song builds its prefabs once
				// however many lines name it.
				if (!songs.Add(entry.Artist + " - " + entry.Song))
				{
					continue;
				}
				// bpm cycles with the number of distinct songs so far: 1st 110, 2nd 120, 3rd 130,
				// 4th 100, 5th 110 again.
				float bpm = 100f + 10f * (songs.Count % 4);
				foreach (TrackChunkDifficulty difficulty in Enum.GetValues(typeof(TrackChunkDifficulty)))
				{
					foreach (ChunkScenery scenery in Enum.GetValues(typeof(ChunkScenery)))
					{
						// The ChunkMetaData built for each difficulty and scenery supplies the
						// Filename that names both the prefab and its path under ChunkRootPath.
						ChunkMetaData meta = new ChunkMetaData(string.Empty, entry.Artist, entry.Song, difficulty, scenery);
						// Every chunk of every song shares the same kit prefabs and transition
						// kit.
						EngineHost.RegisterResource(GameMode.ChunkRootPath + meta.Filename, Chunk(meta.Filename, kits, transition, difficulty, scenery, entry.Artist, entry.Song, bpm));
					}
				}
			}
		}

		// The tutorial: a hint, a gesture and a matching beat swipe for each move, rewards, then
		// input off and the fade out that ends it.
		Component Trigger<T>(string name) where T : Component
		{
			// Each tutorial trigger is a new prefab 1 high with a trigger across the whole track.
			return Item<T>(name, 1f, TrackWidth);
		}
		Component Gesture(PickupPopupTouchGesture.GestureTypes type)
		{
			Component gesture = Trigger<PickupPopupTouchGesture>("Gesture " + type);
			((PickupPopupTouchGesture)gesture).m_GestureType = type;
			return gesture;
		}
		Component Text<T>(string key) where T : PickupPopupText
		{
			T text = (T)Trigger<T>(key);
			// The text is the key itself, shown for 4 seconds.
			text.m_TextString = key;
			text.m_OnScreenDuration = 4f;
			return text;
		}

		TrackKit swipes = Kit("Tutorial Swipes");
		Place(swipes.transform, Text<PickupPopupText>("text_tutorial_welcome"), 6f);
		// Each move's hint comes 12 before its beat swipe: Left 14 then 26, Right 40 then 52.
		Place(swipes.transform, Gesture(PickupPopupTouchGesture.GestureTypes.Left), 14f);
		Place(swipes.transform, beatSwipes[(int)BeatSwipe.Direction.Left], 26f);
		Place(swipes.transform, Gesture(PickupPopupTouchGesture.GestureTypes.Right), 40f);
		Place(swipes.transform, beatSwipes[(int)BeatSwipe.Direction.Right], 52f);

		TrackKit moves = Kit("Tutorial Moves");
		// Up 6 then 18, Down 32 then 44. The Tap hint at 52 is followed by its beat swipe at the
		// start of the rewards kit.
		Place(moves.transform, Gesture(PickupPopupTouchGesture.GestureTypes.Up), 6f);
		Place(moves.transform, beatSwipes[(int)BeatSwipe.Direction.Up], 18f);
		Place(moves.transform, Gesture(PickupPopupTouchGesture.GestureTypes.Down), 32f);
		Place(moves.transform, beatSwipes[(int)BeatSwipe.Direction.Down], 44f);
		Place(moves.transform, Gesture(PickupPopupTouchGesture.GestureTypes.Tap), 52f);

		TrackKit rewards = Kit("Tutorial Rewards");
		Place(rewards.transform, beatSwipes[(int)BeatSwipe.Direction.Tap], 4f);
		Place(rewards.transform, Text<PickupPopupText>("text_tutorial_collect"), 14f);
		Place(rewards.transform, ring, 20f);
		Place(rewards.transform, ring, 24f);
		Place(rewards.transform, diamond, 30f);
		Place(rewards.transform, Text<PickupPopupTextTutorialRoadieBoxReward>("text_tutorial_roadiebox"), 38f);
		Place(rewards.transform, roadieBox, 46f);

		TrackKit end = Kit("Tutorial End");
		// Input goes off at 10, so the runner coasts the last 30 before the fade at 40.
		Place(end.transform, Trigger<PickupDisablePlayerInput>("DisableInput"), 10f);
		Place(end.transform, Trigger<PickupFadeOutAndQuit>("FadeOutAndQuit"), 40f);

		// Eight kits at Easy speed 18 give 480 / 18 ≈ 26.7 seconds of song plus one bar at 120
		// bpm, with a separate tutorial transition kit.
		EngineHost.RegisterResource(GameMode.TutorialChunkPath, Chunk("Tutorial", new List<TrackKit> { swipes, pickups, moves, stream, rewards, pickups, stream, end }, Kit("Tutorial Transition"), TrackChunkDifficulty.Easy, ChunkScenery.BF, "House Band", "Tutorial", 120f));
	}

	static TrackChunk Chunk(string name, List<TrackKit> kits, TrackKit transitionKit, TrackChunkDifficulty difficulty, ChunkScenery scenery, string artist, string title, float bpm)
	{
		GameObject prefab = EngineHost.Prefab(name);
		TrackChunk chunk = prefab.AddComponent<TrackChunk>();
		// The list is copied, so each chunk holds its own list even though callers pass the same
		// kits list.
		chunk.kits = new List<TrackKit>(kits);
		chunk.transitionKit = transitionKit;
		chunk.difficulty = difficulty;
		chunk.scenery = scenery;
		// Easy runs at 18, Medium at 21, and any other difficulty at 24.
		chunk.playerSpeed = difficulty == TrackChunkDifficulty.Easy ? 18f : difficulty == TrackChunkDifficulty.Medium ? 21f : 24f;

		// The song lasts as long as its kits take at the chunk's speed, plus the final bar that
		// overlaps the next song.
		TrackChunkAudio audio = prefab.AddComponent<TrackChunkAudio>();
		audio.artist = artist;
		audio.title = title;
		audio.bpm = bpm;
		// Six kits at Medium give 360 / 21 ≈ 17.1 seconds, plus one bar of Sequencer.BeatsPerBar
		// beats at the song's bpm.
		audio.length = kits.Count * KitLength / chunk.playerSpeed + Sequencer.BeatsPerBar * 60f / bpm;
		audio.audioClip = Clip(artist + " - " + title, audio.length);
		audio.echoAudioClip = Clip(title + " Echo", 4f);
		// The album art is a blank 128 by 128 texture named after the title.
		audio.albumArtTexture = new Texture2D(128, 128) { name = title };
		chunk.chunkAudio = audio;
		return chunk;
	}

	/// <summary>
	/// A straight kit KitLength long down -z, with a rigidbody so that its own objects do
	/// not trigger each other.
	/// </summary>
	static TrackKit Kit(string name)
	{
		GameObject prefab = EngineHost.Prefab(name);
		TrackKit kit = prefab.AddComponent<TrackKit>();
		prefab.AddComponent<Rigidbody>();
		// The floor is centred midway, at -30.
		Make<MeshRenderer>("Floor", prefab.transform, 0f, 0f, -KitLength * 0.5f).sharedMaterial = Mat("Floor");
		// endTransform marks the far end at -60.
		kit.endTransform = Make("End", prefab.transform, 0f, 0f, -KitLength).transform;
		return kit;
	}

	/// <summary>
	/// A pooled on-track prefab carrying T, at height y, with a trigger box width wide (none for 0);
	/// returns T.
	/// </summary>
	static Component Item<T>(string name, float y, float width) where T : Component
	{
		GameObject prefab = EngineHost.Prefab(name);
		// The prefab's own local position lifts the item to y.
		prefab.transform.localPosition = new Vector3(0f, y, 0f);
		// Each item gets its own new Pool.
		prefab.AddComponent<OnTrackPrefab>().pool = new Pool();
		prefab.AddComponent<MeshRenderer>().sharedMaterial = Mat(name);
		// For width 0 or less there is no box. Otherwise the box is 1.5 high and 1.5 deep.
		if (width > 0f)
		{
			Box(prefab, Vector3.zero, new Vector3(width, 1.5f, 1.5f), true);
		}
		// When T is OnTrackPrefab, the component added above is returned instead of a second one
		// being added.
		return prefab.GetComponent<T>() ?? prefab.AddComponent<T>();
	}

	/// <summary>
	/// An OnTrack locator z along the kit (centre lane) that lays out the item when the runner
	/// comes near.
	/// </summary>
	static OnTrack Place(Transform parent, Component item, float z, Type type = null)
	{
		// The locator is named after the item and sits at -z, e.g. z 24 puts it at -24.
		OnTrack onTrack = (OnTrack)Make(item.name, parent, 0f, 0f, -z).AddComponent(type ?? typeof(OnTrack));
		// The locator's m_prefab is the item's OnTrackPrefab, so one pooled item can be placed by
		// many locators.
		Set(onTrack, "m_prefab", item.GetComponent<OnTrackPrefab>());
		return onTrack;
	}

	static Component BeatSwipePrefab(BeatSwipe.Direction direction)
	{
		BeatSwipe swipe = (BeatSwipe)Item<BeatSwipe>("BeatSwipe " + direction, 0f, 0f);
		// Width 0 skips Item's box. This full-width box is 3 high, centred at 1 (y -0.5 to 2.5),
		// and 8 deep.
		Box(swipe.gameObject, new Vector3(0f, 1f, 0f), new Vector3(TrackWidth, 3f, 8f), true);
		swipe.direction = direction;
		swipe.m_arrow = Make<MeshRenderer>("Arrow", swipe.transform, 0f, 2f).transform;
		swipe.m_arrow.GetComponent<MeshRenderer>().sharedMaterial = Mat("Arrow " + direction);
		swipe.m_successEffect = Locator("Success", swipe.transform, 1f);
		swipe.m_failEffect = Locator("Fail", swipe.transform, 1f);
		// One pad is built for "OnSuccess" and one for "OnFail", each under its own MaterialSwap
		// with that id.
		foreach (string id in new string[] { "OnSuccess", "OnFail" })
		{
			Material from = Mat("Pad");
			MaterialSwap swap = Make<MaterialSwap>("Pad " + id, swipe.transform);
			swap.gameObject.AddComponent<MeshRenderer>().sharedMaterial = from;
			swap.id = id;
			// from is the same material put on the pad's renderer, so the swap names the material
			// the pad actually shows.
			swap.swaps = new Player.MaterialSwap[] { new Player.MaterialSwap { from = from, to = Mat("Pad " + id) } };
		}
		return swipe;
	}

	static Component CoinStreamNode()
	{
		GameObject prefab = EngineHost.Prefab("CoinStreamNode");
		// The node has its own Rigidbody and a 2 by 1 by 2 trigger, with a one-second hit effect
		// and a 0.3-second hit clip.
		CoinStreamOnTrackPrefab node = prefab.AddComponent<CoinStreamOnTrackPrefab>();
		node.pool = new Pool();
		prefab.AddComponent<MeshRenderer>().sharedMaterial = Mat("CoinStreamNode");
		prefab.AddComponent<Rigidbody>();
		Box(prefab, Vector3.zero, new Vector3(2f, 1f, 2f), true);
		node.HitEffectLocator = prefab.AddComponent<EffectLocator>();
		node.HitEffectLocator.effectPrefab = Effect("CoinStreamHit", 1f);
		node.HitAudioEffect = prefab.AddComponent<AudioEffect>();
		node.HitAudioEffect.clip = Clip("CoinStream_Hit", 0.3f);
		return node;
	}

	/// <summary>
	/// A material tagged for AudioEventEmissive, with the tint colours it steps through.
	/// </summary>
	static Material EmissiveMat()
	{
		Material material = Mat("Neon");
		material.SetOverrideTag("Emissive", "True");
		// A tint count of 2 matches the two _TintColorOn colours set below.
		material.SetFloat("_TintCount", 2f);
		material.SetColor("_TintColorOn0", Color.magenta);
		material.SetColor("_TintColorOn1", new Color(0f, 1f, 1f));
		return material;
	}
}
