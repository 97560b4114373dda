/*
 * Moves from the main screen into the game world. It triggers the main screen's enter animation,
 * shows localized loading text and picks a rotating loading tip. After transitionDelay real-time
 * seconds it shows the loading canvas, sets the mask to black instantly and hands off to the base
 * scene transition.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class EnterGameWorldTransition : SceneTransition
{
    public CanvasFader loadingCanvasFader;
    public TextMeshLocalizer loadingText;

    public TextMeshProUGUI tipText;
    public List<string> loadingTips;
    public float transitionDelay = 2.0f;

    public override void StartTransition(string sceneName)
    {
        MainScreen mainscreen = FindObjectOfType<MainScreen>();

        if (mainscreen == null)
        {
            Debug.LogWarning(this + " expected to start in scene with MainScreen");
            // Without a MainScreen no animation, tip or scene load happens.
            return;
        }

        mainscreen.Animator.SetTrigger("ENTER_NEXUS");

        string loading = LocalizationManager.GetLocalizedText("GENERAL.LOADING", true);
        loadingText.SetTranslated(loading);

        loadingText.SetFont(LocalizationManager.GetLocale().font);

        StartCoroutine(DelayedTransitionStart(sceneName));

        if (loadingTips.Count > 0)
        {
            // A missing key reads as 0. With 3 tips, successive loads show tips 0, 1, 2, 0, and so
            // on.
            int loadNumber = PlayerPrefs.GetInt("LOAD_NUMBER");
            int tipIndex = loadNumber % loadingTips.Count;
            tipText.text = loadingTips[tipIndex];
            loadNumber++;
            PlayerPrefs.SetInt("LOAD_NUMBER", loadNumber);
        }
    }
    
    private IEnumerator DelayedTransitionStart(string sceneName)
    {
        // A real-time wait, so the delay is unaffected by the time scale.
        yield return new WaitForSecondsRealtime(transitionDelay);

        loadingCanvasFader.Visible = true;
        Manager<MetaManager>.Instance.maskCanvas.SetColor(Color.black, 0f);
        base.StartTransition(sceneName);
    }
}
