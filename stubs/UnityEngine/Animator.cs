// Stand-in for Unity's UnityEngine.Animator: plays no animation; a trigger fires the animation event that the
// scene names for it (events: trigger -> method), sent to this object on the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>
        /// host API: for each trigger, the method that the animation it starts calls by an animation event
        /// (e.g. "HIDE" -> "OnHidden"); set by the scene.
        /// </summary>
        public Dictionary<string, string> events = new Dictionary<string, string>();

        /// <summary>host API: the last trigger this animator took, null if none.</summary>
        public string lastTrigger { get; private set; }

        /// <summary>
        /// Takes the trigger, unless the animator is disabled or its object inactive (Unity drops it then), and
        /// at the start of the next frame sends the method that events names for it to this object.
        /// </summary>
        public void SetTrigger(string name)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            lastTrigger = name;
            if (events != null && events.TryGetValue(name, out string method) && !string.IsNullOrEmpty(method))
            {
                EngineLoop.Defer(() =>
                {
                    if (this != null)
                    {
                        gameObject.SendMessage(method, SendMessageOptions.DontRequireReceiver);
                    }
                });
            }
        }
    }
}
