/*
 * Loads each listed asset bundle in turn, starting the next one from the previous load's
 * completion callback, and loads the scene once all are done.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneLoader : MonoBehaviour
{
	[SerializeField]
	private string m_sceneToLoad;

	[SerializeField]
	private List<string> m_bundles;

	/// <summary>
	/// Starts at -1 so the first increment selects index 0. An empty list goes straight to the
	/// scene.
	/// </summary>
	private int m_indexLoadingBundle = -1;

	private void Start()
	{
		LoadBundles();
	}

	private void LoadBundles()
	{
		m_indexLoadingBundle++;

		if(m_indexLoadingBundle < m_bundles.Count)
		{
			AssetBundleManager.Instance.LoadFromLocalPathAsync(m_bundles[m_indexLoadingBundle], LoadBundles);
		}
		else
		{
			Application.LoadLevel(m_sceneToLoad);
		}
	}
}
