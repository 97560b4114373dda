/*
 * Each frame this pushes maxStrength and radius into the bubble, recharges it, and raises the
 * shield again once the bubble is more than a quarter full; it never lowers the shield itself.
 */
using UnityEngine;

public class Shielded : MonoBehaviour {
	public ShieldBubble bubble;

	public float maxStrength;
	public float rechargeRate;

	public float radius;

	void Update () {
		bubble.maxHealth = maxStrength;
		// Recharge stops at maxStrength.
		bubble.current += rechargeRate * Time.deltaTime;
		if (bubble.current > maxStrength) {
			bubble.current = maxStrength;
		}

		bubble.Radius = radius;

		if (bubble.HealthPercent > 0.25f && !bubble.shieldsUp) {
			bubble.shieldsUp = true;
		}
	}
}
