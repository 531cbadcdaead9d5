using System;
using System.Collections.Generic;

/// <summary>
/// The goals (map levels) and which one is being played; a goal's stars are kept by SaveGame.
/// </summary>
public class GoalManager : MonoSingleton<GoalManager>
{
	/// <summary>
	/// A goal's scenery list (its sceneries in the ratio they should appear, cycled over the
	/// run's chunks) and the run scores that earn its first, second and third star. A goal
	/// without star scores earns all three by reaching the end of its run.
	/// </summary>
	[Serializable]
	public class Goal
	{
		public List<ChunkScenery> environmentRatio = new List<ChunkScenery>();
		public List<int> starScores = new List<int>();
	}

	public List<Goal> goals = new List<Goal>();

	public int currentLevel;

	Goal currentGoal
	{
		get { return currentLevel >= 0 && currentLevel < goals.Count ? goals[currentLevel] : null; }
	}

	protected override void Awake()
	{
		base.Awake();
		if (inst == this)
		{
			DontDestroyOnLoad(gameObject);
		}
	}

	/// <summary>
	/// Null when the current goal names no sceneries, so the run shuffles all of them.
	/// </summary>
	public List<ChunkScenery> GetCurrentGoalEnvironmentRatioList()
	{
		return currentGoal != null ? currentGoal.environmentRatio : null;
	}

	/// <summary>
	/// Saves the stars this run earned for the current goal when they beat the saved ones.
	/// </summary>
	public void UpdateSaveCurrentGoalStars()
	{
		int stars = 3;
		if (currentGoal != null && currentGoal.starScores.Count > 0)
		{
			int score = MonoSingleton<StatsManager>.inst.score;
			stars = 0;
			for (int i = 0; i < currentGoal.starScores.Count && i < 3; i++)
			{
				if (score >= currentGoal.starScores[i])
				{
					stars = i + 1;
				}
			}
		}

		int savedStars = SaveGame.GetGoalStars(currentLevel);
		if (stars <= savedStars)
		{
			return;
		}

		SaveGame.SetGoalStars(currentLevel, stars);
		SaveGame.SaveNow();
		if (stars == 3)
		{
			Achievements.UpdateIncrementalAchievement(Achievements.m_achievementNodesThreeStarred, 1);
		}
	}
}
