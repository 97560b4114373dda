// Stand-in for Unity's UnityEngine.Canvas: marks the root of a UI tree; draws nothing.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
