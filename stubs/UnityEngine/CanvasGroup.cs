// Stand-in for Unity's UnityEngine.CanvasGroup: keeps the alpha and flags set on a group of UI elements.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
