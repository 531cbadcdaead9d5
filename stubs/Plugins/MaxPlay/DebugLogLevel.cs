// Stand-in for MaxPlay's debug log level enum.
namespace MaxPlay.Debug
{
	public enum DebugLogLevel
	{
		Message,
		Warning,
		Error
	}
}
