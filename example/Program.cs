using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's part of the game: registers the scene builders, loads the first scene, runs the loop
/// for a given time with the steps of the command line, prints what a player would see, then quits as
/// the engine does.
/// Usage: [SCENE] [SECONDS] [T:left|right|up|down|tap | T:Type.Method[=ARG] ...]
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "SplashLoader";
		float seconds = 30f;
		var steps = new List<KeyValuePair<float, string>>();
		int positional = 0;
		foreach (string arg in args)
		{
			int colon = arg.IndexOf(':');
			float number;
			if (colon > 0 && float.TryParse(arg.Substring(0, colon), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				steps.Add(new KeyValuePair<float, string>(number, arg.Substring(colon + 1)));
			}
			else if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				seconds = number;
				positional = 2;
			}
			else if (positional == 0)
			{
				scene = arg;
				positional = 1;
			}
			else
			{
				Console.Error.WriteLine("usage: example [SCENE] [SECONDS] [T:left|right|up|down|tap|T:Type.Method[=ARG]]...");
				return 2;
			}
		}
		steps = steps.OrderBy(s => s.Key).ToList();

		Scenes.RegisterAll();
		// The player's Facebook friends, with the score Facebook holds for each (level << 25 | score).
		FB.SetFriends(("100000000000002", "Ann Lee", (3L << 25) | 12345), ("100000000000003", "Bob", (1L << 25) | 800));
		Console.WriteLine("SCENE " + scene);
		EngineHost.LoadScene(scene);

		float start = Time.realtimeSinceStartup;
		int next = 0;
		string level = scene;
		while (Time.realtimeSinceStartup - start < seconds)
		{
			if (Application.loadedLevelName != level)
			{
				level = Application.loadedLevelName;
				Console.WriteLine("SCENE " + level);
			}
			while (next < steps.Count && steps[next].Key <= Time.realtimeSinceStartup - start)
			{
				Apply(steps[next++].Value);
			}
			EngineHost.Step();
		}

		Console.WriteLine(State());
		EngineHost.Quit();
		return 0;
	}

	/// <summary>
	/// A gesture is injected as a touch; anything else is a message sent to the first object that
	/// carries the named component, as a button press, a collision or an animation event would be.
	/// Only the component's public methods and the engine's own messages (On...) may be named.
	/// </summary>
	public static void Apply(string step)
	{
		Console.WriteLine("STEP " + step);
		switch (step)
		{
		case "left": EngineHost.Swipe(new Vector2(-200f, 0f)); return;
		case "right": EngineHost.Swipe(new Vector2(200f, 0f)); return;
		case "up": EngineHost.Swipe(new Vector2(0f, 200f)); return;
		case "down": EngineHost.Swipe(new Vector2(0f, -200f)); return;
		case "tap": EngineHost.Tap(); return;
		}

		string call = step;
		string arg = null;
		int eq = step.IndexOf('=');
		if (eq >= 0)
		{
			call = step.Substring(0, eq);
			arg = step.Substring(eq + 1);
		}
		int dot = call.LastIndexOf('.');
		if (dot <= 0)
		{
			Console.WriteLine("STEP not understood: " + step);
			return;
		}
		string typeName = call.Substring(0, dot);
		string method = call.Substring(dot + 1);

		Type type = AppDomain.CurrentDomain.GetAssemblies()
			.SelectMany(a => a.GetTypes())
			.FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
		Component target = type == null ? null : UnityEngine.Object.FindObjectsOfType(type).OfType<Component>().FirstOrDefault();
		if (target == null)
		{
			Console.WriteLine("STEP no object carries " + typeName);
			return;
		}
		if (!method.StartsWith("On") && !type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Any(m => m.Name == method))
		{
			Console.WriteLine("STEP refused: " + typeName + "." + method + " is not a public method or an engine message");
			return;
		}

		if (arg == null && method.StartsWith("OnCollision"))
		{
			// A collision with the runner, as the physics engine would report it.
			Collider runner = Player.inst.GetCapsuleCollider();
			Vector3 normal = (runner.transform.position - target.transform.position).normalized;
			target.SendMessage(method, new Collision(new ContactPoint(normal, runner)));
		}
		else if (arg == null)
		{
			target.SendMessage(method);
		}
		else
		{
			target.SendMessage(method, ParseArg(arg));
		}
	}

	static object ParseArg(string arg)
	{
		int i;
		float f;
		bool b;
		if (int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
		{
			return i;
		}
		if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
		{
			return f;
		}
		if (bool.TryParse(arg, out b))
		{
			return b;
		}
		// A button that passes an object (a popup to dismiss) names it.
		GameObject go = GameObject.Find(arg);
		return go != null ? (object)go : arg;
	}

	/// <summary>
	/// The scene, in a run what the HUD shows (distance, score, coins, multiplier, lane, alive), in
	/// the front end the panel on screen, the coins and diamonds banked and the leaderboard rows shown.
	/// </summary>
	public static string State()
	{
		string state = "STATE scene=" + Application.loadedLevelName;
		if (Track.HasInstance() && Player.HasInstance() && StatsManager.HasInstance())
		{
			StatsManager stats = StatsManager.inst;
			Player player = Player.inst;
			state += string.Format(CultureInfo.InvariantCulture,
				" distance={0:0.0} score={1} coins={2} multiplier={3} lane={4} alive={5}",
				Track.inst.distance, stats.score, stats.coins, stats.effectiveMultiplier, player.GetCurrentLane(), !player.killed);
		}
		if (PanelController.Instance != null && PanelController.Instance.CurrentPanel != null)
		{
			state += " panel=" + PanelController.Instance.CurrentPanel.name;
		}
		if (PanelController.Instance != null)
		{
			state += " bank=" + SaveGame.GetRegularCurrencyNumber() + "c/" + SaveGame.GetPremiumCurrencyNumber() + "d";
		}
		LeaderboardEntry[] rows = UnityEngine.Object.FindObjectsOfType<LeaderboardEntry>();
		if (rows.Length > 0)
		{
			state += " leaderboard=[" + string.Join("; ", rows.OrderByDescending(r => r.transform.localPosition.y)
				.Select(r => r.RankingLabel.text + " " + r.NameLabel.text + " " + r.ScoreLabel.text)) + "]";
		}
		return state;
	}
}
