/*
 * Builds a wander order for a ship AI. When the AI is not already wandering, it aims 120 units
 * away in a random x-z direction with value curiosityFactor × 0.2. Otherwise it targets the ship's
 * current position with value 0.
 */
using UnityEngine;

public class WanderCommand : ICommand
{
    private Vector3 _target;
    private float _value;

    public WanderCommand(ShipAI ai)
    {
        _target = ai.Ship.Position;
        
        if (ai.CurrentCommand is WanderCommand)
        {
            _value = 0;
        }
        else
        {
            float angle = Random.Range(0,6.28f);
            _target.x += Mathf.Cos(angle)*120;
            _target.z += Mathf.Sin(angle)*120;
            _value = ai.curiosityFactor * 0.2f;

        }
    }

    public Vector3 Target { get { return _target; } }
    public float Value { get { return _value; } }

    public override string ToString()
    {
        return "Wander to " + _target;
    }
}
