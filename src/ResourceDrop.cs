/*
 * A commodity pickup whose amount is rolled on Start, grows with anomaly progress and sets its
 * size; picking it up adds that amount to the ship's commodities.
 */
using UnityEngine;

public class ResourceDrop : Drop {

    public Commodity commodity;
    public int minAmount;
    public int maxAmount;

    private int amount;

    public override string PickUpMessage {
        get {
            return string.Format("{0} {1} {2}",
                LocalizationManager.GetLocalizedText("GENERAL.PICKED_UP"),
                amount,
                commodity
            );
        }
    }

    private void Start() {
        // Two integer rolls in [min, max): with 10 to 20, rolls of 14 and 16 at progress 0.25 give
        // 7 + 8 = 15, which scales the drop to 0.75.
        amount = (int)(Random.Range(minAmount, maxAmount) * 0.5f + Random.Range(minAmount, maxAmount) * GameManager.AnomalyProgress * 2f);
        if (amount < 1) {
            amount = 1;
        }

        var scale = (float)amount / (float)maxAmount;
        transform.localScale = new Vector3(scale, scale, scale);
    }

    public override void PickedUp(Ship ship) {
        base.PickedUp(ship);
        ship.Commodities.Adjust(commodity, amount);
    }
}
