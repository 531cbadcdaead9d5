/*
 * Keeps a serialized list of costume items on an object that survives scene loads, reachable
 * through Instance, and looks items up by prefab file name.
 */
using System.Collections.Generic;
using UnityEngine;

public class CostumeItems : MonoBehaviour
{
    public static CostumeItems Instance;

    [SerializeField] List<CostumeItem> m_costumes = new List<CostumeItem>();

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Instance = this;
    }

    public void AddCostumeItem(CostumeItem costume)
    {
        m_costumes.Add(costume);
    }

    public CostumeItem Find(string prefabFileName)
    {
        var amount = m_costumes.Count;
        for (int i = 0; i < amount; i++)
        {
            var item = m_costumes[i];
            if (item.PrefabFileName == prefabFileName)
                return item;
        }

        return null;
    }
}
