using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chunk source of a run. A normal run plays a sequence built by ChunkDatabase from
/// Resources/Chunks/ChunkList, each chunk prefab loaded from Resources/Chunks/ by the entry's
/// Filename ("Artist - Song - Difficulty - Scenery"); the tutorial plays the tutorial chunk over
/// and over.
/// </summary>
public class GameMode
{
	public const string ChunkRootPath = "Chunks/";
	public const string TutorialChunkPath = "Chunks/Tutorial";

	List<ChunkMetaData> m_sequence;
	int m_sequenceLength;
	int m_nextIndex;
	bool m_tutorial;

	public bool ready { get; private set; }

	/// <summary>
	/// Starts a new run: builds a fresh sequence, Easy and Medium as many as Track's
	/// difficultyProgression lists, the rest Hard, with scenery from the current goal. A headstart
	/// makes the first chunk a Headstart chunk.
	/// </summary>
	public void LoadChunks()
	{
		ready = false;
		m_nextIndex = 0;
		m_sequence = null;
		SaveGame.SetChunksThisRun(0);

		m_tutorial = MonoSingleton<Game>.inst.IsInTutorialMode;
		if (!m_tutorial)
		{
			int numEasy = 0;
			int numMedium = 0;
			foreach (TrackChunkDifficulty difficulty in Track.inst.difficultyProgression)
			{
				if (difficulty == TrackChunkDifficulty.Easy)
				{
					numEasy++;
				}
				else if (difficulty == TrackChunkDifficulty.Medium)
				{
					numMedium++;
				}
			}

			ChunkDatabase database = new ChunkDatabase(ChunkRootPath);
			m_sequence = database.CreateSequence(numEasy, numMedium);
			database.SetSceneryFromGoal(m_sequence);
			m_sequenceLength = m_sequence.Count;

			if (MonoSingleton<Game>.inst.headstartEquipped)
			{
				m_sequence[0].Difficulty = TrackChunkDifficulty.Headstart;
			}
		}

		ready = true;
	}

	public TrackChunk NextChunk()
	{
		TrackChunk chunk = PeekChunk();
		m_nextIndex++;
		return chunk;
	}

	public TrackChunk PeekChunk()
	{
		string path;
		if (m_tutorial)
		{
			path = TutorialChunkPath;
		}
		else
		{
			// When the sequence runs out, Hard copies of the whole sequence follow, endlessly.
			if (m_nextIndex >= m_sequence.Count)
			{
				ChunkDatabase.DuplicateFirstTracksAtEnd(m_sequence, m_sequenceLength);
			}
			path = ChunkRootPath + m_sequence[m_nextIndex].Filename;
		}

		TrackChunk chunk = Resources.Load(path, typeof(TrackChunk)) as TrackChunk;
		if (chunk == null)
		{
			Debug.LogError("GameMode: no track chunk at Resources path '" + path + "'");
		}
		return chunk;
	}

	/// <summary>
	/// Changes the scenery of every chunk after the one already queued as the next.
	/// </summary>
	public void ReplaceNextTracksEnvironment(ChunkScenery scenery)
	{
		if (m_sequence == null)
		{
			return;
		}
		for (int i = m_nextIndex + 1; i < m_sequence.Count; i++)
		{
			m_sequence[i].Scenery = scenery;
		}
	}

	/// <summary>
	/// Changes the difficulty of every chunk after the one already queued as the next.
	/// </summary>
	public void ReplaceNextTracksDifficulty(TrackChunkDifficulty difficulty)
	{
		if (m_sequence == null)
		{
			return;
		}
		for (int i = m_nextIndex + 1; i < m_sequence.Count; i++)
		{
			m_sequence[i].Difficulty = difficulty;
		}
	}
}
