using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base class for creating managers.
///
/// Singleton design pattern: <see href="http://devarticles.com/c/a/C-Sharp/The-Singleton-Design-Pattern-in-C#1">http://devarticles.com/c/a/C-Sharp/The-Singleton-Design-Pattern-in-C#1</see>
/// </summary>
public abstract class Manager<T> : SerializedMonoBehaviour where T : Component
{

  /// <value>The singleton instance for this manager</value>
  private static T _instance;

  // no one can create this but me
  protected Manager() { }


  /// <value>True if the singleton has been initialized, false if it is still null.</value>
  public static bool Exists { get {
    if (Manager<T>._instance != null){
      return true;
    }
    // Checking Exists scans the scene but leaves the cached instance unset.
    T[] _instances = FindObjectsOfType(typeof(T)) as T[];
    if (_instances.Length > 0) {
      return true;
    }
    return false;
  } }

  public virtual void Init() { }

  /// <value>
  /// This property will search the scene to find the first instance of type T.
  /// </value>
  public static T Instance {
    get {
      // The cached instance stays null until one exists, so each read searches the scene again
      // until then. A destroyed instance compares equal to null and gets searched for again.
      if(Manager<T>._instance == null) {
        // https://forum.unity.com/threads/top-tip-don-t-use-findobjectoftype-today-use-object-findobjectoftype-instead.943254/
        // for some reason findobjectoftype is acting funny
        T[] _instances = FindObjectsOfType(typeof(T)) as T[];
        // When zero or several instances are found, this logs a warning. With several, it still
        // keeps the first one found.
        if (_instances.Length != 1) {
          Debug.LogWarning("Expected exactly one " + typeof(T).Name + " in scene, found " + _instances.Length);
        }
        if (_instances.Length > 0) {
          Manager<T>._instance = _instances[0];
        }
      }

      return Manager<T>._instance;
    }
  }
}
