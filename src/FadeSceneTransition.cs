/*
 * Fades the mask canvas to fadeColor over fadeDuration before the scene loads, then fades it back
 * to clear once the scene is ready.
 */
using UnityEngine;

public class FadeSceneTransition : SceneTransition
{
	public string sceneName;
	public Color fadeColor;
	public float fadeDuration = 1.25f;

	public override void StartTransition(string sceneName)
	{
		Manager<MetaManager>.Instance.maskCanvas.SetColor(fadeColor, fadeDuration);

		base.StartTransition(sceneName);
		
	}

	protected override void SceneReady()
	{
		base.SceneReady();
		Manager<MetaManager>.Instance.maskCanvas.SetColor(Color.clear, fadeDuration);
	}
}
