using UnityEngine;

/// <summary>
/// Base class for game logic transitions
/// </summary>
public class GameTransition : MonoBehaviour
{
    /// <summary>
    /// By default a transition leaves controls free; subclasses override this to lock them.
    /// </summary>
    public virtual bool BlocksControls
    {
        get
        {
            return false;
        }
    }

    public virtual bool BlocksCameraControls
    {
        get
        {
            return false;
        }
    }
}
