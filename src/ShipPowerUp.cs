/*
 * A temporary stat bonus attached to a ship. AddToShip registers it as a stat modifier and parents
 * it to the ship; while not done it adds amount to its one stat, and once duration seconds of its
 * own Update time pass it unregisters, marks itself done and is smoothly removed and destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipPowerUp : MonoBehaviour, IStatModifier {
    public Stat stat;
    public int amount;
    public float duration;

    private List<Stat> modifiers;

    private Ship ship;
    private float timer;
    private bool done;

    public int GetModifier(Stat stat) {
        if (stat == this.stat && !done) {
            return amount;
        }
        return 0;
    }

    public int GetModifier(Stat stat, Vector3 coordinates) {
        return 0;
    }

    public List<Stat> GetModifies() {
        // The one-entry list is built on the first call and cached, so it holds whatever stat was
        // set at that moment.
        if (modifiers == null) {
            modifiers = new List<Stat>();
            modifiers.Add(stat);
        }
        return modifiers;
    }

    private void Update() {
        timer += Time.deltaTime;
        if (timer > duration && !done) {
            var remove = gameObject.AddComponent<SmoothRemove>();
            remove.OnRemoveComplete = OnRemoveComplete;
            done = true;
            if (ship != null) {
                ship.Stats.RemoveStatModifier(this);
            }
        }
    }

    private void OnRemoveComplete() {
        Destroy(gameObject);
    }

    public void AddToShip(Ship ship) {
        this.ship = ship;
        ship.Stats.AddStatModifier(this);
        transform.parent = ship.transform;
        transform.localPosition = Vector3.zero;
    }
}
