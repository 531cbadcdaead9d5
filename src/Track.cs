/*
 * Runs an endless track whose player position stays locked to the music. A ring of kitLookahead
 * track kits is laid end to end; chunks come from the game mode, and each chunk's song and
 * transition sequencers are scheduled on the audio DSP clock. Start freezes time and audio and
 * waits for the game mode to be ready. LoadFirstChunk then places the first kits, and WaitForAudio
 * unfreezes everything and calls StartFirstChunk. After that, each unpaused Update calls
 * EarlyUpdate, which reconciles the distance accumulated in FixedUpdate with DSP time, switches
 * kits as they are passed and blends speed through transitions. Placing a chunk's last kit in
 * LoadKit chains into LoadChunk, so songs are scheduled ahead of play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VelteNor.Analytics.Events;

public class Track : MonoSingleton<Track>
{
	/// <summary>
	/// Signature of EnteredTransitionEvent.
	/// </summary>
	public delegate void TrackEvent();

	/// <summary>
	/// Sideways spacing between lane centres in world units; GetLaneOffset uses 0.5, 1 or 2 times
	/// this.
	/// </summary>
	public const float LaneWidth = 4.5f;

	public float startupDelay = 0.3f;

	public float destroyDelay = 1f;

	/// <summary>
	/// Size of the m_kits ring and the number of kits placed ahead at startup; LoadKit takes an
	/// index modulo this, so it must be at least 1.
	/// </summary>
	public int kitLookahead = 3;

	public TrackKit genericTransitionKit;

	public float onTrackStreamingDistance = 50f;

	public List<TrackChunkDifficulty> difficultyProgression;

	/// <summary>
	/// Awake squares each entry in place, so readers after Awake get squared values, e.g. 10
	/// becomes 100.
	/// </summary>
	public List<float> spawnAnimationDistances;

	public List<Sequencer> introOutroSequencers;

	public List<Sequencer> crossfadeSequencers;

	public float m_audioEventTimeOffset;

	public bool enableBending = true;

	/// <summary>
	/// Sent as the x component of _BendingParams every frame while bending is on.
	/// </summary>
	[Range(-0.0005f, 0.0005f)]
	public float bendingAmountX;

	/// <summary>
	/// Update derives a curve factor m = -horizonHeight / horizonDepth²; with the defaults 10 and
	/// 400 that is -10/160000 = -0.0000625.
	/// </summary>
	public float horizonHeight = 10f;

	public float horizonDepth = 400f;

	public ChyronController chyronControllerRight;

	public ChyronController chyronControllerPauseMenu;

	public ChyronController chyronControllerGameOverScreen;

	/// <summary>
	/// Duration passed to CrossFadeSkybox each time LoadChunk brings in a new chunk.
	/// </summary>
	public float m_SkyChangeTrackTime = 7f;

	public CustomSky m_CustomSkyScript;

	/// <summary>
	/// Counted from 1 and raised each time a later chunk is entered; the first chunk is marked
	/// entered on load, so it never raises this.
	/// </summary>
	int m_chunkNumber = 1;

	GameMode gameMode;

	/// <summary>
	/// Index of the last intro/outro sequencer drawn; -1 lets the first draw accept any index.
	/// </summary>
	int m_introOutroSequencerIndex = -1;

	int m_crossfadeSequencerIndex = -1;

	/// <summary>
	/// Ring of placed kits; the slot at m_firstKitIndex holds the oldest live kit, the one the
	/// player is on.
	/// </summary>
	TrackKit[] m_kits;

	/// <summary>
	/// Distance travelled into the current kit; it may run past the kit's length until EarlyUpdate
	/// switches kits.
	/// </summary>
	float m_kitDistance;

	float m_distance;

	float m_lastDistance;

	/// <summary>
	/// Null until the first EarlyUpdate, so EnteredTransitionEvent cannot fire on the very first
	/// frame.
	/// </summary>
	bool? m_wasTransitionKit;

	double m_lastDspTime;

	/// <summary>
	/// Sum of m_lastChunkLength over every chunk entered after the first; EarlyUpdate rebuilds
	/// absolute distance from it.
	/// </summary>
	float m_totalPassedChunkLength;

	/// <summary>
	/// Kit lengths passed inside the current chunk; may be negative right after a chunk is entered
	/// while the old transition kit is still current.
	/// </summary>
	float m_totalPassedKitLengthInCurrentChunk;

	/// <summary>
	/// Length of the latest chunk laid out in LoadKit, including its stretched final kit.
	/// </summary>
	float m_lastChunkLength;

	int m_firstKitIndex;

	/// <summary>
	/// Most recently instantiated chunk, which kits are being loaded from; it runs ahead of
	/// currentChunk, where the player is.
	/// </summary>
	TrackChunk m_chunk;

	/// <summary>
	/// Index in m_chunk.kits of the next kit to place.
	/// </summary>
	int m_kitIndex;

	/// <summary>
	/// Attach point for the next kit or chunk, taken from the end transform of the last placed kit.
	/// </summary>
	Vector3 m_endPosition;

	Quaternion m_endRotation;

	/// <summary>
	/// DSP time at which the next chunk to be loaded starts; each chunk scheduling moves it to the
	/// end of that chunk's crossfade.
	/// </summary>
	double m_nextChunksStartDSPTime;

	float m_playerSpeed;

	bool m_enableBending;

	bool m_runStarted;

	public event TrackEvent EnteredTransitionEvent;

	/// <summary>
	/// Multiplies the per-step distance in FixedUpdate; Start sets it to 1.
	/// </summary>
	public float timeScale { get; set; }

	public float fixedDeltaDistance { get; private set; }

	public float distance
	{
		get
		{
			return m_distance;
		}
	}

	/// <summary>
	/// WaitForAudio holds the start until this is true.
	/// </summary>
	public bool startSignal { get; set; }

	public TrackKit currentKit
	{
		get
		{
			// Null before Start allocates the ring.
			return m_kits != null ? m_kits[m_firstKitIndex] : null;
		}
	}

	public TrackChunk currentChunk
	{
		get
		{
			return m_kits != null && m_kits[m_firstKitIndex] != null ? m_kits[m_firstKitIndex].chunk : null;
		}
	}

	public float playerSpeed
	{
		get
		{
			return m_playerSpeed;
		}
	}

	public bool runStarted
	{
		get
		{
			return m_runStarted;
		}
	}

	public float timeUntilEndOfChunk
	{
		get
		{
			// Goes negative once the DSP clock passes m_nextChunksStartDSPTime.
			return (float)(m_nextChunksStartDSPTime - AudioSettings.dspTime);
		}
	}

	public string getDisplayableTrackInfo ()
	{
		return m_chunkNumber.ToString() + ". " + (currentChunk != null ? currentChunk.name : "no current chunk");
	}

	public Vector3 GetLanePosition (TrackLane lane)
	{
		if (currentKit == null)
		{
			return Vector3.zero;
		}

		// Position comes from the current kit at the player's distance into it.
		return currentKit.GetLanePosition(lane, m_kitDistance);
	}

	/// <summary>
	/// Example: FarLeft gives (-9, 0, 0), MidRight (2.25, 0, 0); any lane not listed gives zero.
	/// </summary>
	public static Vector3 GetLaneOffset(TrackLane lane)
	{
		switch (lane)
		{
		case TrackLane.FarLeft:
			return Vector3.left * Track.LaneWidth * 2;
		case TrackLane.Left:
			return Vector3.left * Track.LaneWidth;
		case TrackLane.Center:
			return Vector3.zero;
		case TrackLane.Right:
			return Vector3.right * Track.LaneWidth;
		case TrackLane.FarRight:
			return Vector3.right * Track.LaneWidth * 2;
		case TrackLane.MidLeft:
		case TrackLane.MidLeftAlt:
			return Vector3.left * Track.LaneWidth * 0.5f;
		case TrackLane.MidRight:
		case TrackLane.MidRightAlt:
			return Vector3.right * Track.LaneWidth * 0.5f;
		}
		return Vector3.zero;
	}

	void Awake ()
	{
		MonoSingleton<Game>.inst.RefreshAudioMute();

		m_enableBending = this.enableBending;
		if (this.enableBending)
		{
			EnableBending();
		}

		gameMode = MonoSingleton<Game>.inst.gameMode;
		// Chunk loading starts here; LoadFirstChunkWhenReady polls gameMode.ready before using it.
		gameMode.LoadChunks();

		// With no list, Awake returns before setting startSignal, so the run waits until something
		// else sets it.
		if (this.spawnAnimationDistances == null)
		{
			return;
		}

		int n = this.spawnAnimationDistances.Count;
		for (int i = 0; i < n; i++)
		{
			float distance = this.spawnAnimationDistances[i];
			this.spawnAnimationDistances[i] = distance*distance;
		}

		this.startSignal = true;
	}

	void Start ()
	{
		timeScale = 1.0f;
		// Game time and audio stay frozen until WaitForAudio releases them; the player is held
		// disabled until StartFirstChunk.
		Time.timeScale = 0.0f;
		AudioListener.pause = true;

		if ( !MonoSingleton<Game>.inst.IsInTutorialMode && chyronControllerRight != null )
		{
			int score = SaveGame.GetHighScore();
			chyronControllerRight.EnqueuePopupMessage( new ChyronController.ChyronInfo( Localization.Get("text_1003"), score.ToString("#,##0"), null ) );
		}

		int introOutroCount = introOutroSequencers.Count;
		for( int i = 0; i < introOutroCount; ++i)
		{
			// Each prefab entry is replaced by a scene instance, and later sequencer calls go to
			// those instances.
			introOutroSequencers[i] = Instantiate( introOutroSequencers[i], null, Space.Self ) as Sequencer;
		}

		int crossfadeCount = crossfadeSequencers.Count;
		for( int i = 0; i < crossfadeCount; ++i)
		{
			crossfadeSequencers[i] = Instantiate( crossfadeSequencers[i], null, Space.Self ) as Sequencer;
		}

		m_kits = new TrackKit[kitLookahead];

		StartCoroutine(LoadFirstChunkWhenReady());

		MonoSingleton<Player>.inst.enabled = false;
	}

	IEnumerator LoadFirstChunkWhenReady ()
	{
		// Skips one frame before polling.
		yield return null;

		while (gameMode.ready == false)
		{
			yield return null;
		}

		LoadFirstChunk();
	}

	IEnumerator WaitForAudio ()
	{
		yield return null;

		// Real time is used because Time.timeScale is 0 here, so a scaled wait would never end.
		float endTime = Time.realtimeSinceStartup + startupDelay;

		while (Time.realtimeSinceStartup < endTime)
		{
			yield return null;
		}

		while (startSignal == false)
		{
			yield return null;
		}

		Time.timeScale = 1;
		AudioListener.pause = false;

		// The first chunk's start is anchored to the DSP time at which audio resumes.
		m_nextChunksStartDSPTime = AudioSettings.dspTime;
		m_lastDspTime = m_nextChunksStartDSPTime;

		StartFirstChunk();
	}

	void EnableBending ()
	{
		// These are global shader keywords; fog is switched only at high detail or when no Game
		// exists.
		Shader.DisableKeyword("BENDING_OFF");
		Shader.EnableKeyword("BENDING_ON");

		Shader.DisableKeyword("FOG_OFF");
		if (MonoSingleton<Game>.inst == null || MonoSingleton<Game>.inst.DetailLevel == Game.DetailLevels.HighDetail)
		{
			Shader.EnableKeyword("FOG_ON");
		}
	}

	void DisableBending ()
	{
		Shader.EnableKeyword("BENDING_OFF");
		Shader.DisableKeyword("BENDING_ON");

		Shader.EnableKeyword("FOG_OFF");
		if (MonoSingleton<Game>.inst == null || MonoSingleton<Game>.inst.DetailLevel == Game.DetailLevels.HighDetail)
		{
			Shader.DisableKeyword("FOG_ON");
		}
	}

	void OnDestroy ()
	{
		// The keywords are global state, so they are set back when the track goes away.
		base.OnDestroy();

		if (enableBending)
		{
			DisableBending();
		}
	}

	void FixedUpdate ()
	{
		if (m_runStarted == false)
		{
			return;
		}

		// Example: speed 20, fixedDeltaTime 0.02 and timeScale 1 give 0.4 units per step.
		fixedDeltaDistance = m_playerSpeed * Time.fixedDeltaTime * timeScale;

		m_distance += fixedDeltaDistance;
		m_kitDistance += fixedDeltaDistance;
	}

	/// <summary>
	/// Each frame this picks one of three ways to set distance: on entering m_chunk it resyncs from
	/// that chunk's start time; outside Hard it swaps the frame's fixed-step movement for speed
	/// times DSP delta; in Hard it derives distance straight from time since chunk start.
	/// </summary>
	void EarlyUpdate ()
	{
		float distance = m_distance;

		double dspTime = MonoSingleton<Game>.inst.GameplayDspTime;
		// The DSP clock ticks in audio-buffer steps, so several frames can read the same value;
		// adding the frame time to the last time used keeps motion from stalling or stepping back.
		if (dspTime <= m_lastDspTime)
		{
			dspTime = m_lastDspTime + Time.deltaTime;
		}

		// If the player is already on the new chunk's first kit, kit distance is the time since
		// its start times speed. Otherwise the player is still on the old transition kit, so that
		// kit's length is added. Example: 0.05 s late at speed 20 on a 30-unit transition kit
		// gives 31.
		if (dspTime >= m_chunk.chunkStartTime && m_chunk.entered == false)
		{
			m_chunk.entered = true;

			m_chunkNumber++;
			SaveGame.SetChunksThisRun(SaveGame.GetChunksThisRun() + 1);

			// New chunk now also can correct for speed changes happening at the very time
			double delta = dspTime - m_chunk.chunkStartTime;
			float distanceDelta = (float)(delta * m_chunk.playerSpeed);
			float newKitDistance = currentChunk == m_chunk ? distanceDelta : currentKit.Length + distanceDelta;
			float diff = newKitDistance - m_kitDistance;
			m_kitDistance += diff;
			distance += diff;

			m_playerSpeed = m_chunk.playerSpeed;

			// Starting at minus the kit's length makes the total 0 once the kit switch below adds
			// that length back.
			if (m_kitDistance > currentKit.Length)
			{
				m_totalPassedKitLengthInCurrentChunk = -currentKit.Length;
			}
			else
			{
				m_totalPassedKitLengthInCurrentChunk = 0;
			}

			// The chunk just left, with its transition, now counts toward absolute distance.
			m_totalPassedChunkLength += m_lastChunkLength;
		}
		else if (currentChunk.difficulty != TrackChunkDifficulty.Hard)
		{
			// Since we don't interpolate between velocities, this works for all modes except Hard
			double delta = dspTime - m_lastDspTime;
			// Example: fixed steps added 0.4 this frame, but 0.016 s of DSP time at speed 20 is
			// 0.32, so kit distance ends 0.08 lower than FixedUpdate left it.
			float distanceDelta = (float)(delta * m_playerSpeed);
			float deltaDistance = distance - m_lastDistance;

			// Undo the effect of FixedUpating and move smoothly forward
			float newKitDistance = m_kitDistance - deltaDistance;
			m_kitDistance = newKitDistance + distanceDelta;
			distance = m_totalPassedChunkLength + m_totalPassedKitLengthInCurrentChunk + m_kitDistance;
		}
		else
		{
			// Hacky, but Hard mode doesn't interpolate well at all without this
			Utils.Assert(Mathf.Abs(m_playerSpeed - currentChunk.playerSpeed) < 0.0001f);
			// No accumulation is used here, so float drift between frames cannot build up within a
			// chunk.
			float chunkDistance = m_playerSpeed * (float)(dspTime - currentChunk.chunkStartTime);
			m_kitDistance = chunkDistance - m_totalPassedKitLengthInCurrentChunk;
			distance = m_totalPassedChunkLength + chunkDistance;
			if (currentKit.isTransitionKit && m_kitDistance > currentKit.Length)
			{
				Debug.LogWarning("Hard mode entering next chunk before due time: " + m_kitDistance + " v " + currentKit.Length);
			}
		}

		// This should never really catch up and the distance will continue to drift forever and ever from the time
		// since we're using float's
		float kitSpecificLength = currentKit.Length;
		// A transition kit is kept as current until the next chunk has been entered.
		if (m_kitDistance > kitSpecificLength)
		{
			// Switch to next kit
			// Keep the last transition kit around so that we can continue to animate the colors
			if (!currentKit.isTransitionKit || m_chunk.entered)
			{
				m_kitDistance -= kitSpecificLength;
				m_totalPassedKitLengthInCurrentChunk += kitSpecificLength;
				if (currentKit.isTransitionKit)
				{
					// After a transition kit, absolute distance is rebased on the chunk total,
					// which now includes the finished chunk.
					distance = m_totalPassedChunkLength + m_kitDistance;
				}
				LoadKit();
			}
		}

		m_distance = distance;

		float currentSpeed = currentChunk.playerSpeed;
		if (currentKit.isTransitionKit)
		{
			// Fires only on the frame that moves from a normal kit to a transition kit.
			if (m_wasTransitionKit.HasValue && m_wasTransitionKit.Value == false)
			{
				if (EnteredTransitionEvent != null)
				{
					EnteredTransitionEvent();
				}
			}

			currentKit.CollectGarbage();

			// m_chunk is the chunk ahead, so this is the speed the transition leads into.
			float nextSpeed = m_chunk.playerSpeed;
			if (currentSpeed == nextSpeed)
			{
				m_playerSpeed = currentSpeed;
			}
			else if (dspTime > currentChunk.chunkEndTime)
			{
				// Blend
				double delta = dspTime - currentChunk.chunkEndTime;
				// Linear blend over phase 2 after the song ends, matching the average-speed term
				// LoadKit uses for transition length. Example: 1 s into a 2 s phase from 20 to 30
				// gives 25.
				float t = (float)(delta / currentChunk.transitionPhase2Time);
				t = Mathf.Clamp01(t);
				m_playerSpeed = Mathf.Lerp(currentSpeed, nextSpeed, t);
			}
			else
			{
				m_playerSpeed = currentSpeed;
			}
		}
		else
		{
			m_playerSpeed = currentChunk.playerSpeed;
		}

		// These feed next frame's deltas and the transition-entry check.
		m_wasTransitionKit = currentKit.isTransitionKit;
		m_lastDistance = m_distance;
		m_lastDspTime = dspTime;
	}

	void Update ()
	{
		if (m_runStarted == false)
		{
			return;
		}

		if (MonoSingleton<Game>.inst.Paused)
		{
			return;
		}

		EarlyUpdate();

		if (enableBending)
		{
			// Parabola factor sent with -horizonDepth and horizonHeight as the shader's bending
			// parameters.
			float m = -horizonHeight / (horizonDepth * horizonDepth);
			Shader.SetGlobalVector("_BendingParams", new Vector4(bendingAmountX, m, -horizonDepth, horizonHeight));
		}

		// Runtime changes to enableBending are applied here by switching the shader keywords.
		if (m_enableBending != enableBending)
		{
			if (enableBending)
			{
				EnableBending();
			}
			else
			{
				DisableBending();
			}

			m_enableBending = enableBending;
		}
	}

	/// <summary>
	/// The first chunk is marked entered up front, so EarlyUpdate never counts or resyncs it; its
	/// kitLookahead kits are placed at once.
	/// </summary>
	void LoadFirstChunk ()
	{
		TrackChunk firstChunk = gameMode.NextChunk();
		m_chunk = Instantiate(firstChunk, transform, Space.Self) as TrackChunk;

		TrackChunk nextChunk = gameMode.PeekChunk();

		// The appended kit becomes the chunk's final kit, which LoadKit stretches to span the
		// transition; chunks sharing a transition kit reuse it, others get the generic one.
		if (nextChunk.transitionKit == m_chunk.transitionKit)
		{
			m_chunk.kits.Add(m_chunk.transitionKit);
		}
		else
		{
			m_chunk.kits.Add(genericTransitionKit);
		}

		m_chunk.transform.position = m_endPosition;
		m_chunk.transform.rotation = m_endRotation;
		m_chunk.transform.localScale = Vector3.one;
		m_kitIndex = 0;

		m_chunk.SetSkyInstantly();

		m_chunk.entered = true;
		m_playerSpeed = m_chunk.playerSpeed;

		// The coroutine yields at once, so its waiting begins after this method has placed the
		// kits.
		StartCoroutine(WaitForAudio());

		for (int i = 0; i < kitLookahead; i++)
		{
			LoadKit();
		}

		MonoSingleton<CameraFade>.inst.StartFade(Color.black, Color.clear, 1f);
		MonoSingleton<Game>.inst.RefreshFog();
		var runBeginEvent = new RunBeginEvent();
		runBeginEvent.Send();
	}

	/// <summary>
	/// Timeline from chunk start S: next start N = S plus audio length without the final bar; the
	/// outro plays from N minus its length up to t2 ≈ N; the crossfade runs from t2 to finalTime =
	/// N + phase 1 + phase 2; the outro sequencer then plays again at finalTime at the next song's
	/// BPM.
	/// </summary>
	void StartFirstChunk ()
	{
		TrackChunk nextChunk = gameMode.PeekChunk();

		TrackChunkAudio currentChunkAudio = m_chunk.chunkAudio;
		currentChunkAudio.PlayAudio(m_nextChunksStartDSPTime);

		// Ensure this two is loaded
		nextChunk.EnsureChunkAudioIsLoaded();

		m_chunk.chunkStartTime = m_nextChunksStartDSPTime;
		m_chunk.chunkEndTime = m_chunk.chunkStartTime + currentChunkAudio.length;
		m_nextChunksStartDSPTime += m_chunk.GetAudioLengthWithoutFinalBar();

		float fromChunkBPM = currentChunkAudio.bpm;
		float toChunkBPM = nextChunk.chunkAudio.bpm;

		int introBarCount = 2;
		int outroBarCount = 2;

		// Draws again until the index differs from last time; a single item is used every time.
		int outroSequencerIndex = VelteNorRandom.Range(0, introOutroSequencers.Count);
		while (outroSequencerIndex == m_introOutroSequencerIndex && introOutroSequencers.Count > 1)
		{
			outroSequencerIndex = VelteNorRandom.Range(0, introOutroSequencers.Count);
		}
		Sequencer outroSequencer = introOutroSequencers[outroSequencerIndex];
		m_introOutroSequencerIndex = outroSequencerIndex;

		// Outro
		float outroTime = outroSequencer.CalculateTime(introBarCount, fromChunkBPM);
		double t1 = m_nextChunksStartDSPTime - outroTime;
		double t2 = outroSequencer.PlaySequence(t1, introBarCount, fromChunkBPM, true);
		// The outro must finish exactly at the next chunk's start.
		Utils.Assert(Mathf.Abs((float)(m_nextChunksStartDSPTime - t2)) < 0.0001f);

		int crossfadeSequencerIndex = VelteNorRandom.Range(0, crossfadeSequencers.Count);
		while (crossfadeSequencerIndex == m_crossfadeSequencerIndex && crossfadeSequencers.Count > 1)
		{
			crossfadeSequencerIndex = VelteNorRandom.Range(0, crossfadeSequencers.Count);
		}
		Sequencer crossfadeSequencer = crossfadeSequencers[crossfadeSequencerIndex];
		m_crossfadeSequencerIndex = crossfadeSequencerIndex;

		double finalTime = crossfadeSequencer.PlaySequenceTransition(t2, fromChunkBPM, toChunkBPM, currentChunkAudio.echoAudioClip);

		m_chunk.transitionPhase1Time = crossfadeSequencer.CalculateTransitionPhase1Time(fromChunkBPM);
		m_chunk.transitionPhase2Time = crossfadeSequencer.CalculateTransitionPhase2Time(fromChunkBPM, toChunkBPM);
		// The crossfade must end after both phases, which are the times LoadKit turns into
		// transition distance.
		Utils.Assert(Mathf.Abs((float)(m_nextChunksStartDSPTime + m_chunk.transitionPhase1Time + m_chunk.transitionPhase2Time - finalTime)) < 0.0001f);

		if (!string.IsNullOrEmpty(currentChunkAudio.artist) || !string.IsNullOrEmpty(currentChunkAudio.title))
		{
			// I'm slightly nervous about how many ways the delay of the chyron is being manipulated, but don't see a problem so far.
			// tl;dr: This delay is a constant that we're adding to the track startup time, the sequence transition blending,
			// and every frame's calculation of gameplayDspTimeTillDisplayShowtime
			float showTime = (float)(m_chunk.chunkStartTime - MonoSingleton<Game>.inst.GameplayDspTime);
			// Show time is measured from the current gameplay DSP time to the chunk start; unlike
			// LoadChunk, half a second is added.
			showTime += 0.5f;
			chyronControllerRight.EnqueuePopupMessage( new ChyronController.ChyronInfo(
				currentChunkAudio.artist,
				currentChunkAudio.title,
				currentChunkAudio.albumArtTexture,
				showTime
				));
	}

		// Plays at the new song's BPM, starting where the crossfade ends.
		outroSequencer.PlaySequence(finalTime, outroBarCount, toChunkBPM, false);

		m_nextChunksStartDSPTime = finalTime;

		// FixedUpdate and Update only move the track after this is set.
		m_runStarted = true;

		MonoSingleton<Player>.inst.enabled = true;
	}

	/// <summary>
	/// Runs from LoadKit when a chunk's kits are used up; the new song is queued at
	/// m_nextChunksStartDSPTime, which the previous chunk's crossfade set, so audio is scheduled
	/// well before the player gets there.
	/// </summary>
	void LoadChunk ()
	{
		TrackChunk oldChunk = m_chunk;

		TrackChunk newChunk = gameMode.NextChunk();
		m_chunk = Instantiate(newChunk, transform, Space.Self) as TrackChunk;

		TrackChunk nextChunk = gameMode.PeekChunk();

		if (nextChunk.transitionKit == m_chunk.transitionKit)
		{
			m_chunk.kits.Add(m_chunk.transitionKit);
		}
		else
		{
			m_chunk.kits.Add(genericTransitionKit);
		}

		m_chunk.transform.position = m_endPosition;
		m_chunk.transform.rotation = m_endRotation;
		m_chunk.transform.localScale = Vector3.one;
		m_kitIndex = 0;

		m_chunk.CrossFadeSkybox(oldChunk, m_SkyChangeTrackTime);

		// Links the old chunk to its successor.
		oldChunk.nextChunk = m_chunk;

		TrackChunkAudio currentChunkAudio = m_chunk.chunkAudio;
		currentChunkAudio.PlayAudio(m_nextChunksStartDSPTime);

		// Ensure this two is loaded
		nextChunk.EnsureChunkAudioIsLoaded();

		m_chunk.chunkStartTime = m_nextChunksStartDSPTime;
		m_chunk.chunkEndTime = m_chunk.chunkStartTime + currentChunkAudio.length;
		m_nextChunksStartDSPTime += m_chunk.GetAudioLengthWithoutFinalBar();

		float fromChunkBPM = currentChunkAudio.bpm;
		float toChunkBPM = nextChunk.chunkAudio.bpm;

		int introBarCount = 2;
		int outroBarCount = 2;

		int outroSequencerIndex = VelteNorRandom.Range(0, introOutroSequencers.Count);
		while (outroSequencerIndex == m_introOutroSequencerIndex && introOutroSequencers.Count > 1)
		{
			outroSequencerIndex = VelteNorRandom.Range(0, introOutroSequencers.Count);
		}
		Sequencer outroSequencer = introOutroSequencers[outroSequencerIndex];
		m_introOutroSequencerIndex = outroSequencerIndex;

		// Outro
		float outroTime = outroSequencer.CalculateTime(introBarCount, fromChunkBPM);
		double t1 = m_nextChunksStartDSPTime - outroTime;
		double t2 = outroSequencer.PlaySequence(t1, introBarCount, fromChunkBPM, true);
		Utils.Assert(Mathf.Abs((float)(m_nextChunksStartDSPTime - t2)) < 0.0001f);

		int crossfadeSequencerIndex = VelteNorRandom.Range(0, crossfadeSequencers.Count);
		while (crossfadeSequencerIndex == m_crossfadeSequencerIndex && crossfadeSequencers.Count > 1)
		{
			crossfadeSequencerIndex = VelteNorRandom.Range(0, crossfadeSequencers.Count);
		}
		Sequencer crossfadeSequencer = crossfadeSequencers[crossfadeSequencerIndex];
		m_crossfadeSequencerIndex = crossfadeSequencerIndex;

		double finalTime = crossfadeSequencer.PlaySequenceTransition(t2, fromChunkBPM, toChunkBPM, currentChunkAudio.echoAudioClip);

		m_chunk.transitionPhase1Time = crossfadeSequencer.CalculateTransitionPhase1Time(fromChunkBPM);
		m_chunk.transitionPhase2Time = crossfadeSequencer.CalculateTransitionPhase2Time(fromChunkBPM, toChunkBPM);
		Utils.Assert(Mathf.Abs((float)(m_nextChunksStartDSPTime + m_chunk.transitionPhase1Time + m_chunk.transitionPhase2Time - finalTime)) < 0.0001f);

		outroSequencer.PlaySequence(finalTime, outroBarCount, toChunkBPM, false);

		m_nextChunksStartDSPTime = finalTime;

		// Usually positive, since this chunk is loaded ahead of play.
		float showTime = (float)(m_chunk.chunkStartTime - MonoSingleton<Game>.inst.GameplayDspTime);
		if (!string.IsNullOrEmpty(currentChunkAudio.artist) || !string.IsNullOrEmpty(currentChunkAudio.title))
		{
			chyronControllerRight.EnqueuePopupMessage( new ChyronController.ChyronInfo(
				currentChunkAudio.artist,
				currentChunkAudio.title,
				currentChunkAudio.albumArtTexture,
				showTime
			));
		}
	}

	IEnumerator SetActiveDelayed (GameObject go, bool active, float time)
	{
		// Scaled wait, so it stalls while Time.timeScale is 0.
		yield return new WaitForSeconds(time);
		go.SetActive(active);
	}

	IEnumerator DestroyKit (TrackKit kit)
	{
		yield return new WaitForSeconds(this.destroyDelay);

		// Chunk and flag are read before the kit goes back to its pool.
		TrackChunk chunk = kit.chunk;
		bool isTransitionKit = kit.isTransitionKit;

		kit.pool.Destroy(kit.gameObject);

		// A transition kit is its chunk's last kit, so the chunk object goes with it.
		if (isTransitionKit)
		{
			Destroy(chunk.gameObject);
		}
	}

	/// <summary>
	/// Sends the kit in the oldest ring slot to delayed destruction, attaches the next kit of
	/// m_chunk at the current end point, and stores it in that slot.
	/// </summary>
	void LoadKit ()
	{
		TrackKit oldKit = m_kits[m_firstKitIndex];
		if (oldKit != null)
		{
			StartCoroutine(DestroyKit(oldKit));
		}

		TrackKit newKit = m_chunk.LoadKit(m_kitIndex);
		newKit.chunk = m_chunk;

		newKit.transform.rotation = m_endRotation;
		newKit.transform.position = m_endPosition;

		if (m_kitIndex == 0)
		{
			m_chunk.startingPoint = m_endPosition;
		}

		// Example for the final kit: phase 1 of 1 s at speed 20 plus phase 2 of 2 s from 20 to 30
		// gives 20 + 2 × 25 = 70 units.
		if (m_kitIndex == m_chunk.kits.Count - 1) // Last kit
		{
			// The last kit will be loaded with different scale
			// That way it will end exactly when the next chunk is starting which equals the transition time

			// The transition time is how long it takes to go from chunk A via transition to chunk B (note that it is not really a kit)
			// This transition can either be contained in one special TransitionKit or it is in this case made out of the last part of chunk A
			// and the first part of chunk B

			// Get the next chunk
			TrackChunk nextChunk = gameMode.PeekChunk();

			// Calculate the distance that the camera will travel on the transition
			// This assumes that each kit is completely straight!
			float transitionDistance = m_chunk.transitionPhase1Time * m_chunk.playerSpeed + m_chunk.transitionPhase2Time * (nextChunk.playerSpeed + m_chunk.playerSpeed) * 0.5f;

			// Calculate the scaling that needed to be applied to end up exactly with the next chunk
			float scale = transitionDistance / Mathf.Abs(newKit.endTransform.localPosition.z);
			// With an end transform 35 units along local z, scale is 70 / 35 = 2.
			newKit.transform.localScale = new Vector3(1f, 1f, scale);
			newKit.isTransitionKit = true;

			// The length of this kit including animations
			m_lastChunkLength = currentChunk.GetLength() + transitionDistance;
		}
		else
		{
			// Other kits take the chunk's kit scale.
			newKit.transform.localScale = m_chunk.kitScale;
		}

		// Gives every component in the kit a chance to set itself up for this chunk; no receiver
		// is required.
		newKit.gameObject.BroadcastMessage( "OnInstantiate", m_chunk, SendMessageOptions.DontRequireReceiver );

		// Read after scaling, so a stretched final kit pushes the next chunk out by the transition
		// distance.
		m_endPosition = newKit.endTransform.position;
		m_endRotation = newKit.endTransform.rotation;

		m_kits[m_firstKitIndex] = newKit;

		// The next chunk is loaded as soon as this one's kits are used up, so the next LoadKit
		// draws from it.
		if (++m_kitIndex == m_chunk.kits.Count)
		{
			LoadChunk();
		}

		// Example with lookahead 3: the slot goes 0, 1, 2, 0.
		m_firstKitIndex = (m_firstKitIndex + 1) % kitLookahead;
	}

	/// <summary>
	/// Pauses both the audio manager and this object's own audio source, then fills the pause menu
	/// chyron.
	/// </summary>
	public void Pause()
	{
		MonoSingleton<AudioManager>.inst.Pause();
		audio.Pause();

		if (chyronControllerPauseMenu != null)
		{
			PopulateChyronWithCurrentTrack( chyronControllerPauseMenu );
		}
	}

	void PopulateChyronWithCurrentTrack( ChyronController chyronScript )
	{
		if ( chyronScript == null )
		{
			return;
		}

		// Nothing is shown before any kit exists.
		if( currentChunk != null )
		{
			TrackChunkAudio currentChunkAudio = currentChunk.chunkAudio;
			chyronScript.PopulateChyronNow( new ChyronController.ChyronInfo(
				currentChunkAudio.artist,
				currentChunkAudio.title,
				currentChunkAudio.albumArtTexture
				));
		}
	}

	/// <summary>
	/// Populates the game over screen chyron with current song info.
	/// Designed to be called mid-gameplay when the game over screen is activated and selected.
	/// </summary>
	public void PopulateGameOverScreenChyron()
	{
		PopulateChyronWithCurrentTrack(chyronControllerGameOverScreen);
	}

	public void UnPause()
	{
		// Resumes in reverse order of Pause.
		audio.Play();
		MonoSingleton<AudioManager>.inst.Unpause();
	}

	public void StopMusic()
	{
		audio.Stop();
	}

	void DebugBreak ()
	{
	}
}
