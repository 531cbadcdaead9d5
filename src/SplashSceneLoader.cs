/*
 * Picks the first scene at startup: players who have three goal stars on level 0 and the latest
 * asset pack go to FrontendLoader, and everyone else goes to the tutorial.
 */
using UnityEngine;

public class SplashSceneLoader : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (SaveGame.GetGoalStars(0) == 3 && RavenInit.GotLatestAssetPack())
		{
			Application.LoadLevel("FrontendLoader");
		}
		else
		{
			// Game mode and level are set before the load so the Tutorial scene starts at level 0.
			MonoSingleton<Game>.inst.nodeMode = Game.NodeMode.Tutorial;
			MonoSingleton<GoalManager>.inst.currentLevel = 0;
			Application.LoadLevel("Tutorial");
		}
	}
}
