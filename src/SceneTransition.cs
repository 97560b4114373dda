using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Switches to another scene: StartTransition loads it, SceneReady runs once it is up and tells
/// MetaManager which scene that is. Subclasses add their effects around the two steps.
/// </summary>
public class SceneTransition : MonoBehaviour
{
	private string _sceneName;

	/// <summary>
	/// The switch happens at the start of the next frame (Unity changes scenes between frames), so
	/// the frame that asked for it still finishes in the old scene.
	/// </summary>
	public virtual void StartTransition(string sceneName)
	{
		_sceneName = sceneName;
		StartCoroutine(LoadScene());
	}

	private IEnumerator LoadScene()
	{
		yield return null;
		SceneManager.LoadScene(_sceneName);
		SceneReady();
	}

	/// <summary>
	/// The new scene's objects have had Awake but not yet Start. A transition that belonged to the
	/// old scene is already gone with it; one that survived the switch removes itself here.
	/// </summary>
	protected virtual void SceneReady()
	{
		Manager<MetaManager>.Instance.SceneReady(_sceneName);
		if (this != null)
		{
			Destroy(gameObject);
		}
	}
}
