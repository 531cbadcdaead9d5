/*
 * Holds one chunk's path, artist, song, difficulty and scenery, built from a list line, from
 * explicit values or by copying another chunk; Filename turns these fields back into the list-line
 * form.
 */
using System;
using System.Linq;
using UnityEngine;

public class ChunkMetaData
{
    public string Path;
    public string Artist;
    public string Song;
    public TrackChunkDifficulty Difficulty;
    public ChunkScenery Scenery;

    public ChunkMetaData(string filename)
    {
        try
        {
            // Expects "Artist - Song - Difficulty - Scenery" and splits on every '-', so the
            // artist and song must contain no hyphen.
            var values = filename.Split('-').Select(p => p.Trim()).ToList();
            Path = string.Empty;
            Artist = values[0];
            Song = values[1];
            Difficulty = (TrackChunkDifficulty)Enum.Parse(typeof(TrackChunkDifficulty), values[2]);
            Scenery = (ChunkScenery)Enum.Parse(typeof(ChunkScenery), values[3]);
        }
        catch (Exception ex)
        {
            // Fields assigned before the failure keep their values, and the rest stay at their
            // defaults.
            Debug.LogError(filename);
            Debug.LogError(ex.Message);
        }
    }

    public ChunkMetaData(string path, string artist, string song, TrackChunkDifficulty difficulty, ChunkScenery scenery)
    {
        Path = path;
        Artist = artist;
        Song = song;
        Difficulty = difficulty;
        Scenery = scenery;
    }

    public ChunkMetaData(ChunkMetaData original)
    {
        Path = original.Path;
        Artist = original.Artist;
        Song = original.Song;
        Difficulty = original.Difficulty;
        Scenery = original.Scenery;
    }

    public string Filename
    {
        get
        {
            if (string.IsNullOrEmpty(Path))
                return string.Format("{0} - {1} - {2} - {3}", Artist, Song, Difficulty, Scenery);
            else
                return string.Format("{0}/{1} - {2} - {3} - {4}", Path, Artist, Song, Difficulty, Scenery);
        }
    }
}
