/// <summary>
/// The scenery a track chunk is dressed in; part of the chunk's file name.
/// </summary>
public enum ChunkScenery
{
	BF,
	RS,
	SNOW,
	TRON,
	ZL,
}
