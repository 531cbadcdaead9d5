using System;
using UnityEngine;

/// <summary>
/// The costume shop: browses the costumes (by prefab file name), starting at the one equipped, and
/// tells the player how the store answered a purchase.
/// </summary>
public class CostumeShopController : MonoBehaviour
{
	public string[] costumePrefabFileNames;
	public UILabel purchaseResultLabel;

	private int m_selected;
	private PurchaseHandler m_purchaseHandler;

	private void Awake()
	{
		m_purchaseHandler = PurchaseHandler.Instance;
		m_purchaseHandler.PurchaseSuccessEvent += HandlePurchaseSuccess;
		m_purchaseHandler.PurchaseFailureEvent += HandlePurchaseFailure;
	}

	private void OnDestroy()
	{
		m_purchaseHandler.PurchaseSuccessEvent -= HandlePurchaseSuccess;
		m_purchaseHandler.PurchaseFailureEvent -= HandlePurchaseFailure;
	}

	private void OnEnable()
	{
		m_selected = Math.Max(0, Array.IndexOf(costumePrefabFileNames, SaveGame.GetCostume()));
	}

	public string GetSelectedCostumePrefabFileName()
	{
		return costumePrefabFileNames[m_selected];
	}

	private void HandlePurchaseSuccess(string productId)
	{
		ShowPurchaseResult("Purchased " + productId);
	}

	private void HandlePurchaseFailure(string errorMessage)
	{
		ShowPurchaseResult("Purchase failed: " + errorMessage);
	}

	private void ShowPurchaseResult(string text)
	{
		Debug.Log("Shop: " + text);
		purchaseResultLabel.text = text;
	}
}
