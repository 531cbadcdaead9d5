/*
 * Builds randomized track sequences from a chunk list stored as a text resource, then edits those
 * lists in place. CreateSequence shuffles the chunks, drops repeated artist-song pairs and grades
 * each chunk by its position. The other public methods change the scenery or path of chunks in a
 * list the caller passes in, or insert extra chunks into it. The returned lists hold the same
 * ChunkMetaData objects as _allChunks, so these edits also change the stored chunk list and carry
 * over into later calls.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChunkDatabase
{
    string                              _chunkRootPath;
    /// <summary>
    /// Filled once by ReadChunkList, which the constructor calls; CreateSequence draws only from
    /// this list.
    /// </summary>
    List<ChunkMetaData>                 _allChunks                    = new List<ChunkMetaData>();
    /// <summary>
    /// This list is public and SetSceneryFromGoal reorders it in place, so its order after
    /// construction is not fixed.
    /// </summary>
    public List<ChunkScenery>           SceneryList                   = new List<ChunkScenery>();

    /// <summary>
    /// Seeded from the millisecond component of the current time, which is a value from 0 to 999.
    /// </summary>
    System.Random rnd = new System.Random(DateTime.Now.Millisecond);

    internal ChunkDatabase(string chunkRootPath)
    {
        _chunkRootPath = chunkRootPath;

        ReadChunkList();

        // Set-up chunk scenery
        SceneryList.Add(ChunkScenery.BF);
        SceneryList.Add(ChunkScenery.RS);
        SceneryList.Add(ChunkScenery.SNOW);
        SceneryList.Add(ChunkScenery.TRON);
        SceneryList.Add(ChunkScenery.ZL);
    }

    // =========================================
    // INIT RANDOM CHUNK SEQUENCE
    // =========================================

    void ReadChunkList()
    {
        // The resource must be a TextAsset whose first line is the count of chunk lines that
        // follow; int.Parse throws on anything else.
        TextAsset textFile = Resources.Load(_chunkRootPath + "ChunkList") as TextAsset;
        using(StringReader reader = new StringReader(textFile.text))
        {
            int numChunks = int.Parse(reader.ReadLine());
            for(int i = 0; i < numChunks; i++)
            {
                // The string constructor logs its own parse errors, so a malformed or missing line
                // still adds an entry that holds only the fields that were parsed.
                _allChunks.Add(new ChunkMetaData(reader.ReadLine()));
            }
        }
    }
    

    /// <summary>
    /// If fewer unique chunks exist than numEasy, every chunk is Easy; the grade overwrites the
    /// difficulty parsed from the list.
    /// </summary>
    public List<ChunkMetaData> CreateSequence(int numEasy, int numMedium)
    {
        // Randomize the track order.
        List<ChunkMetaData> shuffledSequence = _allChunks.OrderBy(x => rnd.Next()).ToList();

        // Prevent duplicates of songs.
        List<string> usedChunks = new List<string>();
        List<ChunkMetaData> workingSequence = new List<ChunkMetaData>();
        for(int i = 0; i < shuffledSequence.Count; i++)
        {
            ChunkMetaData chunk = shuffledSequence[i];
            string combinedString = chunk.Artist + chunk.Song;
            if(!usedChunks.Contains(combinedString))
            {
                workingSequence.Add(chunk);
                usedChunks.Add(combinedString);
            }
        }

        // Separate into easy, medium, hard.
        for(int i = 0; i < workingSequence.Count; i++)
        {
            // For example, with numEasy 3, numMedium 2 and 8 unique chunks, indices 0 to 2 become
            // Easy, 3 and 4 Medium, and 5 to 7 Hard.
            if(i < numEasy)
            {
                workingSequence[i].Difficulty = TrackChunkDifficulty.Easy;
            }
            else if(i < numEasy + numMedium)
            {
                workingSequence[i].Difficulty = TrackChunkDifficulty.Medium;
            }
            else
            {
                workingSequence[i].Difficulty = TrackChunkDifficulty.Hard;
            }
        }
        
        return workingSequence;
    }

    /// <summary>
    /// The copies are separate objects. Because the list grows during the loop, a numTracks above
    /// the starting count copies earlier copies: [A, B] with numTracks 4 becomes A, B, A', B', A'',
    /// B''. An empty list with numTracks above zero throws.
    /// </summary>
    public static void DuplicateFirstTracksAtEnd(List<ChunkMetaData> chunkSequence, int numTracks)
    {
        for(int i = 0; i < numTracks; i++)
        {
            ChunkMetaData newChunk = new ChunkMetaData(chunkSequence[i]);
            newChunk.Difficulty = TrackChunkDifficulty.Hard;
            chunkSequence.Add(newChunk);
        }
    }

    
    // =========================================
    // CHUNKS | SCENERY
    // =========================================

    public void SetSceneryFromGoal(List<ChunkMetaData> chunkSequence)
    {
        List<ChunkScenery> sceneryFromGoalList = MonoSingleton<GoalManager>.inst.GetCurrentGoalEnvironmentRatioList();
        if(sceneryFromGoalList == null || sceneryFromGoalList.Count == 0)
        {
            // Starting at Count forces Shuffle to run before the first chunk is assigned, and
            // again each time every entry has been handed out.
            int sceneryIndex = SceneryList.Count;
            for(int i = 0; i < chunkSequence.Count; i++)
            {
                if(sceneryIndex >= SceneryList.Count)
                {
                    SceneryList.Shuffle();
                    sceneryIndex = 0;
                }

                chunkSequence[i].Scenery = SceneryList[sceneryIndex++];
            }
        }
        else
        {
            // The goal list is used in its own order and wraps around: [A, B] over five chunks
            // gives A, B, A, B, A.
            int sceneryIndex = 0;
            for(int i = 0; i < chunkSequence.Count; i++)
            {
                if(sceneryIndex >= sceneryFromGoalList.Count)
                {
                    sceneryIndex = 0;
                }

                chunkSequence[i].Scenery = sceneryFromGoalList[sceneryIndex++];
            }
        }
    }
    

    // =========================================
    // CHUNKS | VIP
    // =========================================
    
    public void InsertVIPChunksIntoSequence(List<ChunkMetaData> chunkSequence,
                                            string              artistPathName,
                                            string              artistFileName,
                                            string[]            songFileNames,
                                            ChunkScenery        sceneryVIP,
                                            int                 numRegularChunksBetweenVIP)
    {
        // Overwrite the first X chunks.
        int numSongs = songFileNames.Length;
        // The first numSongs chunks take path, artist, song and scenery from the VIP set but keep
        // their own Difficulty, so they can stay Easy or Medium; chunkSequence needs at least
        // numSongs entries.
        int seqIndex = 0;
        List<ChunkMetaData> chunksToInsert = new List<ChunkMetaData>();
        for(int i = 0; i < numSongs; i++)
        {
            chunksToInsert.Add(new ChunkMetaData(artistPathName,
                                                 artistFileName,
                                                 songFileNames[i],
                                                 TrackChunkDifficulty.Hard,
                                                 sceneryVIP));
        }

        // Mix-up the song set
        chunksToInsert.Shuffle();

        for(int i = 0; i < numSongs; i++)
        {
            ChunkMetaData chunkToInsert = chunksToInsert[i];
            ChunkMetaData chunkToOverwrite = chunkSequence[seqIndex];
            
            chunkToOverwrite.Path       = chunkToInsert.Path;
            chunkToOverwrite.Artist     = chunkToInsert.Artist;
            chunkToOverwrite.Song       = chunkToInsert.Song;
            chunkToOverwrite.Scenery    = chunkToInsert.Scenery;
            seqIndex++;
        }

        // Move forward to the first hard track
        while(seqIndex < chunkSequence.Count &&
              chunkSequence[seqIndex].Difficulty != TrackChunkDifficulty.Hard)
        {
            seqIndex++;
        }

        // Intersperse at given interval
        int vipIndex = 0;
        // With an interval of 3 and the first Hard chunk at h, VIP chunks land at h+2, h+5, h+8
        // and so on. An interval of 1 or less inserts one before every regular chunk. An empty
        // songFileNames throws at the first insert.
        int curInterval = 0;
        while(seqIndex < chunkSequence.Count)
        {
            curInterval++;
            if(curInterval >= numRegularChunksBetweenVIP)
            {
                curInterval = 1;
                // After an insert, the index steps over the inserted chunk and the one shifted
                // right, which counts as the first of the next interval; the loop runs until the
                // end of the grown list.
                chunkSequence.Insert(seqIndex++, chunksToInsert[vipIndex++]);

                // Once the index wraps, the same VIP objects are inserted again, so one object can
                // appear several times in the list.
                if(vipIndex == numSongs)
                    vipIndex = 0;
            }

            seqIndex++;
        }
    }

    /// <summary>
    /// Only Hard chunks not already in sceneryVIP are counted. With 3, such chunks 1 and 2 turn
    /// VIP, chunk 3 keeps its scenery and the count restarts. A value of 1 or less leaves all of
    /// them unchanged.
    /// </summary>
    public void SetSceneryForVIPArtist(List<ChunkMetaData>  chunkSequence,
                                       ChunkScenery         sceneryVIP,
                                       int                  numVIPChunksBetweenRegularScenery)
    {
        int interspersionIter = 0;
        for(int i = 0; i < chunkSequence.Count; i++)
        {
            ChunkMetaData chunk = chunkSequence[i];
            if(chunk.Difficulty == TrackChunkDifficulty.Hard && chunk.Scenery != sceneryVIP)
            {
                interspersionIter++;
                if(interspersionIter >= numVIPChunksBetweenRegularScenery)
                {
                    interspersionIter = 0;
                    continue;
                }

                chunk.Scenery = sceneryVIP;
                
            }
        }
    }

    public void OverrideAllTracksScenery(List<ChunkMetaData> chunkSequence, string artistPathName, ChunkScenery sceneryVIP)
    {
        // Overwrite chunk scenery.
        for(int i = 0; i < chunkSequence.Count; i++)
        {
            // A non-empty Path makes Filename prepend "path/".
            chunkSequence[i].Path    = artistPathName;
            chunkSequence[i].Scenery = sceneryVIP;
        }
    }  
}
