/*
 * Advances after the player's engines have been in turbo for more than minTurboTime seconds,
 * counted from entry. The turbo time adds up across separate bursts and does not need to be
 * continuous.
 */
using UnityEngine;

public class AwaitTurbo : MissionNode
{
    /// <summary>
    /// This field is not serialized and is reset in OnEnter. It only grows while turbo is on.
    /// </summary>
    [System.NonSerialized]
    float turboTimer;

    public float minTurboTime = 1.0f;

    public override void OnEnter()
    {
        turboTimer = 0;
    }

    public override void UpdateNode()
    {
        base.UpdateNode();
        if (Player.PlayerShip == null)
        {
            return;
        }
        if (Player.PlayerShip.Engines.TurboOn)
        {
            turboTimer += Time.deltaTime;
        }
        if (turboTimer > minTurboTime)
        {
            MoveNext();
        }
    }
}
