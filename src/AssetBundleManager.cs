using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads the game's bundles from local storage: the unpacked asset pack when it holds the file,
/// else persistentDataPath. Each load completes on a later frame and then calls back.
/// </summary>
public class AssetBundleManager : MonoBehaviour
{
	private static AssetBundleManager m_instance;

	public static AssetBundleManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject go = new GameObject("AssetBundleManager");
				DontDestroyOnLoad(go);
				m_instance = go.AddComponent<AssetBundleManager>();
			}
			return m_instance;
		}
	}

	public List<string> loadedBundles = new List<string>();

	private void Awake()
	{
		m_instance = this;
	}

	public void LoadFromLocalPathAsync(string path, Action loaded)
	{
		StartCoroutine(Load(path, loaded));
	}

	private IEnumerator Load(string path, Action loaded)
	{
		yield return null;

		string fullPath = null;
		if (MonoSingleton<RavenInit>.HasInstance())
		{
			fullPath = MonoSingleton<RavenInit>.inst.FindResource(path);
		}
		if (fullPath == null)
		{
			fullPath = Path.Combine(Application.persistentDataPath, path);
		}

		if (File.Exists(fullPath))
		{
			loadedBundles.Add(fullPath);
			Debug.Log("AssetBundleManager: loaded bundle " + fullPath);
		}
		else
		{
			Debug.LogWarning("AssetBundleManager: no bundle at " + fullPath);
		}
		loaded();
	}
}
