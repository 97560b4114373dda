/*
 * Flies a survey lander from its ship down to a planet and back, as a state machine. Launch puts
 * it at the ship, takes its speed from the ship's survey speed stat and picks a far point. The
 * lander turns toward that point, then toward the landing site under the planet, and calls landed.
 * Return sends it out to a new far point and then back to the ship, where it calls returned and
 * fades out through SmoothRemove before destroying itself. If the ship or the planet is gone, it
 * destroys itself at once.
 */
using System;
using UnityEngine;

public class SurveyLander : MonoBehaviour
{
    private Ship ship;
    private Planet planet;
    private Vector3 farPoint;

    public enum LanderState
    {
        LANDING_OUT,
        LANDING_IN,
        LANDED,
        RETURNING_OUT,
        RETURNING_IN,
        RETURNED
    }

    private Vector3 LandingSite
    {
        get
        {
            Vector3 site = planet.visual.position;
            // E.g. a planet visual at y 0 with Scale 200 gives a site at y -100.
            site.y -= planet.Scale / 2f;
            return site;
        }
    }

    public LanderState state;
    private float timer;
    public float turnRate = 20f;
    public float speed = 125f;

    public Action landed;
    public Action returned;

    void Update()
    {
        float distance = 0f;
        timer += Time.deltaTime;

        // Checked every frame, so losing either reference ends the lander in any state.
        if (ship == null || planet == null)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        switch (state)
        {
            case LanderState.LANDING_OUT:

                // Turn to aim at the far point
                Vector3 farDir = farPoint - transform.position;
                // turnRate is in degrees per second, converted to radians for RotateTowards, and
                // the lander always flies along its current nose.
                Vector3 turnDirOut = Vector3.RotateTowards(transform.forward, farDir, Time.deltaTime * turnRate * Mathf.Deg2Rad, 0f);
                transform.rotation = Quaternion.LookRotation(turnDirOut);

                transform.position += transform.forward * speed * Time.deltaTime;

                distance = Vector3.Distance(transform.position, farPoint);
                // The 6 second limit moves on even if the far point is never reached.
                if (distance < 10f || timer > 6f)
                {
                    state = LanderState.LANDING_IN;
                    timer = 0f;
                }

                break;

            case LanderState.LANDING_IN:

                // Turn to the landing site
                Vector3 pos = LandingSite;
                Vector3 landingDir = pos - transform.position;
                Vector3 turnDirIn = Vector3.RotateTowards(transform.forward, landingDir, Time.deltaTime * turnRate * Mathf.Deg2Rad, 0f);
                transform.rotation = Quaternion.LookRotation(turnDirIn);

                transform.position += transform.forward * speed * Time.deltaTime;

                distance = Vector3.Distance(transform.position, pos);
                if (distance < 15f || timer > 6f)
                {
                    state = LanderState.LANDED;
                    timer = 0f;
                    // landed is invoked without a null check, so it must be assigned before the
                    // lander arrives.
                    landed();
                }

                break;

            case LanderState.LANDED:

                // If landed, position at exact landing spot
                transform.position = LandingSite;

                break;

            case LanderState.RETURNING_OUT:

                // Turn to aim at the far point
                Vector3 retFarDir = farPoint - transform.position;
                Vector3 retTurnDirOut = Vector3.RotateTowards(transform.forward, retFarDir, Time.deltaTime * turnRate * Mathf.Deg2Rad, 0f);
                transform.rotation = Quaternion.LookRotation(retTurnDirOut);

                transform.position += transform.forward * speed * Time.deltaTime;

                distance = Vector3.Distance(transform.position, farPoint);
                if (distance < 10f || timer > 6f)
                {
                    state = LanderState.RETURNING_IN;
                    timer = 0f;
                }

                break;

            case LanderState.RETURNING_IN:

                Vector3 launchDir = ship.Position - transform.position;
                transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(transform.forward, launchDir, Time.deltaTime * turnRate * Mathf.Deg2Rad, 0f));

                transform.position += transform.forward * speed * Time.deltaTime;

                distance = Vector3.Distance(transform.position, ship.Position);

                // Speed up as we approach the ship
                turnRate *= 1.01f;
                speed *= 1.005f;
                if (speed > 500f) { speed = 500f; }

                if (distance < 5f || timer > 8f)
                {
                    // LanderReturn switches to RETURNED before returned runs, so this branch fires
                    // only once; returned also needs to be assigned.
                    LanderReturn();
                    returned();
                }

                break;

            case LanderState.RETURNED:
                // Rides on the ship while SmoothRemove fades it out.
                transform.position = ship.Position;

                break;
        }

        UpdateScale();
    }

    private void LanderReturn()
    {
        SmoothRemove remove = gameObject.AddComponent<SmoothRemove>();
        remove.OnRemoveComplete = RemoveComplete;
        state = LanderState.RETURNED;
        timer = 0f;
    }

    public void Launch(Ship ship, Planet planet)
    {
        this.ship = ship;
        this.planet = planet;

        transform.position = ship.transform.position;
        transform.rotation = ship.transform.rotation;

        // Replaces the default speed of 125 for this flight.
        speed = ship.Stats.GetStatValue(Stat.SURVEY_SPEED);

        SetFarPoint();
    }

    public void Return()
    {
        state = LanderState.RETURNING_OUT;
        timer = 0f;
        // The far point is worked out again from where the lander now is and the way it now faces.
        SetFarPoint();
    }

    private void UpdateScale()
    {
        // Scale is 1 at y 0 or above and 0.05 at y -100 or below; e.g. y -50 gives 0.525.
        float dist = Mathf.Clamp(-transform.position.y, 0f, 100f);

        float scale = Mathf.Lerp(1f, 0.05f, dist / 100f);

        transform.localScale = new Vector3(scale, scale, scale);
    }

    private void SetFarPoint()
    {
        // Steps 10 units along the lander's forward, starting at its position raised to 25 above
        // the planet centre, while the distance to the planet keeps shrinking or is under 0.85 of
        // its Scale. The first test uses the lander's own distance, and lastDist starts at 999, so
        // at least one step happens whenever the lander is closer than 999.
        float lastDist = 999f;

        farPoint = transform.position;
        farPoint.y = planet.visual.position.y + 25f;
        float newDist = Vector3.Distance(transform.position, planet.visual.position);

        while (newDist < lastDist || newDist < planet.Scale * 0.85f)
        {
            lastDist = newDist;
            farPoint += transform.forward * 10f;
            newDist = Vector3.Distance(farPoint, planet.visual.position);
        }
    }

    private void RemoveComplete()
    {
        Destroy(gameObject);
    }
}
