namespace VelteNor.Analytics.Objects
{
	/// <summary>
	/// The map node (goal level) being played, and how far along the map the player is.
	/// </summary>
	public static class MapNode
	{
		public static void Populate(AnalyticsRecord record)
		{
			if (MonoSingleton<GoalManager>.HasInstance())
			{
				int node = MonoSingleton<GoalManager>.inst.currentLevel;
				record.Add("node_id", node);
				record.Add("node_stars", SaveGame.GetGoalStars(node));
			}
			if (MonoSingleton<Game>.HasInstance())
			{
				record.Add("is_tutorial_node", MonoSingleton<Game>.inst.IsInTutorialMode ? 1 : 0);
			}
			record.Add("farthest_active_map_node", SaveGame.GetFarthestActiveMapNode());
			record.Add("farthest_map_node_just_increased", SaveGame.GetFarthestMapNodeJustIncreased() ? 1 : 0);
		}
	}
}
