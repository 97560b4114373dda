/*
 * Base for every planet: holds the visual transform, spin and seed, and finds a light among its
 * siblings to dim the atmosphere and aim the atmosphere shader. It saves and loads its state
 * through PlanetData. Loading restores the fields and the interactable's state, then calls
 * GenerateFromSeed so each subclass rebuilds its look from the stored seed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Sirenix.OdinInspector;

public abstract class Planet : PersistentObject
{
    public Transform visual;
    public Renderer atmosphereRenderer;

    public Vector3 axis;
    public float rotationPeriod;

    public List<PlanetEnvironment> environments;
    public int level;
    public int seed;
    public Color mapTint = Color.white;

    protected IPlanetLight planetLight;
    /// <summary>
    /// The original atmosphere colours, read in Awake, are kept so FindStar lerps from them rather
    /// than from already darkened values.
    /// </summary>
    private Color atmosphereScatter;
    private Color atmosphereGlow;

    public abstract void GenerateFromSeed(int seed);

    public float Scale
    {
        get
        {
            // Only the x scale is read, so the visual is expected to be scaled uniformly.
            return visual.transform.localScale.x;
        }
    }

    private PlanetInteractable _interactable;
    public PlanetInteractable PlanetInteractable
    {
        get
        {
            // Looked up once on first use, then cached.
            if(_interactable == null)
            {
                _interactable = GetComponent<PlanetInteractable>();
            }
            return _interactable;
        }
    }

    void Awake()
    {
        if(atmosphereRenderer != null)
        {
            // Renderer.material gives this planet its own atmosphere material instance, so the
            // colour changes made in FindStar affect no other planet.
            atmosphereScatter = atmosphereRenderer.material.GetColor("_Color");
            atmosphereGlow = atmosphereRenderer.material.GetColor("_InnerRingColor");
        }
    }

    protected override void Update()
    {
        base.Update();
        // Retries every frame until a light is found.
        if(planetLight == null)
        {
            FindStar();
        }

        if(planetLight != null && atmosphereRenderer != null)
        {
            int sunPosID = Shader.PropertyToID("_SunPos");
            atmosphereRenderer.material.SetVector(sunPosID, planetLight.Position);
        }

        if(rotationPeriod > 0)
        {
            // Turns 360 / rotationPeriod degrees per second about the axis; a 60-second period
            // gives 6 degrees per second, and a period of zero or less stops the spin.
            visual.Rotate(axis.normalized * Time.deltaTime * 360f / rotationPeriod);
        }
    }

    public override PersistentData GetSaveData()
    {
        var planetData = new PlanetData();

        PopulateDefaultSave(planetData);

        planetData.seed = seed;
        planetData.scale = visual.transform.localScale.x;
        planetData.rotationPeriod = rotationPeriod;
        planetData.level = level;

        // Anomaly and tech are saved by name and looked up again through their managers on load.
        if(this.PlanetInteractable.anomaly != null)
        {
            planetData.anomaly = this.PlanetInteractable.anomaly.name;
        }

        planetData.state = this.PlanetInteractable.State;

        if(this.PlanetInteractable.techRequired != null)
        {
            planetData.techRequired = this.PlanetInteractable.techRequired.name;
        }

        return planetData;
    }

    public override void LoadFromData(PersistentData data)
    {
        base.LoadFromData(data);

        // Throws InvalidCastException if data is not a PlanetData.
        var planetData = (PlanetData)data;
        visual.transform.localScale = new Vector3(planetData.scale,
            planetData.scale, planetData.scale);
        rotationPeriod = planetData.rotationPeriod;
        level = planetData.level;

        if(!String.IsNullOrEmpty(planetData.anomaly))
        {
            this.PlanetInteractable.anomaly = AnomalyManager.GetAnomaly(planetData.anomaly);
        }

        this.PlanetInteractable.State = planetData.state;

        seed = planetData.seed;

        if(!String.IsNullOrEmpty(planetData.techRequired))
        {
            this.PlanetInteractable.techRequired = TechnologyManager.GetTech(planetData.techRequired);
        }

        // Runs last, after the seed is restored, so generation uses the saved seed.
        GenerateFromSeed(seed);
    }

    [Button]
    public void RandomSeedTest()
    {
        // Odin inspector button; picks a new seed in 0..int.MaxValue-1 and regenerates.
        seed = UnityEngine.Random.Range(0, int.MaxValue);
        GenerateFromSeed(seed);
    }

    public void FindStar()
    {
        foreach(Transform trans in transform.parent)
        {
            // Siblings are checked in order; if none has an IPlanetLight, planetLight ends up null
            // and Update tries again next frame.
            planetLight = trans.GetComponent<IPlanetLight>();

            if(planetLight != null)
            {
                float fade = 1f;
                // Distance from planet to star compared to light range.

                float dist = Vector3.Distance(planetLight.Position, Position);
                // Fade is 1 beyond the light's range and dist / range inside it; for a range of
                // 100 and a distance of 25, fade is 0.25, moving the colours a quarter of the way
                // to black.
                if(dist < planetLight.LightRange)
                {
                    fade = dist / planetLight.LightRange;
                }

                if(atmosphereRenderer != null)
                {
                    Color scatterColor = Color.Lerp(atmosphereScatter, Color.black, fade);
                    atmosphereRenderer.material.SetColor("_Color", scatterColor);

                    Color glowColor = Color.Lerp(atmosphereGlow, Color.black, fade);
                    atmosphereRenderer.material.SetColor("_InnerRingColor", glowColor);
                }

                return;
            }
        }
    }
}

/// <summary>
/// Serialized save record of a planet; state holds the interactable's PlanetInteractionState.
/// </summary>
[System.Serializable]
public class PlanetData : PersistentData
{
    // Planet fields
    public int seed;
    public float scale;
    public float rotationPeriod;
    public int level;
    public string anomaly;
    public PlanetInteractable.PlanetInteractionState state;
    public string techRequired;
    public bool scanned;
    public bool surveyed;
}
