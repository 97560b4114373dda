using TMPro;
using UnityEngine;

/// <summary>
/// HUD prompt for the object the player's ship is focused on: its name and what the player can do
/// with it. The interactables set it every frame while focused; it hides itself once nothing is in
/// focus.
/// </summary>
public class InteractionPrompt : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI text;

    /// <summary>
    /// Shows the prompt with the given texts; the texts come localized. Two empty texts hide it.
    /// </summary>
    public void SetText(string title, string text)
    {
        if (string.IsNullOrEmpty(title) && string.IsNullOrEmpty(text))
        {
            Hide();
            return;
        }
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        this.title.text = title;
        this.text.text = text;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (GameUIManager.CurrentInteractable == null)
        {
            Hide();
        }
    }
}
