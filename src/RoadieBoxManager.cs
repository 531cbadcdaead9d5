/*
 * Keeps one shared manager that sets itself as Instance on Awake and clears it on destroy. Each
 * collected roadie box appends a prize drawn at random from prizeTable to prizes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the roadie boxes collected in a run, each with a prize drawn from prizeTable.
/// </summary>
public class RoadieBoxManager : MonoBehaviour
{
	public static RoadieBoxManager Instance { get; private set; }

	public RoadieBoxPrize[] prizeTable = {
		new RoadieBoxPrize { item = "coins", amount = 250 },
		new RoadieBoxPrize { item = "coins", amount = 500 },
		new RoadieBoxPrize { item = "coins", amount = 1000 },
		new RoadieBoxPrize { item = "gems", amount = 1 },
		new RoadieBoxPrize { item = "gems", amount = 3 }
	};

	/// <summary>
	/// One entry per collected box, and the same table entry can be drawn more than once.
	/// </summary>
	public List<RoadieBoxPrize> prizes = new List<RoadieBoxPrize>();

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		// A newer manager that has already taken Instance is not cleared when an older one is
		// destroyed.
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void AddAPrize()
	{
		RoadieBoxPrize drawn = prizeTable[VelteNorRandom.Range(0, prizeTable.Length)];
		prizes.Add(drawn);
		Debug.Log("Roadie box collected (" + prizes.Count + "): " + drawn.amount + " " + drawn.item);
	}
}
