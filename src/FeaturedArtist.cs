/// <summary>
/// Artists with their own tokens and costume; the value is part of the save keys, so values must
/// not be renumbered. Generic is no artist in particular.
/// </summary>
public enum FeaturedArtist
{
	Generic,
	TheLanterns,
}
