using UnityEngine;

/// <summary>
/// A spinning neutron star: it turns once every period seconds about its vertical axis, sweeping its
/// beams (children) around.
/// </summary>
public class Pulsar : PersistentObject
{
    public float period = 50f;

    protected override void Update()
    {
        base.Update();
        if (period > 0f)
        {
            transform.Rotate(new Vector3(0f, Time.deltaTime * 360f / period, 0f));
        }
    }

    public override PersistentData GetSaveData()
    {
        PulsarData data = new PulsarData();
        PopulateDefaultSave(data);
        data.period = period;
        return data;
    }

    public override void LoadFromData(PersistentData data)
    {
        base.LoadFromData(data);
        period = ((PulsarData)data).period;
    }
}
