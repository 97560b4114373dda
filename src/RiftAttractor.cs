/*
 * Pulls the player ship toward a point that starts at the player and slides to this object over
 * attractDuration seconds. After ActivateBeams is called, the pull grows by forceGrowth per second
 * up to maxForce and the audio fades in. The beam lines, each offset on its own circle, track the
 * player.
 */
using System.Collections.Generic;
using UnityEngine;

public class RiftAttractor : MonoBehaviour
{
    public Vector3 attractPos;
    public float attractDuration;
    public float forceGrowth;
    public float maxForce;
    public List<LineRenderer> lines;
    private float attractPosSpeed;

    private float force;

    private float timer;

    private bool beamsOn;

    public void ActivateBeams()
    {
        foreach (LineRenderer line in lines)
        {
            line.gameObject.SetActive(true);
        }
        beamsOn = true;
    }

    private AudioSource _audio;
    private AudioSource Audio
    {
        get
        {
            if (_audio == null) { _audio = GetComponent<AudioSource>(); }
            return _audio;
        }
    }

    private void Start()
    {
        attractPos = Player.PlayerPosition;
        // Distance divided by duration makes the point reach this object in attractDuration
        // seconds; e.g. 100 units over 5 seconds moves it 20 per second.
        attractPosSpeed = Vector3.Distance(transform.position, attractPos) / attractDuration;
        foreach (LineRenderer line in lines)
        {
            line.gameObject.SetActive(false);
        }
        Audio.volume = 0f;
    }

    private void Update()
    {
        attractPos = Vector3.MoveTowards(attractPos, transform.position, attractPosSpeed * Time.deltaTime);
        timer += Time.deltaTime;

        if (Player.PlayerShip != null && beamsOn)
        {
            force += forceGrowth * Time.deltaTime;
            if (force > maxForce) { force = maxForce; }

            Vector3 forceVec = (attractPos - Player.PlayerPosition).normalized * force;
            // ForceMode.Acceleration ignores the ship's mass, so the pull is the same for any
            // ship.
            Player.PlayerShip.Rigid.AddForce(forceVec, ForceMode.Acceleration);

            // Volume climbs by 0.2 per second, so it takes 5 seconds to reach full.
            Audio.volume = Mathf.MoveTowards(Audio.volume, 1f, Time.deltaTime * 0.2f);
        }
        else
        {
            Audio.volume = 0f;
        }

        for (int i = 0; i < lines.Count; i++)
        {
            LineRenderer beam = lines[i];

            // Aims at the player's last position, which stays set once the ship is gone.
            Vector3 linePos = Player.PlayerPosition - transform.position;
            // Each beam is phased 2 radians from the last and circles the player at radius 2 in
            // the x-z plane as timer advances.
            linePos.x += Mathf.Cos(timer + i * 2) * 2f;
            linePos.z += Mathf.Sin(timer + i * 2) * 2f;

            beam.SetPosition(0, Vector3.zero);
            beam.SetPosition(1, linePos);
        }
    }
}
