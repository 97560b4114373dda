/*
 * Refreshes the player ship's crew and missile counts every frame and hides the missile icon and
 * count when the ship has no missile modules. Nothing changes while there is no player ship.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResourceHud : MonoBehaviour
{
    public TextMeshProUGUI crewText;
    public Image missileIcon;
    public TextMeshProUGUI missileText;

    private void Update()
    {
        if (Player.PlayerShip != null)
        {
            if (Player.PlayerShip.Missiles.HasModules)
            {
                missileIcon.gameObject.SetActive(true);
                missileText.gameObject.SetActive(true);
            }
            else
            {
                missileIcon.gameObject.SetActive(false);
                missileText.gameObject.SetActive(false);
            }

            crewText.text = Player.PlayerShip.Commodities.Crew.ToString();
            missileText.text = Player.PlayerShip.Commodities.Missiles.ToString();
        }
    }
}
