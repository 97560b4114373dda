using UnityEngine;

/// <summary>
/// Ramps the named RTPC linearly from zero toward endValue over duration seconds, then advances.
/// For example, with endValue 10 and duration 2, the value after 1 second is 5.
/// </summary>
public class RTPCTransition : MissionNode
{
    public string rtpc;
    public float endValue;
    public float duration;

    float timer;

    public override void UpdateNode()
    {
        base.UpdateNode();

        timer += Time.deltaTime;
        float rtpcValue = endValue * (timer / duration);
        Manager<SoundManager>.Instance.wwiseBridge.SetRTPC(rtpc, rtpcValue);

        if (timer >= duration)
        {
            MoveNext();
        }
    }
}
