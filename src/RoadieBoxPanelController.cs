using UnityEngine;

/// <summary>
/// The super roadie box panel of a map node: the node picks the box's prize from superPrizeTable,
/// and the open button grants it.
/// </summary>
public class RoadieBoxPanelController : MonoBehaviour
{
	public RoadieBoxPrize[] superPrizeTable = {
		new RoadieBoxPrize { item = "coins", amount = 5000 },
		new RoadieBoxPrize { item = "gems", amount = 25 }
	};
	public UILabel prizeLabel;

	private RoadieBoxPrize m_prize;

	public void SetSuperRoadieBoxNode(int node)
	{
		RoadieBoxPrize nodePrize = superPrizeTable[node % superPrizeTable.Length];
		m_prize = new RoadieBoxPrize { type = RoadieBoxPrize.RoadieBoxType.NodeSpecificSuper, item = nodePrize.item, amount = nodePrize.amount };
		if (prizeLabel != null)
		{
			prizeLabel.text = "";
		}
	}

	public void OpenBox()
	{
		if (m_prize == null)
		{
			return;
		}
		m_prize.Open();
		if (prizeLabel != null)
		{
			prizeLabel.text = m_prize.amount + " " + m_prize.item;
		}
		m_prize = null;
	}
}
