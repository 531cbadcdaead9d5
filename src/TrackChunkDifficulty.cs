/// <summary>
/// Difficulty of a track chunk; part of the chunk's file name. Headstart is the chunk glided
/// down at the start of a run with a headstart.
/// </summary>
public enum TrackChunkDifficulty
{
	Easy,
	Medium,
	Hard,
	Headstart,
}
