using System;

/// <summary>
/// Which artist is featured now (Generic when none) and the tokens the player earns towards that
/// artist's costume.
/// </summary>
public class FeaturedArtistManager : MonoSingleton<FeaturedArtistManager>
{
	[Serializable]
	public class ArtistInfo
	{
		public FeaturedArtist artist;
		public string artistName;
	}

	public ArtistInfo[] artists = new ArtistInfo[0];
	public FeaturedArtist currentArtist = FeaturedArtist.Generic;

	/// <summary>
	/// The featured artist's entry in artists; null when none is featured.
	/// </summary>
	public ArtistInfo currentArtistInfo
	{
		get
		{
			if (currentArtist == FeaturedArtist.Generic)
			{
				return null;
			}
			return Array.Find(artists, info => info.artist == currentArtist);
		}
	}

	public void AddToken()
	{
		SaveGame.AddFeaturedArtistTokens(currentArtist, 1);
	}
}
