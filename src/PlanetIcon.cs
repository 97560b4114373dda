/*
 * Map icon for a planet whose texture, size factor and tooltip follow its exploration state. A
 * live planet refreshes the state in SlowUpdate, while an icon loaded from data keeps the saved
 * state and anomaly. The size comes from the planet's scale and the tint from its map colour.
 */
using UnityEngine;
using static PlanetInteractable;

public class PlanetIcon : MapIcon {
    public float normalScaling;
    public float unexporedScaling;

    public Texture unscannedTexture;
    public Texture unexploredTexture;
    public Texture exploredTexture;

    Planet planet;
    PlanetInteractable.PlanetInteractionState state;
    /// <summary>
    /// Set only from saved data.
    /// </summary>
    string anomaly;
    public float scaleCorrection = 1.1f;

    private Color mapColor = Color.white;

    /// <summary>
    /// A new tip is built on every read. Unscanned and unsurveyed planets get fixed text. Surveyed
    /// planets show the anomaly's name and image, or a no-anomaly text when the id is empty. An
    /// unknown anomaly id, or any other state, leaves the text empty, so MapManager shows no tip.
    /// </summary>
    public override MapTipData MapTipData {
        get {
            MapTipData tipData = new MapTipData();

            if (state == PlanetInteractionState.UNSCANNED) {
                tipData.text = "Unscanned planet";
                tipData.image = null;
            }
            else if (state == PlanetInteractionState.UNSURVEYED) {
                tipData.text = "Unsurveyed planet";
                tipData.image = null;
            }
            else if (state == PlanetInteractionState.SURVEY_COMPLETE || state == PlanetInteractionState.SURVEY_INCOMPLETE) {
                if (!string.IsNullOrEmpty(anomaly)) {
                    var planetAnomaly = AnomalyManager.GetAnomaly(anomaly);
                    if (planetAnomaly != null) {
                        tipData.text = planetAnomaly.name;
                        tipData.image = planetAnomaly.image;
                    }
                }
                else {
                    tipData.text = "No surface anomalies";
                }
            }
            return tipData;
        }
    }

    public override PersistentObject Persistent {
        get {
            return planet;
        }
        // Takes size and tint from the live planet; the state is read later, in SlowUpdate.
        set {
            planet = (Planet)value;
            InitFromPrefab(planet, planet.Scale);
        }
    }

    public override void SlowUpdate () {
        base.SlowUpdate();

        if (planet != null) {
            state = planet.PlanetInteractable.State;
        }
        
        // Normal scaling is the default; only the unexplored texture switches to unexporedScaling.
        mapScaling = normalScaling;
        if (state == PlanetInteractionState.UNSCANNED) {
            visual.material.mainTexture = unscannedTexture;
        }
        else if (state == PlanetInteractionState.SURVEY_COMPLETE) {
            visual.material.mainTexture = exploredTexture;
        }
        else {
            // The remaining states, such as unsurveyed or an incomplete survey, show the explored
            // texture when the planet hides its anomaly from the map.
            if (planet != null && planet.PlanetInteractable.AnomalyHiddenFromMap) {
                visual.material.mainTexture = exploredTexture;
                mapScaling = normalScaling;
            }
            else {
                visual.material.mainTexture = unexploredTexture;
                mapScaling = unexporedScaling;
            }
        }
    }

    public override void LoadFromData (SuperCoordinates sectorCoord, PersistentData data, PersistentObject prefab) {
        base.LoadFromData(sectorCoord, data, prefab);
        Planet planet = (Planet)prefab;
        PlanetData planetData = (PlanetData)data;
        InitFromPrefab(planet, planetData.scale);
        state = planetData.state;
        anomaly = planetData.anomaly;
    }

    void InitFromPrefab (Planet planet, float scale) {
        // For example, scale 100 with correction 1.1 and a sector size of 1000 would give 0.11.
        float planetScale = scaleCorrection * scale / SuperCoordinates.SECTOR_SIZE;
        visual.transform.localScale = new Vector3(planetScale, planetScale, planetScale);

        mapColor = planet.mapTint;
        var tint = mapColor;
        // The alpha from the base icon replaces the tint's own alpha.
        tint.a = alpha;
        visual.material.SetColor("_TintColor", tint);
    }
}
