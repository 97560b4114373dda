/*
 * Leaves the intro: Play switches the game context to in-game and hides the screen through the
 * CanvasFader taken from the same object in Start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class IntroScreen : MonoBehaviour
{
    CanvasFader fader;

    private void Start()
    {
        fader = GetComponent<CanvasFader>();
    }

    public void Play()
    {
        GameManager.Context = GameManager.GameContext.IN_GAME;
        fader.Visible = false;
    }
}
