/// <summary>
/// One costume of the shop, named by the file name of its character prefab.
/// </summary>
[System.Serializable]
public class CostumeItem
{
	public string PrefabFileName;
}
