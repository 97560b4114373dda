// Stand-in for the ProFlares lens-flare component: keeps its brightness and scale, draws nothing.
using UnityEngine;

public class ProFlare : MonoBehaviour
{
    public float GlobalScale = 100f;

    public float GlobalBrightness = 1f;
}
