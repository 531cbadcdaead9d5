using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	// Loads the tutorial run and runs it until the runner has been going for a second.
	static Player Run()
	{
		TestHost.Fresh();
		TestHost.Run("Tutorial", 1f);
		StepWhile(() => !Track.inst.runStarted);
		EngineHost.Run(1f);
		return Player.inst;
	}

	static void StepWhile(Func<bool> condition)
	{
		for (int i = 0; condition(); i++)
		{
			Assert.True(i < 60 * 20, "timed out");
			EngineHost.Step();
		}
	}

	static void Swipe(string direction)
	{
		Program.Apply(direction);
		EngineHost.Run(0.6f);
	}

	// Swipes up, and midAir 0.3 s into the jump; gives the time in the air and the highest point.
	static float Jump(Player player, string midAir, out float top)
	{
		Program.Apply("up");
		float air = 0f;
		top = 0f;
		do
		{
			EngineHost.Step();
			if (!player.grounded)
			{
				air += Time.deltaTime;
				top = Mathf.Max(top, player.position.y);
			}
			if (midAir != null && air >= 0.3f)
			{
				Program.Apply(midAir);
				midAir = null;
			}
		}
		while (air == 0f || !player.grounded);
		return air;
	}

	[Fact]
	public void SwipesMoveJumpAndSlideTheRunner()
	{
		Player player = Run();
		// The saved costume is the default one, whose trail goes on the right hand and left foot.
		Assert.Equal(2, player.Character.GetComponentsInChildren<CostumeTrail>().Length);

		// The runner faces -z, so the left lane is at +x.
		Swipe("left");
		Assert.Equal(TrackLane.Left, player.GetCurrentLane());
		Assert.Equal(Track.LaneWidth, player.position.x, 1);
		Swipe("right");
		Swipe("right");
		Assert.Equal(TrackLane.Right, player.GetCurrentLane());
		Assert.Equal(-Track.LaneWidth, player.position.x, 1);

		float top;
		float air = Jump(player, null, out top);
		Assert.Equal(player.jumpHeight, top, 1);
		Assert.InRange(air, 1f, 1.25f);

		Program.Apply("down");
		float slid = 0f;
		for (int i = 0; i < 60; i++)
		{
			EngineHost.Step();
			if (player.IsSliding())
			{
				slid += Time.deltaTime;
				Assert.True(Physics.GetIgnoreLayerCollision(8, 16));
				Assert.True(player.GetComponentInChildren<SlideUnderCollider>().enabled);
			}
		}
		Assert.InRange(slid, 0.45f, 0.55f);
		Assert.False(Physics.GetIgnoreLayerCollision(8, 16));
		Assert.False(player.GetComponentInChildren<SlideUnderCollider>().enabled);

		// Down in the air cuts the jump short, and the slide follows on landing.
		Assert.True(Jump(player, "down", out top) < air - 0.3f);
		EngineHost.Step();
		Assert.True(player.IsSliding());
	}

	[Fact]
	public void KillSpendsTheShieldsFirstThenDiesOnceUntilRevived()
	{
		Player player = Run();
		Game.inst.shieldEquipped = true;
		player.Kill(false);
		Assert.False(player.killed);
		Assert.True(player.IsInvincible());
		// The shield blinks in its last seconds.
		HashSet<float> scales = new HashSet<float>();
		StepWhile(() => scales.Add(player.m_effectShield.transform.localScale.x) | player.IsInvincible());
		Assert.Equal(new HashSet<float> { 0f, 1f }, scales);

		player.Kill(false);
		player.Kill(true);
		Assert.True(player.killed);
		Assert.True(Game.inst.Paused);
		Assert.True(GameOverButton.inst.gameOverScreen.activeSelf);
		Assert.Single(EngineHost.log, l => l == "Game over screen shown");

		// Revived, the runner waits out the countdown invincible, then runs on.
		player.ReviveWithShield();
		Assert.False(player.killed);
		Assert.False(GameOverButton.inst.gameOverScreen.activeSelf);
		EngineHost.Run(ResumeGame.inst.m_countdownTime - 0.1f);
		Assert.True(Game.inst.Paused);
		EngineHost.Run(0.2f);
		Assert.False(Game.inst.Paused);
		Assert.True(player.IsInvincible());

		// The revival shield takes the next death.
		StepWhile(player.IsInvincible);
		player.Kill(false);
		Assert.False(player.killed);
		Assert.True(player.IsInvincible());
		StepWhile(player.IsInvincible);

		player.godMode = true;
		player.Kill(false);
		Assert.False(player.killed);
		player.godMode = false;
		player.Kill(false);
		Assert.True(player.killed);
	}

	[Fact]
	public void TheShieldOverlayIsOnWhileTheRunnersShieldLasts()
	{
		Player player = Run();
		Behaviour overlay = (Behaviour)UnityEngine.Object.FindObjectOfType(typeof(Player).Assembly.GetType("ShieldPowerup"));
		Camera camera = overlay.GetComponentInChildren<Camera>();
		Assert.False(overlay.enabled || camera.enabled);
		Game.inst.shieldEquipped = true;
		player.Kill(false);
		Assert.True(overlay.enabled && camera.enabled);
		StepWhile(player.IsInvincible);
		Assert.False(overlay.enabled || camera.enabled);
	}

	// Away from a side wall a swipe past the outer lane stumbles; beside the tutorial's second kit's
	// walls it reaches the far lane, and the runner is pushed back after maxTimeToStayInFarLane.
	[Theory]
	[InlineData("left", TrackLane.Left, TrackLane.FarLeft)]
	[InlineData("right", TrackLane.Right, TrackLane.FarRight)]
	public void AFarLaneSwipeReachesTheFarLaneOnlyBesideASideWall(string direction, TrackLane lane, TrackLane farLane)
	{
		Player player = Run();
		Swipe(direction);
		Assert.False(player.vulnerable);
		Swipe(direction);
		Assert.Equal(lane, player.GetCurrentLane());
		Assert.Equal(1, StatsManager.inst.stumbles);
		Assert.True(player.vulnerable);

		StepWhile(() => Track.inst.distance < 75f);
		Program.Apply(direction);
		EngineHost.Run(0.1f);
		Assert.Equal(farLane, player.GetCurrentLane());
		EngineHost.Run(player.maxTimeToStayInFarLane + 0.1f);
		Assert.Equal(lane, player.GetCurrentLane());
		Assert.Equal(1, StatsManager.inst.stumbles);
	}

	[Fact]
	public void ASecondBounceInsideTheVulnerableWindowKills()
	{
		Player player = Run();
		player.BounceLeft();
		EngineHost.Run(player.bounceVulnerableTime + 0.5f);
		Assert.Equal(TrackLane.Left, player.GetCurrentLane());
		player.BounceRight();
		Assert.Equal(TrackLane.Center, player.GetCurrentLane());
		Assert.Equal(2, StatsManager.inst.stumbles);
		EngineHost.Run(1f);
		Assert.False(player.killed);
		player.BounceRight();
		Assert.True(player.killed);
		Assert.Equal(TrackLane.Center, player.GetCurrentLane());
	}

	// The runner runs into a wall whose one triangle has the given material.
	[Theory]
	[InlineData(PlatformPhysicsMaterial.Death, true, TrackLane.Center)]
	[InlineData(PlatformPhysicsMaterial.Bounce1, false, TrackLane.Right)]
	[InlineData(PlatformPhysicsMaterial.Runnable, false, TrackLane.Center)]
	public void APlatformsMaterialDecidesWhetherItKillsOrBounces(PlatformPhysicsMaterial material, bool killed, TrackLane lane)
	{
		Player player = Run();
		GameObject wall = new GameObject("Wall");
		wall.transform.position = player.position + player.transform.forward * 0.3f + Vector3.up * 2f;
		PhysicsMaterialMesh mesh = wall.AddComponent<PhysicsMaterialMesh>();
		mesh.meshCollider = wall.AddComponent<MeshCollider>();
		mesh.materialIndices = new byte[] { (byte)material };
		Platform platform = wall.AddComponent<Platform>();
		typeof(Platform).GetField("m_physicalsMaterialMesh", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(platform, mesh);

		platform.SendMessage("OnCollisionEnter", new Collision(new ContactPoint(Vector3.right, player.GetCapsuleCollider())));
		Assert.Equal(killed, player.killed);
		Assert.Equal(lane, player.GetCurrentLane());
	}

	// The documented example: jump height 1 and apex 3 start the parabola at 2.
	// Each time the run loops run out, the runner swaps between its run controller and a dance
	// override; with one run clip, that one is picked every time.
	[Fact]
	public void RunEndsSwapBetweenTheRunAndTheOnlyDance()
	{
		Player player = Run();
		FieldInfo overrides = typeof(Player).GetField("m_runAnimatorOverrideControllers", BindingFlags.NonPublic | BindingFlags.Instance);
		overrides.SetValue(player, new AnimatorOverrideController[] { ((AnimatorOverrideController[])overrides.GetValue(player))[0] });
		int runLoops = player.runLoopCount;
		player.runLoopCount = 1;
		player.danceLoopCount = 1;
		Animator animator = player.GetComponentInChildren<Animator>();
		RuntimeAnimatorController run = animator.runtimeAnimatorController;

		List<bool> dancing = new List<bool>();
		Assert.True(Task.Run(() =>
		{
			for (int i = 0; i < runLoops + 2; i++)
			{
				player.SendMessage("RunEnd");
				EngineHost.Step();
				dancing.Add(animator.runtimeAnimatorController != run);
			}
		}).Wait(5000), "hung");
		Assert.Equal(new[] { true, false, true }, dancing.GetRange(runLoops - 1, 3));
	}

	[Fact]
	public void JumpHeightFollowsTheDocumentedParabola()
	{
		TestHost.Fresh();
		Player player = EngineHost.Prefab("Runner").AddComponent<Player>();
		Assert.Equal(2f, player.GetJumpHeight(0f, 3f, 1f), 4);
	}
}
