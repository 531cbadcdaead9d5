/*
 * Tests the run track and its chunk sequence: streaming songs on the DSP song clock through a
 * crossfade, pausing on death, and building sequences from the chunk list with VIP songs, scenery
 * and duplicates. It also covers parsing chunk lines and lane offsets. Database builds a
 * ChunkDatabase through its non-public constructor, rooted at the game's chunk path. Chunks makes
 * a list of numbered songs so reordering can be followed. StepUntil advances the engine until a
 * condition holds, under a wall-clock limit. Tests that could loop forever run inside Task.Run
 * with a Wait timeout so they fail instead of hanging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class TrackTests
{
	static ChunkDatabase Database()
	{
		// The constructor is non-public, so reflection creates it with GameMode.ChunkRootPath as
		// its only argument.
		return (ChunkDatabase)Activator.CreateInstance(typeof(ChunkDatabase), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { GameMode.ChunkRootPath }, null);
	}

	static List<ChunkMetaData> Chunks(params TrackChunkDifficulty[] difficulties)
	{
		// Each song is named "Song i" by its position under artist "Band" in scenery BF, so a test
		// can follow where each one ends up.
		return difficulties.Select((d, i) => new ChunkMetaData(string.Empty, "Band", "Song " + i, d, ChunkScenery.BF)).ToList();
	}

	/// <summary>
	/// The deadline is real time, not game time, so a condition that never holds fails the test.
	/// done is checked before each step, so no step runs if it already holds.
	/// </summary>
	static void StepUntil(Func<bool> done, float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds;
		while (!done())
		{
			Assert.True(Time.realtimeSinceStartup < end, "timed out");
			EngineHost.Step();
		}
	}

	[Fact]
	public void ARunStreamsChunksOnTheSongClockThroughATransition()
	{
		TestHost.Fresh();
		EngineHost.LoadScene(Scenes.RunScene);
		Track track = Track.inst;
		// The run must start within 3 seconds of real time and record missionStarted.
		StepUntil(() => track.runStarted, 3f);
		Assert.Contains(DeltaDNA.DDNA.RecordedEvents, e => e.Key == "missionStarted");

		TrackChunk first = track.currentChunk;
		double start = first.chunkStartTime;
		// Track info numbers chunks from 1, counting the current one.
		Assert.Equal("1. " + first.name, track.getDisplayableTrackInfo());
		StepUntil(() => Game.inst.GameplayDspTime > start + 5.0, 10f);
		Assert.Equal(first.chunkAudio.title, track.chyronControllerRight.titleLabel.text);
		// Distance is the chunk's speed times song-clock time since its start: at speed 10, five
		// seconds in gives about 50, within 0.5.
		Assert.Equal(first.playerSpeed * (Game.inst.GameplayDspTime - start), track.distance, 0.5);
		// Lookahead kits stay loaded; a passed kit is gone destroyDelay after it is left.
		Assert.InRange(UnityEngine.Object.FindObjectsOfType<TrackKit>().Length, track.kitLookahead, track.kitLookahead + 1);

		// The next song starts when this one, less its final bar, and both crossfade phases are over.
		double next = start + first.GetAudioLengthWithoutFinalBar() + first.transitionPhase1Time + first.transitionPhase2Time;
		// Just before the next song, the first chunk is still current and uncounted while the
		// player is on the transition kit.
		StepUntil(() => Game.inst.GameplayDspTime >= next - 0.1, 30f);
		Assert.Equal("1. " + first.name, track.getDisplayableTrackInfo());
		Assert.Equal(0, SaveGame.GetChunksThisRun());
		TrackKit transitionKit = track.currentKit;
		Assert.True(transitionKit.isTransitionKit);

		StepUntil(() => Game.inst.GameplayDspTime >= next + 1.0, 2f);
		TrackChunk second = track.currentChunk;
		Assert.NotSame(first, second);
		// The second chunk starts at the computed time to four decimals, tying the track to the
		// song clock.
		Assert.Equal(next, second.chunkStartTime, 4);
		Assert.Equal("2. " + second.name, track.getDisplayableTrackInfo());
		Assert.Equal(1, SaveGame.GetChunksThisRun());
		Assert.Contains(EngineHost.log, l => l.StartsWith("Track: chunk 2: " + second.chunkAudio.artist + " - " + second.chunkAudio.title));

		// The transition kit is as long as the crossfade runs at the blended speed, so the second
		// song's track starts exactly where its song does.
		float transition = first.transitionPhase1Time * first.playerSpeed + first.transitionPhase2Time * (first.playerSpeed + second.playerSpeed) * 0.5f;
		// Example: phase 1 of 2 s at speed 10 gives 20, and phase 2 of 2 s at the blend of 10 and
		// 14 gives 24, so the kit is 44 long.
		Assert.Equal(transition, transitionKit.Length, 2);
		// Expected distance is the first chunk's length plus the transition plus the second speed
		// times the song-clock time past its start.
		float expected = first.GetLength() + transition + second.playerSpeed * (float)(Game.inst.GameplayDspTime - next);
		Assert.Equal(expected, track.distance, 0.5);

		// A death pauses the track and its song; the game-over chyron names the song.
		AudioSource song = second.chunkAudio.GetComponent<AudioSource>();
		Assert.True(song.isPlaying);
		// The death freezes distance exactly and stops the song, while the game-over chyron shows
		// its title.
		Player.inst.Kill(false);
		Assert.Equal(second.chunkAudio.title, track.chyronControllerGameOverScreen.titleLabel.text);
		Assert.True(track.chyronControllerGameOverScreen.titleLabel.gameObject.activeInHierarchy);
		float distance = track.distance;
		EngineHost.Run(1f);
		Assert.Equal(distance, track.distance);
		Assert.False(song.isPlaying);
		Player.inst.Revive();
		// Four seconds after revival the song has resumed and more than 10 units have been
		// covered.
		EngineHost.Run(4f);
		Assert.True(song.isPlaying);
		Assert.True(track.distance > distance + 10f);

		// The crossfade out of this song, scheduled before the death, plays with it on the song clock.
		StepUntil(() => second.nextChunk != null && Game.inst.GameplayDspTime >= second.nextChunk.chunkStartTime - second.transitionPhase1Time - second.transitionPhase2Time + 0.5, 60f);
		// Half a second into the scheduled crossfade, the song's echo clip must be playing.
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.clip == second.chunkAudio.echoAudioClip && s.isPlaying);

		// The next song, scheduled after the pause, is still due with its chunk on the song clock.
		StepUntil(() => Game.inst.GameplayDspTime >= second.nextChunk.chunkStartTime - 0.1, 60f);
		// Time until start between 0.01 and 0.1 shows the song was scheduled against the paused
		// clock, neither early nor late.
		Assert.InRange(second.nextChunk.chunkAudio.timeUntilStart, 0.01f, 0.1f);
	}

	// With one outro and one crossfade sequencer, every chunk is scheduled with those.
	[Fact]
	public void ASingleSequencerServesEveryTransition()
	{
		TestHost.Fresh();
		EngineHost.LoadScene(Scenes.RunScene);
		Track track = Track.inst;
		// Removing the second entry of each list leaves one sequencer of each kind for every
		// transition.
		track.introOutroSequencers.RemoveAt(1);
		track.crossfadeSequencers.RemoveAt(1);

		// Stepping runs on another task, so a scheduling hang fails after 10 s instead of
		// blocking. The 90 s is the StepUntil budget inside.
		Assert.True(Task.Run(() => StepUntil(() => SaveGame.GetChunksThisRun() == 2, 90f)).Wait(10000), "hung");
	}

	[Fact]
	public void CreateSequenceReadsTheChunkListAndSplitsByPosition()
	{
		TestHost.Fresh();
		List<ChunkMetaData> sequence = Database().CreateSequence(2, 1);

		// The list names five songs, one of them twice: each song is played once.
		Assert.Equal(5, sequence.Count);
		Assert.Equal(5, sequence.Select(c => c.Artist + " - " + c.Song).Distinct().Count());
		Assert.Contains(sequence, c => c.Song == "Night Drive");
		// Difficulty follows position in the sequence: two Easy, one Medium, then two Hard.
		Assert.Equal(new[] { TrackChunkDifficulty.Easy, TrackChunkDifficulty.Easy, TrackChunkDifficulty.Medium, TrackChunkDifficulty.Hard, TrackChunkDifficulty.Hard },
			sequence.Select(c => c.Difficulty));
	}

	[Fact]
	public void DuplicateFirstTracksAtEndAppendsHardCopies()
	{
		TestHost.Fresh();
		List<ChunkMetaData> sequence = Chunks(TrackChunkDifficulty.Easy, TrackChunkDifficulty.Medium, TrackChunkDifficulty.Hard);
		// The first two songs are copied to the end as new Hard objects, while the originals keep
		// their difficulty.
		ChunkDatabase.DuplicateFirstTracksAtEnd(sequence, 2);

		Assert.Equal(new[] { "Song 0", "Song 1", "Song 2", "Song 0", "Song 1" }, sequence.Select(c => c.Song));
		Assert.Equal(TrackChunkDifficulty.Hard, sequence[3].Difficulty);
		Assert.Equal(TrackChunkDifficulty.Hard, sequence[4].Difficulty);
		Assert.Equal(TrackChunkDifficulty.Easy, sequence[0].Difficulty);
		Assert.NotSame(sequence[0], sequence[3]);
	}

	[Fact]
	public void VipChunksOverwriteTheFirstAndAreInsertedAmongTheHardOnesInTurn()
	{
		TestHost.Fresh();
		List<ChunkMetaData> sequence = Chunks(TrackChunkDifficulty.Easy, TrackChunkDifficulty.Easy, TrackChunkDifficulty.Hard,
			TrackChunkDifficulty.Hard, TrackChunkDifficulty.Hard, TrackChunkDifficulty.Hard);
		// Six chunks with four Hard and an interval of 2 give three insertions, making nine
		// chunks.
		Database().InsertVIPChunksIntoSequence(sequence, "VIP", "Star", new[] { "Hit A", "Hit B" }, ChunkScenery.ZL, 2);

		// The first two slots take the VIP songs but keep their difficulty; from the first Hard
		// chunk on, one VIP song follows each regular one, the songs repeating in their order.
		Assert.Equal(9, sequence.Count);
		Assert.Equal(new[] { "Star", "Star", "Band", "Star", "Band", "Star", "Band", "Star", "Band" }, sequence.Select(c => c.Artist));
		Assert.Equal(TrackChunkDifficulty.Easy, sequence[1].Difficulty);
		Assert.Equal(new[] { "Song 2", "Song 3", "Song 4", "Song 5" }, new[] { 2, 4, 6, 8 }.Select(i => sequence[i].Song));
		string[] vip = new[] { 3, 5, 7 }.Select(i => sequence[i].Song).ToArray();
		// Which VIP song comes first is not fixed; both must appear, then repeat in the same
		// order.
		Assert.Equal(new[] { "Hit A", "Hit B" }, vip.Take(2).OrderBy(s => s));
		Assert.Equal(vip[0], vip[2]);
		// A VIP filename is path, artist, song, Hard and scenery joined as shown.
		Assert.Equal("VIP/Star - " + vip[0] + " - Hard - ZL", sequence[3].Filename);

		// An interval of 1 puts one VIP song before each regular Hard chunk.
		sequence = Chunks(TrackChunkDifficulty.Easy, TrackChunkDifficulty.Hard, TrackChunkDifficulty.Hard);
		// An interval of 1 runs under a 5 s Wait so an endless insert loop fails instead of
		// hanging.
		Assert.True(Task.Run(() => Database().InsertVIPChunksIntoSequence(sequence, "VIP", "Star", new[] { "Hit A" }, ChunkScenery.ZL, 1)).Wait(5000));
		Assert.Equal(new[] { "Star", "Star", "Band", "Star", "Band" }, sequence.Select(c => c.Artist));
	}

	[Fact]
	public void VipSceneryLeavesEveryNthHardChunkItsOwn()
	{
		TestHost.Fresh();
		List<ChunkMetaData> sequence = Chunks(TrackChunkDifficulty.Easy, TrackChunkDifficulty.Hard, TrackChunkDifficulty.Hard,
			TrackChunkDifficulty.Hard, TrackChunkDifficulty.Hard, TrackChunkDifficulty.Hard, TrackChunkDifficulty.Hard);
		sequence[3].Scenery = ChunkScenery.ZL;
		// Counting only Hard chunks not already in ZL (positions 1, 2, 4, 5 and 6), every third
		// one, position 4, keeps BF.
		Database().SetSceneryForVIPArtist(sequence, ChunkScenery.ZL, 3);

		// The Easy chunk and the one already in the VIP scenery are not counted.
		Assert.Equal(new[] { ChunkScenery.BF, ChunkScenery.ZL, ChunkScenery.ZL, ChunkScenery.ZL, ChunkScenery.BF, ChunkScenery.ZL, ChunkScenery.ZL },
			sequence.Select(c => c.Scenery));
	}

	[Fact]
	public void SceneryComesFromTheGoalInTurnElseFromShuffledPasses()
	{
		TestHost.Fresh();
		GoalManager goals = new GameObject("GoalManager").AddComponent<GoalManager>();
		// The goal's ratio SNOW, SNOW, TRON is used in turn and repeats over the seven chunks.
		goals.goals.Add(new GoalManager.Goal { environmentRatio = { ChunkScenery.SNOW, ChunkScenery.SNOW, ChunkScenery.TRON } });
		goals.goals.Add(new GoalManager.Goal());
		ChunkDatabase database = Database();

		// A default array gives seven chunks of the first difficulty; only their count matters
		// here.
		List<ChunkMetaData> sequence = Chunks(new TrackChunkDifficulty[7]);
		database.SetSceneryFromGoal(sequence);
		Assert.Equal(new[] { ChunkScenery.SNOW, ChunkScenery.SNOW, ChunkScenery.TRON, ChunkScenery.SNOW, ChunkScenery.SNOW, ChunkScenery.TRON, ChunkScenery.SNOW },
			sequence.Select(c => c.Scenery));

		// The level 1 goal has no ratio, so sceneries come in shuffled passes: each run of five
		// chunks holds every scenery.
		goals.currentLevel = 1;
		sequence = Chunks(new TrackChunkDifficulty[10]);
		database.SetSceneryFromGoal(sequence);
		int sceneries = Enum.GetValues(typeof(ChunkScenery)).Length;
		Assert.Equal(sceneries, sequence.Take(5).Select(c => c.Scenery).Distinct().Count());
		Assert.Equal(sceneries, sequence.Skip(5).Select(c => c.Scenery).Distinct().Count());
	}

	[Theory]
	[InlineData("", "The Lanterns - Night Drive - Medium - SNOW")]
	[InlineData("Vip", "Vip/The Lanterns - Night Drive - Medium - SNOW")]
	public void ChunkMetaDataParsesItsLineAndNamesItsFile(string path, string filename)
	{
		TestHost.Fresh();
		// Spaces around the parts are trimmed, and a hyphen without spaces still splits artist
		// from song.
		ChunkMetaData meta = new ChunkMetaData(" The Lanterns -Night Drive- Medium - SNOW ");
		Assert.Equal("The Lanterns", meta.Artist);
		Assert.Equal("Night Drive", meta.Song);
		Assert.Equal(TrackChunkDifficulty.Medium, meta.Difficulty);
		Assert.Equal(ChunkScenery.SNOW, meta.Scenery);
		// A non-empty path is prefixed to the name with a slash.
		meta.Path = path;
		Assert.Equal(filename, meta.Filename);
	}

	[Fact]
	public void AMalformedChunkLineIsLogged()
	{
		TestHost.Fresh();
		// An unknown difficulty falls back to Easy. The whole line is logged first, then an error
		// naming the bad value.
		ChunkMetaData meta = new ChunkMetaData("Solo Artist - Song - Impossible - BF");
		Assert.Equal("Song", meta.Song);
		Assert.Equal(TrackChunkDifficulty.Easy, meta.Difficulty);
		Assert.Equal("Error: Solo Artist - Song - Impossible - BF", EngineHost.log[0]);
		Assert.StartsWith("Error: ", EngineHost.log[1]);
		Assert.Contains("Impossible", EngineHost.log[1]);
	}

	[Theory]
	[InlineData(TrackLane.FarLeft, -9f)]
	[InlineData(TrackLane.Left, -4.5f)]
	[InlineData(TrackLane.MidLeft, -2.25f)]
	[InlineData(TrackLane.Center, 0f)]
	[InlineData(TrackLane.MidRight, 2.25f)]
	[InlineData(TrackLane.Right, 4.5f)]
	[InlineData(TrackLane.FarRight, 9f)]
	public void LaneOffsetsAreLaneWidthsAcross(TrackLane lane, float x)
	{
		TestHost.Fresh();
		// Each lane step doubles the offset outward: 2.25 for the mid lanes, 4.5 for the side
		// lanes and 9 for the far lanes, on x only.
		Assert.Equal(new Vector3(x, 0f, 0f), Track.GetLaneOffset(lane));
	}
}
