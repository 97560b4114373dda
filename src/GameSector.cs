/*
 * Scene component for one sector: it holds the sector's coordinates, music overrides and encounter
 * settings, and owns the persistent objects parented under it. GetSaveData turns it and its live
 * children into a SectorData. LoadFromData applies a SectorData back, clearing the children and
 * rebuilding them through GameWorld.LoadPersistent. Encounter values live on a SectorEncounters
 * component that is fetched or added on first use.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameSector : MonoBehaviour, ISaveable<SectorData> {
    #region properties
    
    
    public string universe;
    
    public SectorCoordinates coord;
    public string region;
    public bool allowProcedural;

    public float minPOI = 1f; // min POI to procedurally generate
    public float proceduralNeighborProbability;
    public int maxNeighborDistance = 2; // in sectors

    public MusicState unexploredOverride = MusicState.Unset;
    public MusicState exploredOverride = MusicState.Unset;
    public MusicState threatOverride = MusicState.Unset;
    
    public List<GameSector> outboundConnections;
    [System.NonSerialized]
    private SuperCoordinates _center;
    
    [System.NonSerialized]
    private string _sectorId;

    /// <summary>
    /// Built once and cached; for example, universe "eos" at (3, -2) gives "sector_eos_3_-2".
    /// Changing universe or coord later does not refresh the cached id.
    /// </summary>
    public string SectorId {
        get {
            if (string.IsNullOrEmpty(_sectorId))
            {
                _sectorId = $"sector_{universe}_{coord.x}_{coord.y}";
            }
            return _sectorId;
        }
    }

    /// <summary>
    /// Same format as SectorId and SectorData.GetSectorId, so ids built by any of them match.
    /// </summary>
    public static string GenerateSectorId(string universe, int ux, int uy)
    {
        return $"sector_{universe}_{ux}_{uy}";
    }

    public SuperCoordinates SuperCoordinates {
        get {
            // Recomputed when missing or when its universe is empty.
            if (_center == null || string.IsNullOrEmpty(_center.universe)) {
                _center = SuperCoordinates.FromSectorId(SectorId);
            }
            return _center;
        }
    }

    private SectorEncounters _sectorEncounters;

    public SectorEncounters SectorEncounters {
        get {
            // Looks up an existing component first and adds one only when none is found.
            if(_sectorEncounters == null) {
                _sectorEncounters = GetComponent<SectorEncounters>();
            }
            if(_sectorEncounters == null) {
                _sectorEncounters = gameObject.AddComponent<SectorEncounters>();
            }
            return _sectorEncounters;
        }
    }

    #endregion
    
    #region prefabProperties
    
    /// <summary>
    /// The prefab name is taken to be the GameObject's name.
    /// </summary>
    public string sectorPrefab => gameObject.name;
    #endregion

    private void Start() {
        GameWorld.MusicSource.ChooseSectorDefaults(this);
    }

    public void ClearSector() {
        foreach(Transform child in transform) {
            // Destroy is deferred to the end of the frame, so deactivating first hides the child
            // immediately.
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
            
        }
    }

    public void LoadFromData(SectorData data) {
        universe = data.universe;
        // The saved uz maps to coord.y.
        coord = new SectorCoordinates(data.ux, data.uz);
        region = data.region;
        allowProcedural = data.allowProcedural;

        unexploredOverride = data.unexploredOverride;
        exploredOverride = data.exploredOverride;
        threatOverride = data.threatOverride;

        SectorEncounters.maxThreat = data.maxThreat;
        SectorEncounters.maxRolls = data.maxRolls;
        SectorEncounters.encounterPeriod = data.encounterPeriod;
        SectorEncounters.lastEncounterTime = data.lastEncounterTime;
        if(SectorEncounters.lastEncounterTime <= 0.0f) {
            SectorEncounters.lastEncounterTime = -999.0f;
        }
        // Without saved strengths, the current list is kept.
        if(data.teamStrengths != null) {
            SectorEncounters.teamStrengths = new List<TeamStrength>(data.teamStrengths);
        }
        
        // Existing children are cleared before the saved persistents are recreated and parented
        // here.
        ClearSector();
        foreach (var pData in data.persistents)
        {
            PersistentObject po = GameWorld.LoadPersistent(pData);
            if (po == null)
            {
                // A persistent that fails to load is logged and skipped, and the rest still load.
                Debug.LogError("Failed to load persistent " + pData.name);
                continue;
            }
            po.transform.parent = transform;
        }

        // Encounters are scheduled only when at least one team strength is present.
        if(SectorEncounters.teamStrengths.Count > 0) {
            SectorEncounters.Schedule();
        }
    }

    public SectorData GetSaveData()
    {
        SectorData sectorData = new SectorData();
        sectorData.universe = universe;
        sectorData.ux = coord.x;
        sectorData.uz = coord.y;
        sectorData.region = region;
        sectorData.allowProcedural = allowProcedural;
        // Stored the same way as sectorPrefab, from the GameObject name.
        sectorData.sectorPrefab = gameObject.name;

        sectorData.unexploredOverride = unexploredOverride;
        sectorData.exploredOverride = exploredOverride;
        sectorData.threatOverride = threatOverride;
        
        sectorData.maxThreat = SectorEncounters.maxThreat;
        sectorData.maxRolls = SectorEncounters.maxRolls;
        sectorData.encounterPeriod = SectorEncounters.encounterPeriod;
        sectorData.lastEncounterTime = SectorEncounters.lastEncounterTime;

        if(SectorEncounters.teamStrengths != null) {
            sectorData.teamStrengths = new List<TeamStrength>(SectorEncounters.teamStrengths);
        }

        foreach (Transform child in transform)
        {
            // Children without a PersistentObject, and objects that are no longer alive, are left
            // out of the save.
            PersistentObject po = child.GetComponent<PersistentObject>();
            if (po == null)
            {
                Debug.LogWarning("Child of Sector missing PersistentObject");
            }
            else if(po.IsAlive)
            {
                PersistentData data = po.GetSaveData();
                // An object without a prefab name is logged and skipped rather than stored.
                if (string.IsNullOrEmpty(data.prefabName))
                {
                    Debug.LogWarning(
                        $"Persistent Object '{po.name}' with id '{data.persistentId}' failed to define prefab name");
                    continue;
                }
                sectorData.persistents.Add(po.GetSaveData());
            }
        }

        return sectorData;
    }
}
