using System;
using UnityEngine;

/// <summary>
/// The costume shop: browses the costumes (by prefab file name), starting at the one equipped.
/// </summary>
public class CostumeShopController : MonoBehaviour
{
	public string[] costumePrefabFileNames;

	private int m_selected;

	private void OnEnable()
	{
		m_selected = Math.Max(0, Array.IndexOf(costumePrefabFileNames, SaveGame.GetCostume()));
	}

	public void SelectNextCostume()
	{
		m_selected = (m_selected + 1) % costumePrefabFileNames.Length;
	}

	public void SelectPreviousCostume()
	{
		m_selected = (m_selected + costumePrefabFileNames.Length - 1) % costumePrefabFileNames.Length;
	}

	public string GetSelectedCostumePrefabFileName()
	{
		return costumePrefabFileNames[m_selected];
	}
}
