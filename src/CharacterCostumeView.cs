using UnityEngine;

/// <summary>
/// Root of a character prefab: knows its attachment bones and creates the saved costume.
/// </summary>
public class CharacterCostumeView : MonoBehaviour
{
	public enum BodyPart
	{
		HandLeft,
		HandRight,
		FootLeft,
		FootRight,
	}

	public const string DefaultCostume = "Default Runner";

	/// <summary>
	/// Character prefabs are loaded from Resources under this folder by costume name.
	/// </summary>
	public const string CharacterPath = "Characters/";

	public Transform handLeft;
	public Transform handRight;
	public Transform footLeft;
	public Transform footRight;

	public static GameObject CreateCharacterFromStorage(Transform parent)
	{
		string costume = SaveGame.GetCostume();
		GameObject prefab = Resources.Load(CharacterPath + costume, typeof(GameObject)) as GameObject;
		if (prefab == null)
		{
			Debug.LogWarning("Costume prefab not found: " + costume);
			prefab = Resources.Load(CharacterPath + DefaultCostume.Replace(" ", string.Empty), typeof(GameObject)) as GameObject;
		}

		return Instantiate(prefab, parent, Space.Self) as GameObject;
	}

	public void AttachPFX(BodyPart part, GameObject pfxPrefab)
	{
		Instantiate(pfxPrefab, GetBone(part), Space.Self);
	}

	Transform GetBone(BodyPart part)
	{
		switch (part)
		{
		case BodyPart.HandLeft:
			return handLeft;
		case BodyPart.HandRight:
			return handRight;
		case BodyPart.FootLeft:
			return footLeft;
		}
		return footRight;
	}
}
