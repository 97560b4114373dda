using UnityEngine;

/// <summary>
/// A cloud of gas: a round region of radius maxRange around its position, tinted mapTint on the map.
/// </summary>
public class Nebula : PersistentObject
{
    public Color mapTint = Color.white;
    public float maxRange = 1000f;

    public override PersistentData GetSaveData()
    {
        NebulaData data = new NebulaData();
        PopulateDefaultSave(data);
        data.maxRange = maxRange;
        return data;
    }

    public override void LoadFromData(PersistentData data)
    {
        base.LoadFromData(data);
        maxRange = ((NebulaData)data).maxRange;
    }
}
