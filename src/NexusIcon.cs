/*
 * Map icon for a warp nexus that draws a line to the nexus's destination. The line fades in only
 * while showLine is on and the player is in the icon's universe. A live nexus gives the line's
 * ends directly; an icon loaded from data keeps the destination id and resolves both ends through
 * GameWorld in Start. Inactive nexuses that are not navigators are hidden.
 */
using UnityEngine;

public class NexusIcon : MapIcon {

    public float scale;
    public LineRenderer lineRenderer;
    [System.NonSerialized]
    public bool showLine;

    WarpNexus nexus;

    /// <summary>
    /// Set only from saved data; Start uses it to find the line's far end.
    /// </summary>
    string destinationId;

    public override PersistentObject Persistent {
        get {
            return nexus;
        }
        set {
            nexus = (WarpNexus)value;
            showLine = nexus.showLine;
            InitFromPrefab(nexus);

            if (lineRenderer != null) {
                SetLine(nexus.SuperCoordinates, nexus.Destination);
            }
        }
    }

    public override bool IsVisible {
        get {
            if (nexus != null && !nexus.active && !nexus.isNavigator) {
                return false;
            }
            return base.IsVisible;
        }
    }

    void Start () {
        // The line starts transparent, so Update fades it in.
        var color = lineRenderer.startColor;
        color.a = 0;
        lineRenderer.startColor = color;
        lineRenderer.endColor = color;

        if (!string.IsNullOrEmpty(destinationId)) {
            SuperCoordinates startCoord = GameWorld.GetPersistentSuperCoordinates(persistentId);
            SuperCoordinates destCoord = GameWorld.GetPersistentSuperCoordinates(destinationId);

            SetLine(startCoord, destCoord);
        }
    }

    protected override void Update () {
        base.Update();

        if (nexus != null) {
            // A live nexus overrides the saved flag in every frame.
            showLine = nexus.showLine;
        }

        var color = lineRenderer.startColor;
        if (showLine && universe == GameWorld.PlayerCoordinates.universe) {
            // Alpha changes by at most one per second, so a full fade takes about a second.
            color.a = Mathf.MoveTowards(color.a, 1f, Time.deltaTime);
        }
        else {
            color.a = Mathf.MoveTowards(color.a, 0f, Time.deltaTime);
        }
        lineRenderer.startColor = color;
        lineRenderer.endColor = color;
    }

    public override void LoadFromData (SuperCoordinates sectorCoord, PersistentData data, PersistentObject prefab) {
        base.LoadFromData(sectorCoord, data, prefab);
        WarpNexusData nexusData = (WarpNexusData)data;
        SuperCoordinates localCoord = new SuperCoordinates(sectorCoord);
        localCoord.localX = data.x;
        localCoord.localZ = data.z;
        showLine = nexusData.showLine;
        destinationId = nexusData.destinationId;
        WarpNexus nexusPrefab = (WarpNexus)prefab;
        InitFromPrefab(nexusPrefab);
    }

    void InitFromPrefab (WarpNexus nexus) {
        var scale = this.scale / SuperCoordinates.SECTOR_SIZE;
        visual.transform.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// Does nothing when there is no renderer or when either end is missing. Otherwise it sets
    /// alpha back to zero so the line fades in again, then places the two map positions.
    /// </summary>
    void SetLine (SuperCoordinates start, SuperCoordinates end) {
        if (lineRenderer == null) {
            return;
        }
        if (start == null || end == null) {
            return;
        }

        var col = lineRenderer.startColor;
        col.a = 0;
        lineRenderer.startColor = col;
        lineRenderer.endColor = col;
        lineRenderer.SetPositions(new[] { start.MapCoordinates, end.MapCoordinates });
        lineRenderer.enabled = true;
    }

}
