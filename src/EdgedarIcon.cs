using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One icon on the edgedar, standing for a tracked object off screen; target is that object's map
/// icon (null when it has none).
/// </summary>
public class EdgedarIcon : MonoBehaviour
{
    public MapIcon target;
    public Image image;
    [Tooltip("Shown while the object is the secondary weapons' lock")]
    public GameObject lockIndicator;
}
