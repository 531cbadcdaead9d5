/*
 * Invisible end-of-tutorial trigger that records completion, fades to black, saves goal stars,
 * ends the stats session and completes the tutorial achievement.
 */
using UnityEngine;

public class PickupFadeOutAndQuit : OnTrackScript
{
	public float m_FadeDuration = 3f;

	public override OnTrackType GetOnTrackType() { return OnTrackType.FadeOutAndQuit; }
	
	void Awake()
	{
		this.renderer.enabled = false;
	}
	
	void OnTriggerEnter(Collider other)
	{
		this.collider.enabled = false;
		
		MonoSingleton<StatsManager>.inst.TriggerEvent(StatsEventType.TutorialComplete, 0);
		
		MonoSingleton<CameraFade>.inst.StartFade(Color.clear, Color.black, m_FadeDuration);
		
		MonoSingleton<GoalManager>.inst.UpdateSaveCurrentGoalStars();
		
		MonoSingleton<StatsManager>.inst.GameOver("fade_out");

		// Both branches wait m_FadeDuration, so the next screen comes once the fade has finished.
		if (TutorialDonePanel.Instance != null)
		{
			TutorialDonePanel.Instance.DelayShow(m_FadeDuration);
		}
		else
		{
			MonoSingleton<Game>.inst.QuitToFrontendAfterDelay(m_FadeDuration);
		}
		Achievements.CompleteAchievement(Achievements.m_achievementFinishedTutorial);
	}
}
