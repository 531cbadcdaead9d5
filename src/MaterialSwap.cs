using UnityEngine;

/// <summary>
/// Swaps this renderer's materials by the from/to pairs of Player.MaterialSwap; BeatSwipe picks
/// the swaps to apply by id. Revert puts back a private copy of each from material.
/// </summary>
public class MaterialSwap : MonoBehaviour
{
	public string id;
	public Player.MaterialSwap[] swaps;

	public void Swap()
	{
		Material[] materials = renderer.sharedMaterials;
		for (int i = 0; i < materials.Length; ++i)
		{
			for (int j = 0; j < swaps.Length; ++j)
			{
				Player.MaterialSwap swap = swaps[j];
				if (materials[i] == swap.from || (materials[i] == swap.fromCopy && swap.fromCopy != null))
				{
					materials[i] = swap.to;
				}
			}
		}
		renderer.sharedMaterials = materials;
	}

	public void Revert()
	{
		Material[] materials = renderer.sharedMaterials;
		for (int i = 0; i < materials.Length; ++i)
		{
			for (int j = 0; j < swaps.Length; ++j)
			{
				Player.MaterialSwap swap = swaps[j];
				if (swap.fromCopy == null)
				{
					swap.fromCopy = new Material(swap.from);
				}

				if (materials[i] == swap.to || materials[i] == swap.from)
				{
					materials[i] = swap.fromCopy;
				}
			}
		}
		renderer.sharedMaterials = materials;
	}
}
