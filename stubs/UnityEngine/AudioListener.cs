// Stand-in for Unity's UnityEngine.AudioListener: the point that would hear the sounds; hears nothing.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
    }
}
