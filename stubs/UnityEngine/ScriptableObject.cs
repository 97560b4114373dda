// Stand-in for Unity's UnityEngine.ScriptableObject: a data asset (never in the scene); Awake and OnEnable run when it is made.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)CreateInstanceOf(type);
            instance.Created();
            return instance;
        }

        /// <summary>Calls the asset's Awake and OnEnable (public or private), as Unity does when it makes or loads one.</summary>
        internal void Created()
        {
            foreach (string message in new[] { "Awake", "OnEnable" })
            {
                for (Type t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    MethodInfo method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (method != null)
                    {
                        try
                        {
                            method.Invoke(this, null);
                        }
                        catch (TargetInvocationException e)
                        {
                            Debug.LogException(e.InnerException ?? e);
                        }
                        break;
                    }
                }
            }
        }
    }
}
