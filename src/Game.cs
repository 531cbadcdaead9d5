using System;
using System.Collections;
using UnityEngine;
using VelteNor.Analytics.Events;

/// <summary>
/// The persistent game manager, created in the splash: the run's chunk source and mode, the pause
/// state and the song clock it gives, the equipped power-ups, detail level, the weekly goal and
/// the way back to the front end.
/// </summary>
public class Game : MonoSingleton<Game>
{
	public enum DetailLevels
	{
		LowDetail,
		HighDetail,
	}

	public enum NodeMode
	{
		Normal,
		Tutorial,
	}

	public const string FrontendScene = "FrontendLoader";

	const string kWeeklyGoalPoints = "MusicDash.WeeklyGoalPoints";
	const string kWeeklyGoalRewarded = "MusicDash.WeeklyGoalRewarded";
	const string kWeeklyGoalWeek = "MusicDash.WeeklyGoalWeek";

	public readonly GameMode gameMode = new GameMode();

	public NodeMode nodeMode = NodeMode.Normal;

	public bool shieldEquipped;
	public bool headstartEquipped;
	public bool maxMultiplierEquipped;

	public float baseShieldDuration = 3f;
	public float shieldDurationPerLevel = 1f;
	public float headstartPlayerFallRate = 1f;

	public int weeklyGoalTarget = 50;
	public int weeklyGoalRewardCoins = 1000;

	public bool showDebugTexts;

	bool m_paused;
	double m_pauseStartDspTime;
	double m_pausedDspTime;
	DetailLevels m_detailLevel;

	public bool IsInTutorialMode
	{
		get { return nodeMode == NodeMode.Tutorial; }
	}

	public bool Paused
	{
		get { return m_paused; }
		set
		{
			if (value == m_paused)
			{
				return;
			}
			if (value)
			{
				m_pauseStartDspTime = AudioSettings.dspTime;
			}
			else
			{
				m_pausedDspTime += AudioSettings.dspTime - m_pauseStartDspTime;
			}
			m_paused = value;
		}
	}

	/// <summary>
	/// AudioSettings.dspTime less the time spent paused since the scene was loaded, so the song
	/// clock of the track stands still while the game is paused.
	/// </summary>
	public double GameplayDspTime
	{
		get
		{
			double now = AudioSettings.dspTime;
			double paused = m_pausedDspTime + (m_paused ? now - m_pauseStartDspTime : 0.0);
			return now - paused;
		}
	}

	public float shieldDuration
	{
		get { return baseShieldDuration + shieldDurationPerLevel * SaveGame.GetShieldLevel(); }
	}

	public DetailLevels DetailLevel
	{
		get { return m_detailLevel; }
		set
		{
			m_detailLevel = value;
			RefreshFog();
		}
	}

	public int weeklyGoalPoints
	{
		get { return PlayerPrefs.GetInt(kWeeklyGoalPoints); }
	}

	public bool weeklyGoalRewarded
	{
		get { return PlayerPrefs.GetInt(kWeeklyGoalRewarded) == 1; }
	}

	public static DetailLevels CalculateDetailLevel()
	{
		return Screen.dpi >= 300f ? DetailLevels.HighDetail : DetailLevels.LowDetail;
	}

	protected override void Awake()
	{
		base.Awake();
		if (inst != this)
		{
			return;
		}

		DontDestroyOnLoad(gameObject);
		DetailLevel = CalculateDetailLevel();
		RefreshAudioMute();
		StartNewWeekIfDue();
	}

	void OnLevelWasLoaded(int level)
	{
		m_paused = false;
		m_pausedDspTime = 0.0;
	}

	public void RefreshAudioMute()
	{
		AudioListener.volume = SaveGame.GetSoundMuted() ? 0f : 1f;
	}

	public void RefreshFog()
	{
		if (m_detailLevel == DetailLevels.HighDetail)
		{
			Shader.DisableKeyword("FOG_OFF");
			Shader.EnableKeyword("FOG_ON");
		}
		else
		{
			Shader.DisableKeyword("FOG_ON");
			Shader.EnableKeyword("FOG_OFF");
		}
	}

