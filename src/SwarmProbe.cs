/*
 * Steers a probe around the active planets, nearest unvisited planet first, treating a planet as
 * scanned once the probe is within 80 units. When no unvisited planet remains, or the nearest is
 * over 5000 away, it flags exploration complete, raises its speed cap, and kills itself once more
 * than 500 units from the player. It shares its object with SwarmProbeDrop, whose pickedUp flag
 * halts it and whose Rigidbody it drives.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwarmProbe : PersistentObject {

    public float baseSpeed = 100;

    private Planet destination;
    [System.NonSerialized]
    private HashSet<Planet> visitedPlanets = new HashSet<Planet>();
    [System.NonSerialized]
    private bool explorationComplete;

    private SwarmProbeDrop _drop;

    float Speed {
        get {
            // Speed rises 3.2 per probe counted under PROBE_COUNT, which SwarmProbeDrop increments
            // on each retrieval; e.g. base 100 with 5 probes gives 116, or 87 with SWARM_SLOW.
            var speed = baseSpeed + LoreManager.GetValue("PROBE_COUNT") * 3.2f;
            if (Player.PlayerHasTech("SWARM_SLOW")) {
                speed *= 0.75f;
            }
            return speed;
        }
    }

    SwarmProbeDrop Drop {
        get {
            if (_drop == null) {
                _drop = GetComponent<SwarmProbeDrop>();
            }
            return _drop;
        }
    }

    private void Awake() {
        var health = GetComponent<Health>();
        // Removing the handler before adding it keeps at most one OnKilled subscription from this
        // component.
        health.OnKilled -= OnKilled;
        health.OnKilled += OnKilled;
    }

    protected override void Update() {
        // don't have to do much if it's picked up
        if (Drop.pickedUp) {
            return;
        }

        // self-destruct after leaving the system
        if (explorationComplete) {
            if (Vector3.Distance(transform.position, Player.PlayerPosition) > 500) {
                SoundManager.PlaySound(SoundManager.GameSound.WARP_OUT, transform.position, 0.5f);
                Kill();
            }
        }

        // check visited planets until we find an unvisited
        if (destination != null) {
            var distance = Vector3.Distance(transform.position, destination.Position);
            if (distance < 80) {
                // close enough, scanned
                visitedPlanets.Add(destination);
                // Clearing the destination makes the next frame choose a new one.
                destination = null;
            }
        } else {
            // find new destination
            Planet bestPlanet = null;
            float bestDistance = float.PositiveInfinity;
            foreach (var persistent in GameWorld.ActivePersistents) {
                if (persistent is Planet) {
                    var planet = persistent as Planet;
                    if (!visitedPlanets.Contains(planet)) {
                        var distance = Vector3.Distance(transform.position, planet.Position);
                        if (distance < bestDistance) {
                            bestPlanet = planet;
                            bestDistance = distance;
                        }
                    }
                }
            }
            destination = bestPlanet;
            // Beyond 5000 the far planet still becomes the destination, so the probe keeps heading
            // toward it under the raised speed cap.
            if (destination == null || bestDistance > 5000f) {
                explorationComplete = true;
            }
        }

        Steer();
    }

    private void Steer() {
        var speed = Speed;
        if (explorationComplete) {
            // Only the velocity cap uses this boosted value; the steering vectors below use the
            // unboosted Speed, e.g. 100 against a cap of 175.
            speed = Speed * 1.75f;
        }

        if (destination != null) {
            var targetVector = (destination.Position - transform.position).normalized * Speed;

            var toPlayer = transform.position - Player.PlayerPosition;
            // Within 200 units of the player, a push directly away from the player of 0.66 Speed
            // is added, so the probe veers off as the player closes in.
            if (toPlayer.magnitude < 200) {
                toPlayer = toPlayer.normalized * Speed * 0.66f;
                targetVector += toPlayer;
            }

            // Turns at most 10 radians per second toward the target; the zero magnitude delta
            // keeps forward at unit length.
            var wiggle = Vector3.RotateTowards(transform.forward, targetVector, Time.deltaTime * 10, 0);

            transform.rotation = Quaternion.LookRotation(wiggle);


            var dot = Vector3.Dot(targetVector, transform.forward);
            // Thrust applies only while facing less than 90 degrees from the target vector and
            // below the cap, adding speed times deltaTime of velocity each frame.
            if (dot > 0) {
                if (Drop.Rigid.velocity.magnitude < speed) {
                    Drop.Rigid.AddForce(transform.forward * Time.deltaTime * speed, ForceMode.VelocityChange);
                }
            }
        } else {
            if (Drop.Rigid.velocity.magnitude < speed) {
                Drop.Rigid.AddForce(transform.forward * Time.deltaTime * speed, ForceMode.VelocityChange);
            }
        }
    }

    private void OnKilled(Health health) {
        Kill();
    }

    public override PersistentData GetSaveData() {
        var data = new SwarmProbeData();
        PopulateDefaultSave(data);
        return data;
    }

    public override void LoadFromData(PersistentData data) {
        base.LoadFromData(data);
    }

}

[System.Serializable]
public class SwarmProbeData : PersistentData {

}
