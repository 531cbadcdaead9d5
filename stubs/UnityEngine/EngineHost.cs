// Stand-in host for the Unity engine: scenes, prefabs, the frame loop, messages, coroutines and input injection (not the real engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static float frameTime = 1f / 60f;
		public static List<string> log = new List<string>();
		public static string resourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static int screenWidth = 720, screenHeight = 1280;
		public static float screenDpi = 320f;
		public static SystemLanguage systemLanguage = SystemLanguage.English;

		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static List<Collider> s_colliders = new List<Collider>();
		internal static List<AudioSource> s_audioSources = new List<AudioSource>();
		internal static Dictionary<string, Object> s_resources = new Dictionary<string, Object>();
		internal static int s_buildDepth;
		internal static string s_loadedLevel = "";
		internal static int s_loadedLevelIndex = -1;

		static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static List<string> s_sceneOrder = new List<string>();
		static string s_pendingLevel;
		static bool s_inFrame;
		static bool s_loading;
		static List<KeyValuePair<Object, double>> s_destroys = new List<KeyValuePair<Object, double>>();
		static List<Coroutine> s_coroutines = new List<Coroutine>();
		static List<Invocation> s_invokes = new List<Invocation>();
		static Queue<Touch[]> s_touchFrames = new Queue<Touch[]>();
		static Dictionary<Type, Dictionary<string, MethodInfo[]>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public double time;
			public float rate;
		}

		public static void RegisterScene(string name, Action build)
		{
			if (!s_scenes.ContainsKey(name))
			{
				s_sceneOrder.Add(name);
			}
			s_scenes[name] = build;
		}

		public static void LoadScene(string name)
		{
			if (!s_scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in s_objects.ToArray())
			{
				if (!go.m_destroyed && go.transform.m_parent == null && !go.m_prefab && !go.m_dontDestroyOnLoad)
				{
					DestroyNow(go);
				}
			}
			s_loadedLevel = name;
			// The level index is the order of first registration, standing in for the
			// build-settings order Unity uses.
			s_loadedLevelIndex = s_sceneOrder.IndexOf(name);
			s_loading = true;
			try
			{
				Build(s_scenes[name]);
				foreach (MonoBehaviour b in s_behaviours.ToArray())
				{
					if (IsLive(b))
					{
						CallMethod(b, "OnLevelWasLoaded", s_loadedLevelIndex, true);
					}
				}
			}
			finally
			{
				s_loading = false;
			}
		}

		// Application.LoadLevel: at the end of the current frame, or at once outside a frame.
		internal static void RequestLoad(string name)
		{
			if (s_inFrame || s_loading)
			{
				s_pendingLevel = name;
			}
			else
			{
				LoadScene(name);
			}
		}

		public static void Build(Action build)
		{
			s_buildDepth++;
			try
			{
				build();
			}
			finally
			{
				s_buildDepth--;
			}
			if (s_buildDepth == 0)
			{
				foreach (GameObject go in s_objects.ToArray())
				{
					if (!go.m_destroyed && go.transform.m_parent == null)
					{
						Refresh(go);
					}
				}
			}
		}

		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			go.m_prefab = true;
			return go;
		}

		public static void RegisterResource(string path, Object obj)
		{
			s_resources[path] = obj;
		}

		public static void Swipe(Vector2 delta)
		{
			Vector2 centre = new Vector2(screenWidth * 0.5f, screenHeight * 0.5f);
			QueueTouch(TouchPhase.Began, centre);
			QueueTouch(TouchPhase.Moved, centre + delta);
			QueueTouch(TouchPhase.Ended, centre + delta);
		}

		public static void Tap()
		{
			Vector2 centre = new Vector2(screenWidth * 0.5f, screenHeight * 0.5f);
			QueueTouch(TouchPhase.Began, centre);
			QueueTouch(TouchPhase.Ended, centre);
		}

		static void QueueTouch(TouchPhase phase, Vector2 position)
		{
			Touch t = new Touch();
			t.phase = phase;
			t.position = position;
			s_touchFrames.Enqueue(new Touch[] { t });
		}

		// Broadcasts OnApplicationPause(paused) to every live behaviour of the scene.
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in s_behaviours.ToArray())
			{
				if (IsLive(b))
				{
					CallMethod(b, "OnApplicationPause", paused, true);
				}
			}
		}

		// The application quits: OnApplicationQuit to every live behaviour, then PlayerPrefs are written.
		public static void Quit()
		{
			foreach (MonoBehaviour b in s_behaviours.ToArray())
			{
				if (IsLive(b))
				{
					CallMethod(b, "OnApplicationQuit", null, false);
				}
			}
			PlayerPrefs.Save();
		}

		public static void Run(float seconds)
		{
			// Time moves only in whole frames of frameTime, never by the wall clock as in Unity;
			// Run(1) at the default 1/60 runs 60 frames, the half-frame margin keeping float
			// rounding from adding a 61st.
			double end = Time.s_realtime + seconds - frameTime * 0.5;
			while (Time.s_realtime < end)
			{
				Step();
			}
		}

		public static void Step()
		{
			s_inFrame = true;
			try
			{
				// Input.touches holds one queued frame or none, so a Tap lasts two frames and a
				// Swipe three, with the move made in one jump; no device touches are read.
				Input.s_touches = s_touchFrames.Count > 0 ? s_touchFrames.Dequeue() : new Touch[0];
				Time.s_frameCount++;
				Time.s_realtime += frameTime;
				AudioSettings.s_dspTime += frameTime;
				Time.s_deltaTime = frameTime * Time.timeScale;
				Time.s_time += Time.s_deltaTime;

				RunStarts();
				Time.s_fixedAccumulator += Time.s_deltaTime;
				while (Time.timeScale > 0f && Time.s_fixedAccumulator >= Time.fixedDeltaTime - 1E-6)
				{
					Time.s_fixedAccumulator -= Time.fixedDeltaTime;
					Time.s_fixedTime += Time.fixedDeltaTime;
					Time.s_inFixedStep = true;
					try
					{
						RunStarts();
						CallAll("FixedUpdate");
						Physics.UpdateTriggers();
					}
					finally
					{
						Time.s_inFixedStep = false;
					}
				}
				CallAll("Update");
				RunInvokes();
				ResumeCoroutines();
				CallAll("LateUpdate");
				// Every registered AudioSource advances, even a disabled one or one on an inactive
				// object, where Unity stops such a source.
				foreach (AudioSource a in s_audioSources.ToArray())
				{
					a.Advance(frameTime);
				}
				RunDestroys();
			}
			finally
			{
				s_inFrame = false;
			}
			if (s_pendingLevel != null)
			{
				string level = s_pendingLevel;
				s_pendingLevel = null;
				LoadScene(level);
			}
		}

		public static void Reset()
		{
			// A second pass destroys what an OnDestroy made (e.g. a singleton's inst created again).
			for (int pass = 0; pass < 2; pass++)
			{
				foreach (GameObject go in s_objects.ToArray())
				{
					if (!go.m_destroyed && go.transform.m_parent == null)
					{
						DestroyNow(go);
					}
				}
			}
			s_objects.Clear();
			s_behaviours.Clear();
			s_colliders.Clear();
			s_audioSources.Clear();
			s_resources.Clear();
			s_scenes.Clear();
			s_sceneOrder.Clear();
			s_destroys.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_touchFrames.Clear();
			s_pendingLevel = null;
			s_loading = false;
			s_loadedLevel = "";
			s_loadedLevelIndex = -1;
			s_buildDepth = 0;
			log.Clear();
			Input.s_touches = new Touch[0];
			Time.Reset();
			AudioSettings.s_dspTime = 0;
			AudioListener.volume = 1f;
			AudioListener.pause = false;
			Physics.Reset();
			PlayerPrefs.Unload();
			Screen.s_width = -1;
			Screen.s_height = -1;
			screenWidth = 720;
			screenHeight = 1280;
			screenDpi = 320f;
			systemLanguage = SystemLanguage.English;
			frameTime = 1f / 60f;
			resourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
			Social.Active = null;
			// A fixed seed makes Random repeat the same sequence after every Reset, where Unity
			// seeds it differently at each launch.
			Random.s_random = new System.Random(12345);
		}

		// ---- lifecycle

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour)
			{
				s_behaviours.Add((MonoBehaviour)c);
			}
			else if (c is Collider)
			{
				s_colliders.Add((Collider)c);
			}
			else if (c is AudioSource)
			{
				s_audioSources.Add((AudioSource)c);
			}
		}

		internal static bool IsLive(MonoBehaviour b)
		{
			return !b.m_destroyed && b.m_gameObject.activeInHierarchy && b.m_gameObject.inScene;
		}

		// Brings the behaviours of go and its children in line with their activation: Awake on first activation, OnEnable/OnDisable.
		internal static void Refresh(GameObject go)
		{
			if (s_buildDepth > 0 || go.m_destroyed)
			{
				return;
			}
			foreach (Component c in go.m_components.ToArray())
			{
				if (c is MonoBehaviour)
				{
					RefreshBehaviour((MonoBehaviour)c);
				}
			}
			foreach (Transform child in go.transform.m_children.ToArray())
			{
				Refresh(child.m_gameObject);
			}
		}

		internal static void RefreshBehaviour(MonoBehaviour b)
		{
			if (s_buildDepth > 0 || b.m_destroyed)
			{
				return;
			}
			bool live = IsLive(b);
			if (live && !b.m_awoken)
			{
				b.m_awoken = true;
				CallMethod(b, "Awake", null, false);
				live = IsLive(b);
			}
			bool enabled = live && b.m_enabled;
			if (enabled && !b.m_enabledState)
			{
				b.m_enabledState = true;
				CallMethod(b, "OnEnable", null, false);
			}
			else if (!enabled && b.m_enabledState)
			{
				b.m_enabledState = false;
				CallMethod(b, "OnDisable", null, false);
			}
			if (!b.m_destroyed && !b.m_gameObject.activeInHierarchy)
			{
				StopCoroutines(b);
			}
		}

		static void RunStarts()
		{
			for (int i = 0; i < s_behaviours.Count; i++)
			{
				MonoBehaviour b = s_behaviours[i];
				if (!b.m_started && b.m_enabledState && !b.m_destroyed)
				{
					b.m_started = true;
					CallMethod(b, "Start", null, false);
				}
			}
		}

		static void CallAll(string method)
		{
			int count = s_behaviours.Count;
			for (int i = 0; i < count; i++)
			{
				MonoBehaviour b = s_behaviours[i];
				if (b.m_started && b.m_enabledState && !b.m_destroyed)
				{
					CallMethod(b, method, null, false);
				}
			}
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			s_destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_time + delay));
		}

		static void RunDestroys()
		{
			for (int i = 0; i < s_destroys.Count; i++)
			{
				if (s_destroys[i].Value <= Time.s_time + 1E-6)
				{
					Object o = s_destroys[i].Key;
					s_destroys.RemoveAt(i--);
					DestroyNow(o);
				}
			}
			s_objects.RemoveAll(o => o.m_destroyed);
			s_behaviours.RemoveAll(b => b.m_destroyed);
			s_colliders.RemoveAll(c => c.m_destroyed);
			s_audioSources.RemoveAll(a => a.m_destroyed);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null)
			{
				List<GameObject> all = new List<GameObject>();
				CollectHierarchy(go, all);
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_components.ToArray())
					{
						DisableForDestroy(c);
					}
				}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_components.ToArray())
					{
						FinishDestroy(c);
					}
					g.m_destroyed = true;
				}
				if (go.transform.m_parent != null)
				{
					go.transform.m_parent.m_children.Remove(go.transform);
				}
			}
			else if (component != null)
			{
				DisableForDestroy(component);
				FinishDestroy(component);
				component.m_gameObject.m_components.Remove(component);
			}
			else
			{
				obj.m_destroyed = true;
			}
		}

		static void CollectHierarchy(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.m_children.ToArray())
			{
				CollectHierarchy(child.m_gameObject, all);
			}
		}

		static void DisableForDestroy(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b.m_enabledState)
			{
				b.m_enabledState = false;
				CallMethod(b, "OnDisable", null, false);
			}
		}

		static void FinishDestroy(Component c)
		{
			if (c.m_destroyed)
			{
				return;
			}
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				if (b.m_awoken)
				{
					CallMethod(b, "OnDestroy", null, false);
				}
				StopCoroutines(b);
				CancelInvoke(b);
			}
			c.m_destroyed = true;
		}

		// ---- messages

		static MethodInfo[] FindMethods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_methods.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				s_methods[type] = byName;
			}
			MethodInfo[] found;
			if (!byName.TryGetValue(name, out found))
			{
				found = new MethodInfo[0];
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					List<MethodInfo> level = new List<MethodInfo>();
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
						{
							level.Add(m);
						}
					}
					if (level.Count > 0)
					{
						found = level.ToArray();
						break;
					}
				}
				byName[name] = found;
			}
			return found;
		}

		// Calls the most-derived method of that name (0 or 1 parameter) on b; an IEnumerator result runs as a coroutine. Returns the result, or null when there is no such method.
		internal static object CallMethod(MonoBehaviour b, string name, object arg, bool hasArg)
		{
			bool received;
			return CallMethod(b, name, arg, hasArg, out received);
		}

		internal static object CallMethod(MonoBehaviour b, string name, object arg, bool hasArg, out bool received)
		{
			MethodInfo[] candidates = FindMethods(b.GetType(), name);
			received = candidates.Length > 0;
			if (!received)
			{
				return null;
			}
			MethodInfo method = null;
			foreach (MethodInfo m in candidates)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (hasArg && ps.Length == 1 && Fits(ps[0].ParameterType, ref arg))
				{
					method = m;
					break;
				}
				if (ps.Length == 0 && method == null)
				{
					method = m;
				}
			}
			if (method == null)
			{
				Debug.LogError("Failed to call function " + name + " of class " + b.GetType().Name + (hasArg ? " with an argument of type " + (arg == null ? "null" : arg.GetType().Name) : " with no parameters but the function requires 1."));
				return null;
			}
			object result = null;
			try
			{
				result = method.Invoke(b, method.GetParameters().Length == 1 ? new object[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null)
			{
				StartCoroutine(b, routine);
			}
			return result;
		}

		// The argument as the parameter's type: same type, null for a reference, or a C# implicit numeric widening (int to float).
		static bool Fits(Type type, ref object arg)
		{
			if (arg == null ? !type.IsValueType : type.IsInstanceOfType(arg))
			{
				return true;
			}
			bool widen = (arg is int && (type == typeof(long) || type == typeof(float) || type == typeof(double))) || (arg is float && type == typeof(double));
			if (widen)
			{
				arg = Convert.ChangeType(arg, type);
			}
			return widen;
		}

		// SendMessage to every behaviour of go (disabled ones too, like Unity); returns how many received it.
		internal static int SendToObject(GameObject go, string name, object arg)
		{
			int count = 0;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.m_destroyed)
				{
					bool received;
					CallMethod(b, name, arg, true, out received);
					if (received)
					{
						count++;
					}
				}
			}
			return count;
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.m_owner = owner;
			co.m_routine = routine;
			if (routine == null || !IsLive(owner))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.m_done = true;
				return co;
			}
			s_coroutines.Add(co);
			Advance(co);
			return co;
		}

		// Runs co to its next yield and records what it waits for.
		static void Advance(Coroutine co)
		{
			bool more;
			co.m_frame = Time.s_frameCount;
			try
			{
				more = co.m_routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				co.m_done = true;
				s_coroutines.Remove(co);
				foreach (Coroutine parent in s_coroutines.ToArray())
				{
					if (parent.m_wait == co && !parent.m_done)
					{
						Advance(parent);
					}
				}
				return;
			}
			object wait = co.m_routine.Current;
			if (wait is IEnumerator)
			{
				wait = StartCoroutine(co.m_owner, (IEnumerator)wait);
			}
			else if (wait is WaitForSeconds)
			{
				co.m_resumeTime = Time.s_time + ((WaitForSeconds)wait).m_seconds;
			}
			co.m_wait = wait;
		}

		static bool Ready(Coroutine co)
		{
			object wait = co.m_wait;
			if (wait is WaitForSeconds)
			{
				return Time.s_time >= co.m_resumeTime - 1E-6;
			}
			if (wait is Coroutine)
			{
				return ((Coroutine)wait).m_done;
			}
			if (wait is WWW)
			{
				return ((WWW)wait).isDone;
			}
			// Any other yielded value, WaitForEndOfFrame or WaitForFixedUpdate included, resumes
			// on the next frame after Update just as null does, while Unity resumes those at the
			// end of the frame or after the next FixedUpdate.
			return true;
		}

		static void ResumeCoroutines()
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done || co.m_owner.m_destroyed)
				{
					continue;
				}
				if (co.m_frame != Time.s_frameCount && Ready(co))
				{
					Advance(co);
				}
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_owner == (object)owner)
				{
					co.m_done = true;
					s_coroutines.Remove(co);
				}
			}
		}

		// ---- Invoke

		internal static void AddInvoke(MonoBehaviour owner, string name, float delay, float rate)
		{
			Invocation inv = new Invocation();
			inv.owner = owner;
			inv.name = name;
			inv.time = Time.s_time + delay;
			inv.rate = rate;
			s_invokes.Add(inv);
		}

		internal static void CancelInvoke(MonoBehaviour owner)
		{
			s_invokes.RemoveAll(i => i.owner == (object)owner);
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in s_invokes.ToArray())
			{
				if (inv.time > Time.s_time + 1E-6 || !s_invokes.Contains(inv))
				{
					continue;
				}
				if (inv.rate >= 0f)
				{
					inv.time = Math.Max(inv.time + inv.rate, Time.s_time + (inv.rate > 0f ? 0 : 1E-5));
				}
				else
				{
					s_invokes.Remove(inv);
				}
				if (!inv.owner.m_destroyed)
				{
					bool received;
					CallMethod(inv.owner, inv.name, null, false, out received);
					if (!received)
					{
						Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
					}
				}
			}
		}
	}
}
