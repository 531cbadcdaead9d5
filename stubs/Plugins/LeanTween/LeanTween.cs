// Stand-in for LeanTween (hashtable-options form): tweens advanced each frame by a hidden runner object.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
	linear,
	spring,
	once
}

public class LTDescr
{
	public GameObject gameObject;
	public Vector3 from;
	public Vector3 to;
	public float time;
	public float passed;
	public LeanTweenType ease = LeanTweenType.linear;

	// Eased progress for t in 0..1. Spring: 1 less a cosine wave of one and a quarter periods whose
	// size shrinks as (1 - t)^3, so it rises past 1 (about 1.25 near t = 0.3), dips just under it and ends at 1.
	public float Ease(float t)
	{
		if (ease == LeanTweenType.spring)
		{
			return 1f - Mathf.Cos(t * 2.5f * Mathf.PI) * Mathf.Pow(1f - t, 3f);
		}
		return t;
	}
}

public static class LeanTween
{
	private static LeanTweenRunner m_runner;

	// Pairs of option name and value: { "ease", LeanTweenType.spring, ... }.
	public static Hashtable h(object[] arr)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < arr.Length; i += 2)
		{
			hash[arr[i]] = arr[i + 1];
		}
		return hash;
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time, Hashtable optional)
	{
		LTDescr tween = new LTDescr();
		tween.gameObject = gameObject;
		tween.from = gameObject.transform.localScale;
		tween.to = to;
		tween.time = time;
		if (optional["ease"] is LeanTweenType)
		{
			tween.ease = (LeanTweenType)optional["ease"];
		}
		Runner().tweens.Add(tween);
		return tween;
	}

	private static LeanTweenRunner Runner()
	{
		if (m_runner == null)
		{
			GameObject go = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(go);
			m_runner = go.AddComponent<LeanTweenRunner>();
		}
		return m_runner;
	}
}

public class LeanTweenRunner : MonoBehaviour
{
	public List<LTDescr> tweens = new List<LTDescr>();

	private void Update()
	{
		for (int i = tweens.Count - 1; i >= 0; --i)
		{
			LTDescr tween = tweens[i];
			if (tween.gameObject == null)
			{
				tweens.RemoveAt(i);
				continue;
			}
			tween.passed += Time.deltaTime;
			float t = Mathf.Min(1f, tween.passed / tween.time);
			tween.gameObject.transform.localScale = tween.from + (tween.to - tween.from) * tween.Ease(t);
			if (t >= 1f)
			{
				tweens.RemoveAt(i);
			}
		}
	}
}
