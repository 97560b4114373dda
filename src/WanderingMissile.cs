/*
 * Makes a missile weave: instead of aiming straight at its target, it turns toward a point offset
 * around the target on the y = 0 plane, whose direction drifts with Perlin noise and whose size
 * scales with distance and fades with age.
 */
using UnityEngine;

public class WanderingMissile : Missile {

    public float noisePeriod = 3;
    public float startNoiseStrength = 1f;
    public float noiseDecay = 0.9f;

    protected override void WeaveToward(Transform target) {

        var position = target.transform.position;
        var distance = Vector3.Distance(transform.position, position);
        var approachVector = (position - transform.position).normalized;
        var approachScalar = Vector3.Dot(transform.forward, approachVector);
        if (approachScalar < 0) {
            approachScalar = 0;
        }

        // Strength decays exponentially with age; e.g. start 1, decay 0.9 and age 10 give about
        // 0.35, so at distance 200 with noise 0.5 the offset is about 35 units.
        var noiseStrength = startNoiseStrength * Mathf.Pow(noiseDecay, age);
        var noiseAngle = Mathf.PerlinNoise(Time.time / noisePeriod, 0) * Mathf.PI * 2;
        var noiseAmount = Mathf.PerlinNoise(0, Time.time) * noiseStrength * distance;

        var noisePosition = new Vector3(
            position.x + Mathf.Cos(noiseAngle) * noiseAmount,
            0,
            position.z + Mathf.Sin(noiseAngle) * noiseAmount
        );

        TurnToTarget(noisePosition, 1.1f);
    }
}