	public void ResetPowerups()
	{
		shieldEquipped = false;
		headstartEquipped = false;
		maxMultiplierEquipped = false;
	}

	/// <summary>
	/// Moves the current login time to the last one and sends SessionBeginEvent.
	/// </summary>
	public void SendAllSessionBeginTelemetry()
	{
		SaveGame.MigrateCurrentToLastLoginTime();
		new SessionBeginEvent().Send();
	}

	// Weekly goal: themed pickups add points; reaching the target pays the reward once a week.

	public void AddWeeklyGoalPoint()
	{
		StartNewWeekIfDue();
		PlayerPrefs.SetInt(kWeeklyGoalPoints, weeklyGoalPoints + 1);
		RewardWeeklyGoalIfReached();
	}

	public void AchieveWeeklyGoal()
	{
		StartNewWeekIfDue();
		PlayerPrefs.SetInt(kWeeklyGoalPoints, Mathf.Max(weeklyGoalPoints, weeklyGoalTarget));
		RewardWeeklyGoalIfReached();
	}

	public void ClearWeeklyGoalPoints()
	{
		PlayerPrefs.SetInt(kWeeklyGoalPoints, 0);
	}

	public void ClearWeeklyGoalRewarded()
	{
		PlayerPrefs.SetInt(kWeeklyGoalRewarded, 0);
	}

	public void ResetWeeklyGoal()
	{
		ClearWeeklyGoalPoints();
		ClearWeeklyGoalRewarded();
		PlayerPrefs.SetInt(kWeeklyGoalWeek, CurrentWeek());
		PlayerPrefs.Save();
	}

	void StartNewWeekIfDue()
	{
		if (PlayerPrefs.GetInt(kWeeklyGoalWeek) != CurrentWeek())
		{
			ResetWeeklyGoal();
		}
	}

	void RewardWeeklyGoalIfReached()
	{
		if (weeklyGoalPoints >= weeklyGoalTarget && !weeklyGoalRewarded)
		{
			PlayerPrefs.SetInt(kWeeklyGoalRewarded, 1);
			MonoSingleton<StatsManager>.inst.AddTotalCoins(weeklyGoalRewardCoins);
			MonoSingleton<StatsManager>.inst.SaveCurrencyNow();
		}
	}

	/// <summary>
	/// Weeks counted from Monday 6 January 2014 (UTC).
	/// </summary>
	static int CurrentWeek()
	{
		return (int)((DateTime.UtcNow - new DateTime(2014, 1, 6)).TotalDays / 7.0);
	}

	// Scenes.

	public void QuitToFrontend()
	{
		ResumeTime();
		nodeMode = NodeMode.Normal;
		Application.LoadLevel(FrontendScene);
	}

	public void QuitToFrontendAfterDelay(float delay)
	{
		StartCoroutine(QuitToFrontendAfterRealtime(delay));
	}

	/// <summary>
	/// Goes to the front end and opens the pregame panel there, to play again.
	/// </summary>
	public void QuitToFrontendPregame()
	{
		QuitToFrontend();
		StartCoroutine(ShowPregamePanelInFrontend());
	}

	public void ReloadCurrentLevel()
	{
		ResumeTime();
		Application.LoadLevel(Application.loadedLevelName);
	}

	IEnumerator QuitToFrontendAfterRealtime(float delay)
	{
		// Real time, so a paused game (time scale 0) still leaves.
		float endTime = Time.realtimeSinceStartup + delay;
		while (Time.realtimeSinceStartup < endTime)
		{
			yield return null;
		}
		QuitToFrontend();
	}

	IEnumerator ShowPregamePanelInFrontend()
	{
		// The front end's panels exist, and their Start has run, a frame after it is loaded.
		yield return null;
		while (PanelController.Instance == null)
		{
			yield return null;
		}
		PanelController.Instance.ShowPregamePanel();
	}

	void ResumeTime()
	{
		Paused = false;
		Time.timeScale = 1f;
		AudioListener.pause = false;
	}
}
