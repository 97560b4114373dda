// Stand-in for the Dialogue System's Usable: the component that the usable-object delegates take.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class Usable : MonoBehaviour
    {
    }
}
