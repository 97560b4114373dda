/*
 * A ShipModule holding only a public efficacyBoost, default 0.5.
 */
using UnityEngine;

public class EfficacyModule : ShipModule
{
    public float efficacyBoost = 0.5f;
}
