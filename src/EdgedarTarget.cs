using UnityEngine;

/// <summary>
/// Marks a persistent object that the edgedar tracks while the player can see it off screen
/// (PersistentObject.EdgedarTarget finds it on the same object). Ships recolour it by disposition.
/// </summary>
public class EdgedarTarget : MonoBehaviour
{
    [Tooltip("Tint of this object's icon on the edgedar")]
    public Color iconColor = Color.white;
}
