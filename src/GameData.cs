/*
 * Holds everything a save stores as one serializable object: run-wide values, one data block per
 * subsystem, and a list of sector snapshots. GameManager fills it in GetSaveData and reads it back
 * in LoadFromData. It also keeps an index from persistent id to landmark data that is not
 * serialized. RegisterLandmarks builds that index after loading, and SetSectorData and
 * RegisterPersistent keep it current. GetLandmark reads the index and returns null until
 * RegisterLandmarks or SetSectorData has created it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameData {
    public string gameVersion;
    public long saveTimestamp;
    public int initialSeed;
    public bool saved;
    public string saveHintImage;

    public float gameTime;
    public int totalAnomalies;
    public float elapsedTime;

    public PlayerData playerData = new PlayerData();
    public float difficulty = 1f;
    public List<SectorData> sectors = new List<SectorData>();

    public TechnologyData technologyData = new TechnologyData();

    public LoreData loreData = new LoreData();

    public MissionManagerData missionManagerData = new MissionManagerData();
    public List<InteractionData> interactionData = new List<InteractionData>();

    public TeamData teamData = new TeamData();

    public List<TradePartnerData> tradeData = new List<TradePartnerData>();
    
    public ConversationData conversationData = new ConversationData();
    public List<string> discoveryData = new List<string>();

    public List<LogItem> logData = new List<LogItem>();

    /// <summary>
    /// Null after deserialization until RegisterLandmarks or SetSectorData creates it.
    /// </summary>
    [System.NonSerialized]
    private Dictionary<string, PersistentData> landmarkLookUp;
    // Sometimes things are not saved correctly into their sector, we can look them up here.
    
    public void SetTimestamp()
    {
        // Local wall-clock time in DateTime ticks (100-nanosecond units), not game time.
        saveTimestamp =  System.DateTime.Now.Ticks;
    }

    public void RegisterLandmarks()
    {
        // Rebuilt from scratch on each call, so entries added earlier by RegisterPersistent that
        // are not found in sectors are dropped.
        landmarkLookUp = new Dictionary<string, PersistentData>();

        foreach (SectorData sectorData in sectors)
        {
            foreach (PersistentData persistentData in sectorData.persistents)
            {
                if (persistentData.isLandmark)
                {
                    // Here the first occurrence of an id wins, while RegisterPersistent and
                    // SetSectorData overwrite an existing entry.
                    if (landmarkLookUp.ContainsKey(persistentData.persistentId))
                    {
                        Debug.LogWarning(
                            "Duplicate persistent in landmark lookup: " 
                            + persistentData.persistentId
                            + ", in sector: "
                            + sectorData.SectorId
                            );
                        continue;
                    }
                    landmarkLookUp[persistentData.persistentId] = persistentData;
                }
            }
        }
    }

    public PersistentData GetLandmark(string persistentId)
    {
        if (landmarkLookUp == null)
        {
            return null;
        }
        
        // An unknown id leaves persistentData at its default, null.
        landmarkLookUp.TryGetValue(persistentId, out var persistentData);
        return persistentData;
    }

    public void RegisterPersistent(PersistentData pd)
    {
        // Writes straight into the lookup, so RegisterLandmarks or SetSectorData must have created
        // it first. A later landmark with the same id replaces the earlier one.
        if (pd.isLandmark)
        {
            Debug.Log("Registered " + pd.persistentId);
            landmarkLookUp[pd.persistentId] = pd;
        }
    }

    public void SetSectorData(SectorData sectorData)
    {
        if (landmarkLookUp == null)
        {
            landmarkLookUp = new Dictionary<string, PersistentData>();
        }
        
        // A sector whose persistents list is empty is ignored, and any stored version of that
        // sector stays as it was.
        if (sectorData.persistents != null && sectorData.persistents.Count == 0)
        {
            return;
        }

        int index = -1;
        // Scans every entry; if the id appears more than once, the last match is the one replaced.
        for(int i = 0; i < sectors.Count; ++i) {
            SectorData test = sectors[i];
            if (test.SectorId == sectorData.SectorId) {
                if (index >= 0)
                {
                    Debug.LogWarning("Duplicate sector scenes found.");
                }
                index = i;
            }
        }

        // Only a replaced sector has its landmarks indexed; landmarks of a newly added sector are
        // not registered here.
        if (index >= 0) {
            
            sectors[index] = sectorData;
            foreach (var persistentData in sectorData.persistents)
            {
                if (persistentData == null)
                {
                    Debug.LogWarning("Null persistent data");
                    continue;
                }
                if (persistentData.isLandmark)
                {
                    landmarkLookUp[persistentData.persistentId] = persistentData;
                }
            }
        } else {
            sectors.Add(sectorData);
        }
    }

    /// <summary>
    /// Linear search that returns the first sector with a matching id, or null.
    /// </summary>
    public SectorData GetSectorData(string sectorId) {
        foreach (var sectorData in sectors) {
            if (sectorData.SectorId == sectorId) {
                return sectorData;
            }
        }

        return null;
    }
}
