using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class OnTrackTests
{
	// Starts the normal run; its first chunk begins with the pickups kit (a five-coin arc at
	// 8-16, a diamond at 24), then the stream kit (coin stream 66-96, an Up beat swipe at 106).
	static StatsManager StartRun()
	{
		TestHost.Fresh();
		TestHost.Run(Scenes.RunScene, 0.1f);
		return StatsManager.inst;
	}

	static void RunTo(float distance)
	{
		for (int i = 0; i < 3000 && Track.inst.distance < distance; i++)
		{
			EngineHost.Step();
		}
	}

	[Fact]
	public void TheRunnerCollectsTheCoinRowAndTheDiamond()
	{
		StatsManager stats = StartRun();
		OnTrack[] row = Object.FindObjectOfType<OnTrackGroup>().GetComponentsInChildren<OnTrack>(true);

		RunTo(27f);

		Assert.Equal(5, stats.coins);
		Assert.Equal(1, stats.diamonds);
		Assert.Equal(5 * stats.coinScore + stats.diamondScore, stats.score);
		Assert.Equal(6, stats.totalCoins + stats.totalDiamonds);
		Assert.Contains("score=100 coins=5", Program.State());
		// Each pickup flagged its OnTrack, and the kit gave the coin back to its pool.
		Assert.All(row, onTrack => Assert.False(onTrack.prefabInst.gameObject.activeSelf));
	}

	// Staying on the line to the last node completes the stream (1.7 s counted as 2), and a jump
	// after that leaves it complete; a jump or a lane change on the way fails it, and its nodes
	// fade to the fail state.
	[Theory]
	[InlineData(null, 0f, 1)]
	[InlineData("up", 97f, 1)]
	[InlineData("up", 72f, 0)]
	[InlineData("left", 72f, 0)]
	public void TheCoinStreamCompletesOnlyOnTheLine(string gesture, float at, int completed)
	{
		StatsManager stats = StartRun();
		RunTo(at);
		if (gesture != null)
		{
			Program.Apply(gesture);
		}
		RunTo(101f);

		Assert.Equal(completed, stats.coinStreamsCompleted);
		Assert.Equal(completed == 1, EngineHost.log.Contains("StatsManager: CoinStreamComplete (2)"));
		CoinStreamTextureState state = completed == 1 ? CoinStreamTextureState.Enabled : CoinStreamTextureState.Fail;
		CoinStreamOnTrackPrefab[] nodes = Object.FindObjectsOfType<CoinStreamOnTrackPrefab>();
		Assert.Equal(4, nodes.Length);
		Assert.All(nodes, node => Assert.Equal(Vector2.right * (int)state / 4f, node.renderer.material.mainTextureOffset));
	}

	// A failed stream switches its nodes off; the next stream takes them from the pool, and on the
	// line they play their hits again.
	[Fact]
	public void TheStreamAfterAFailedOnePlaysItsNodeHits()
	{
		StatsManager stats = StartRun();
		RunTo(72f);
		Program.Apply("left");
		RunTo(110f);
		Program.Apply("right");
		RunTo(280f);

		Assert.Equal(1, stats.coinStreamsCompleted);
		CoinStreamOnTrackPrefab[] nodes = Object.FindObjectsOfType<CoinStreamOnTrackPrefab>();
		Assert.All(nodes.OrderByDescending(node => node.transform.position.z).Take(3), node => Assert.Null(node.HitEffectLocator));
	}

	[Theory]
	[InlineData("up", 1, 0)]
	[InlineData("left", 0, 1)]
	[InlineData(null, 0, 1)]
	public void ABeatSwipeIsJudgedOnce(string gesture, int successes, int fails)
	{
		StatsManager stats = StartRun();
		for (int i = 0; i < 600 && !BeatSwipe.IsOnABeatSwipe(); i++)
		{
			EngineHost.Step();
		}
		Assert.Equal(BeatSwipe.Direction.Up, BeatSwipe.GetCurrentDirection());
		int multiplier = stats.multiplier;
		if (gesture != null)
		{
			Program.Apply(gesture);
		}
		RunTo(116f);

		Assert.Equal(successes, stats.beatSwipeSuccesses);
		Assert.Equal(fails, stats.beatSwipeFails);
		Assert.Equal(successes, stats.beatSwipeStreak);
		Assert.Equal(successes == 1 ? multiplier + 1 : 1, stats.multiplier);
		Assert.Equal(successes, PlayerPrefs.GetInt("Achievement_" + Achievements.m_achievementBeatswipesInARow));
	}

	[Fact]
	public void OnTrackIsFlaggedForRemovalByTime()
	{
		TestHost.Fresh();
		EngineHost.Run(1f);
		OnTrack now = new GameObject("Now").AddComponent<OnTrack>();
		OnTrack later = new GameObject("Later").AddComponent<OnTrack>();
		Assert.False(now.destroy);

		// Any assignment, false too, flags it now.
		now.destroy = false;
		later.DestroyDelayed(0.5f);
		Assert.True(now.destroy);
		EngineHost.Run(0.45f);
		Assert.False(later.destroy);
		EngineHost.Run(0.1f);
		Assert.True(later.destroy);
	}

	// Grouped coins sit on the runner's jump arc from the first of them (height h(1-(t-1)^2),
	// t the distance behind the first over one jump's length), each turned rotateYDelta more.
	[Fact]
	public void AGroupLaysItsObjectsOnTheJumpArc()
	{
		StartRun();
		OnTrackGroup group = Object.FindObjectOfType<OnTrackGroup>();
		OnTrack[] row = group.GetComponentsInChildren<OnTrack>(true).OrderByDescending(o => o.transform.position.z).ToArray();
		Player player = Player.inst;
		float jumpLength = Track.inst.currentChunk.playerSpeed * player.jumpTime;
		Vector3 first = row[0].transform.position;

		Assert.Equal(5, row.Length);
		for (int i = 0; i < row.Length; i++)
		{
			float t = (first.z - row[i].transform.position.z) / jumpLength;
			Assert.Equal(first.y + player.jumpHeight * (1f - (t - 1f) * (t - 1f)), row[i].transform.position.y, 4);
			if (i > 0)
			{
				float turn = row[i].transform.localEulerAngles.y - row[i - 1].transform.localEulerAngles.y;
				Assert.Equal(group.rotateYDelta, Mathf.Repeat(turn, 360f), 3);
			}
		}
		Assert.True(row[4].transform.position.y > row[1].transform.position.y + 0.5f);
	}

	// The stored distance is compared with the squared distance: 25 means 5 units.
	[Theory]
	[InlineData(4.9f, true)]
	[InlineData(5f, false)]
	public void ASpawnAnimationTriggersWithinItsSquaredRange(float distance, bool expected)
	{
		TestHost.Fresh();
		SpawnAnimation spawn = new GameObject("Sign").AddComponent<SpawnAnimation>();
		spawn.spawnDistanceIndex = 1;
		spawn.transform.position = new Vector3(0f, 1f, -distance);

		Assert.Equal(expected, spawn.ShouldTrigger(new Vector3(0f, 1f, 0f), new List<float> { 100f, 25f }));
	}

	// The hazards kit, the run's third, has a car at 128 driving at the runner, a ramp up to a
	// glider at 140, a ring at 152 and an enemy at 174, all in the centre lane.
	[Fact]
	public void AVehicleDrivesAtItsSpeedToMeetTheRunnerAtItsPlace()
	{
		StartRun();
		RunTo(100f);
		Vehicle car = Object.FindObjectOfType<Vehicle>();
		Vector3 start = car.transform.position;
		EngineHost.Step();
		Assert.Equal(start + Vector3.forward * car.speed * Time.deltaTime, car.transform.position);
		while (Player.inst.position.z > car.transform.parent.position.z)
		{
			EngineHost.Step();
		}
		Assert.InRange(car.transform.position.z - car.transform.parent.position.z, -0.5f, 0.5f);
	}

	[Fact]
	public void TheGliderStartsAGlideThatPassesThroughTheLiftedRing()
	{
		StartRun();
		RunTo(138f);
		Assert.False(Player.inst.IsGliding());
		RunTo(142f);
		Assert.True(Player.inst.IsGliding());
		Collider ring = Object.FindObjectOfType<GlidingTargetPositioner>().transform.parent.collider;
		while (Player.inst.position.z > ring.transform.position.z)
		{
			EngineHost.Step();
		}
		Assert.True(ring.bounds.Intersects(Player.inst.GetCapsuleCollider().bounds));
	}

	// The host sends the enemy's fire animation event.
	[Theory]
	[InlineData(null, true)]
	[InlineData("left", false)]
	public void AnEnemyKillsTheRunnerInItsLaneOnly(string gesture, bool killed)
	{
		StartRun();
		RunTo(100f);
		if (gesture != null)
		{
			Program.Apply(gesture);
		}
		RunTo(171f);
		Program.Apply("Enemy.OnFireStart");
		Assert.Equal(killed, Player.inst.killed);
	}
}
