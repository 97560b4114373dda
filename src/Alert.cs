/*
 * Shows a modal message panel. ShowAlert fills the title and body, activates the object, switches
 * the game context to MODAL_DIALOG and triggers SHOW. Close triggers HIDE and hides the backdrop,
 * and CloseComplete deactivates the object and restores the context saved by the first show.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Alert : MonoBehaviour
{
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI text;
    public CanvasFader backFader;
    public Button closeButton;
    private CanvasGroup canvasGroup;
    private Animator animator;

    /// <summary>
    /// The context that was active before the first ShowAlert of an open/close cycle; CloseComplete
    /// writes it back.
    /// </summary>
    private GameManager.GameContext previousContext;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();

        // Starting inactive leaves activeSelf false, which ShowAlert reads as no alert showing.
        gameObject.SetActive(false);
    }

    public void ShowAlert(string message, string title = "Attention")
    {
        titleText.text = title;
        text.text = message;

        // Saved before switching to the modal context so CloseComplete can restore it; an alert
        // already showing keeps the context it saved.
        if (!gameObject.activeSelf)
        {
            previousContext = GameManager.Context;
        }

        canvasGroup.alpha = 1f;
        gameObject.SetActive(true);
        GameManager.Context = GameManager.GameContext.MODAL_DIALOG;

        SoundManager.PlayUI(UISound.OPEN_SURVEY, 1f);
        animator.SetTrigger("SHOW");

        backFader.Visible = true;
        closeButton.Select();
    }

    public void OpenComplete()
    {
    }

    public void Close()
    {
        Debug.Log("Closing menu");
        // The object stays active and the context stays modal here; both change only in
        // CloseComplete.
        animator.SetTrigger("HIDE");
        SoundManager.PlayUI(UISound.CLOSE_SURVEY, 1f);
        backFader.Visible = false;
    }

    public void CloseComplete()
    {
        gameObject.SetActive(false);
        GameManager.Context = previousContext;
    }
}
