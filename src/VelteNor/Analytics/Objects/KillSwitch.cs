namespace VelteNor.Analytics.Objects
{
	/// <summary>
	/// Telemetry levels: an event goes to DeltaDNA only when deltadnaTelemetryLevel is at or above
	/// its own level, so lowering the level switches off the less important events first (0 sends
	/// none).
	/// </summary>
	public static class KillSwitch
	{
		public const int MINIMAL_TELEMETRY = 1;
		public const int STANDARD_TELEMETRY = 2;

		public static int deltadnaTelemetryLevel = STANDARD_TELEMETRY;
	}
}
