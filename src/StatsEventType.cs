/// <summary>
/// Run events reported to StatsManager.TriggerEvent.
/// </summary>
public enum StatsEventType
{
	CoinStreamComplete,
	SonicBoom,
	TutorialComplete,
}
