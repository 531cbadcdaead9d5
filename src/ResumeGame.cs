using System.Collections;
using UnityEngine;

/// <summary>
/// After a revive: hides the game-over screen, counts down m_countdownTime seconds on its label,
/// then unpauses the game, the track and the music.
/// </summary>
public class ResumeGame : MonoSingleton<ResumeGame>
{
	public float m_countdownTime = 3f;
	public UILabel countdownLabel;

	public void StartResumeGame()
	{
		NGUITools.SetActive(MonoSingleton<GameOverButton>.inst.gameOverScreen, false);
		StartCoroutine(CountDown());
	}

	private IEnumerator CountDown()
	{
		NGUITools.SetActive(countdownLabel.gameObject, true);

		float remaining = m_countdownTime;
		while (remaining > 0f)
		{
			countdownLabel.text = Mathf.CeilToInt(remaining).ToString();
			yield return null;
			remaining -= Time.deltaTime;
		}

		NGUITools.SetActive(countdownLabel.gameObject, false);

		MonoSingleton<Game>.inst.Paused = false;
		MonoSingleton<Track>.inst.timeScale = 1f;
		MonoSingleton<Track>.inst.UnPause();
		Debug.Log("Game resumed");
	}
}
