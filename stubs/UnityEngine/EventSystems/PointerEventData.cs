// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData: the pointer event passed to the handler interfaces.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        /// <summary>host API: the event for a pointer event sent by the host.</summary>
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }
}
