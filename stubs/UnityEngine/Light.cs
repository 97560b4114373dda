// Stand-in for Unity's UnityEngine.Light: keeps its intensity and range; lights nothing.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }
}
