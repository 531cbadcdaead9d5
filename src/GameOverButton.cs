using UnityEngine;

/// <summary>
/// Opens the game-over screen (continue or quit) when the runner dies.
/// </summary>
public class GameOverButton : MonoSingleton<GameOverButton>
{
	public GameObject gameOverScreen;

	public void ShowGameOverScreen()
	{
		NGUITools.SetActive(gameOverScreen, true);
		Debug.Log("Game over screen shown");
	}
}
