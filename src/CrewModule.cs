/*
 * A StatModule whose Size override returns 2.
 */
using UnityEngine;

public class CrewModule : StatModule {
    public override int Size
    {
        get { return 2; }
    }
}
