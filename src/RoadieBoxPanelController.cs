/// <summary>
/// The super roadie box panel of a map node: the node picks the box's prize from superPrizeTable,
/// which the panel's label shows.
/// </summary>
public class RoadieBoxPanelController : MonoBehaviour
{
	public RoadieBoxPrize[] superPrizeTable = {
		new RoadieBoxPrize { item = "coins", amount = 5000 },
		new RoadieBoxPrize { item = "gems", amount = 25 }
	};
	public UILabel prizeLabel;

	public void SetSuperRoadieBoxNode(int node)
	{
		RoadieBoxPrize prize = superPrizeTable[node % superPrizeTable.Length];
		prizeLabel.text = prize.amount + " " + prize.item;
	}
}
