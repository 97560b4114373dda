using UnityEngine;

/// <summary>
/// What sensors can see of an object. Its owner (a PersistentObject) keeps visibility up to date; see
/// VisibilityManager for how it is used.
/// </summary>
public class Visible : MonoBehaviour
{
    /// <summary>
    /// Multiplier of a viewer's detection range: at 1 the object is seen within the viewer's detection
    /// range, at 2 from twice as far; zero or less is never seen.
    /// </summary>
    public float visibility = 1f;
}
