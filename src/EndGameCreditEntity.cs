/*
 * Fades a credit entry in as it rises: each frame alpha is 1 − √(parent Endgame depth ratio), so
 * ratio 0.25 gives alpha 0.5.
 */
using TMPro;
using UnityEngine;

public class EndGameCreditEntity : MonoBehaviour
{
    public TextMeshProUGUI text;
    public UnityEngine.UI.Image image;
    public CanvasGroup canvasGroup;

    private Endgame endGame;
    
    void Start()
    {
        endGame = GetComponentInParent<Endgame>();
        canvasGroup.alpha = 0;
    }

    void Update()
    {
        float depthRatio = endGame.GetDepthRatio(transform.position.y);
        canvasGroup.alpha = 1 - Mathf.Sqrt(depthRatio);
    }
}
