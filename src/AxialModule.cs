/*
 * Drives the charge light, flare, particles and sound of a module that reports a size of 3 and a
 * maximum of one installed, all from the ship's axial weapon charge. Awake records the
 * inspector-set light intensity, flare scale and particle rate as references, then zeroes the
 * light, flare and sound. Each Update eases one shared intensity toward a value derived from
 * charge times damage per energy, then scales every effect by it.
 */
using UnityEngine;

public class AxialModule : ShipModule {
    public float referenceCharge;
    public Light targetingLight;
    public ProFlare flare;
    public LineRenderer lineRenderer;
    public ParticleSystem particles;

    public AudioSource chargeSound;
    public AudioSource fireSound;

    private float referenceLight;
    private float referenceFlare;
    private float referenceParticles;

    public override int MaxInstalled
    {
        get { return 1; }
    }

    public override int Size
    {
        get { return 3; }
    }

    private float intensity;

    public void PlayFire()
    {
        if (fireSound != null) fireSound.Play();
    }

    void Awake()
    {
        referenceLight = targetingLight.intensity;
        referenceFlare = flare.GlobalScale;
        referenceParticles = particles.emission.rateOverTime.constant;
        particles.Clear();

        targetingLight.intensity = 0f;
        flare.GlobalScale = 0f;
        chargeSound.volume = 0f;
    }

    void Update()
    {
        if (Ship == null || Ship.Axial == null)
        {
            // With no ship or axial system the effects fade out, closing 10% of the remaining gap
            // each frame.
            intensity = Mathf.Lerp(intensity, 0f, 0.1f);
        }
        else
        {
            targetingLight.range = Ship.Axial.Range;

            if (Ship.Axial.charge > Ship.Axial.MinCharge)
            {
                intensity = Mathf.Lerp(intensity, Mathf.Pow((Ship.Axial.charge * Ship.Axial.DPE) / referenceCharge, 0.8f), 0.1f);
                lineRenderer.gameObject.SetActive(true);
            }
            else
            {
                // Below MinCharge the divisor triples and the beam line hides. Example: charge
                // times DPE equal to referenceCharge gives a target of 1 above MinCharge, but
                // 3^-0.8, about 0.42, below it.
                intensity = Mathf.Lerp(intensity, Mathf.Pow((Ship.Axial.charge * Ship.Axial.DPE) / (referenceCharge * 3f), 0.8f), 0.1f);
                lineRenderer.gameObject.SetActive(false);
            }
        }

        var emission = particles.emission;
        emission.rateOverTime = referenceParticles * intensity;
        targetingLight.intensity = referenceLight * intensity;
        flare.GlobalScale = referenceFlare * intensity;
        // Pitch is held between 0.01 and 0.75, while volume follows intensity without a clamp.
        chargeSound.pitch = Mathf.Clamp(intensity, 0.01f, 0.75f);
        chargeSound.volume = intensity;
	}
}
