/*
 * Exports and imports JSON overrides of technology stat modifiers. ExportBase writes every
 * technology's name and constant stat modifiers to baseModFile under the data path. On Init, a
 * playerModFile at the same location, if present, is read back through ImportModData. That import
 * replaces each named technology's modifiers and then refreshes all team technologies. ModData,
 * TechnologyMod and NamedInt form the serialized shape.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System.IO;
using Sirenix.OdinInspector;

public class ModManager : Manager<ModManager>
{
    public string baseModFile;
    public string playerModFile;

    /// <summary>
    /// Sends every import problem to the console as a warning.
    /// </summary>
    protected static void Log(string message)
    {
        Debug.LogWarning(message);
    }

    public override void Init()
    {
        base.Init();

        // A missing player mod file is skipped quietly here, while ImportModData would log it.
        if (File.Exists(Application.dataPath + "/" + playerModFile))
        {
            ImportModData(Application.dataPath + "/" + playerModFile);
        }
    }

    [Button]
    public void ExportBase()
    {
        ModData data = new ModData();

        data.technologyMods = new List<TechnologyMod>();

        foreach (Technology tech in Manager<AssetManager>.Instance.allTechnologies)
        {
            TechnologyMod mod = new TechnologyMod(tech);
            data.technologyMods.Add(mod);
        }

        // Writes indented JSON with type names embedded for every object.
        string exportJson = JsonConvert.SerializeObject(data, Formatting.Indented, new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.All
        });

        File.WriteAllText(Application.dataPath + "/" + baseModFile, exportJson);
    }

    public static void ImportModData(string path)
    {
        // Any exception is caught below and logged, including a parse failure or an unknown stat
        // name. This ends the rest of the import: technologies already changed stay changed, and
        // team technologies are not refreshed.
        try
        {
            if (File.Exists(path))
            {
                string text = File.ReadAllText(path);

                ModData data = JsonConvert.DeserializeObject<ModData>(text, new JsonSerializerSettings()
                {
                    TypeNameHandling = TypeNameHandling.None
                });

                Debug.Log(data.technologyMods.Count);

                foreach (TechnologyMod techMod in data.technologyMods)
                {
                    // Null entries and unknown tech ids are skipped one by one without stopping
                    // the import.
                    if (techMod == null)
                    {
                        Log("Null tech mod");
                        continue;
                    }
                        
                    Technology tech = TechnologyManager.GetTech(techMod.techId);
                    if (tech == null)
                    {
                        Log("No such tech '" + techMod.techId + "'");
                        continue;
                    }
                    tech.name = techMod.techId;
                        
                    // Clearing first means the file's list replaces the modifiers rather than
                    // adding to them. An empty stats list leaves the technology with none.
                    tech.statModifiers.Clear();

                    foreach (NamedInt stat in techMod.stats)
                    {
                        ConstantStatModifier modifier = new ConstantStatModifier();
                        // Enum.Parse is case-sensitive and throws on an unknown name, which aborts
                        // the import through the catch.
                        modifier.stat = (Stat)System.Enum.Parse(typeof(Stat), stat.name);
                        modifier.modifier = stat.integer;

                        tech.statModifiers.Add(modifier);
                    }
                }

                TeamManager.UpdateAllTeamTechs();
            }
            else
            {
                Log("No such file: " + path);
            }
        }
        catch (System.Exception ex)
        {
            Log("Exception reading mod file: " + ex);
        }
    }
}

[System.Serializable]
public class ModData
{
    public List<TechnologyMod> technologyMods = new List<TechnologyMod>();
}

[System.Serializable]
public class TechnologyMod
{
    public string techId;
    public List<NamedInt> stats;

    /// <summary>
    /// The parameterless constructor lets the JSON deserializer build instances; stats stays null
    /// until it is filled.
    /// </summary>
    public TechnologyMod()
    {

    }

    /// <summary>
    /// Copies the tech's name and each constant modifier as a stat name plus an integer value, the
    /// form that ImportModData parses back.
    /// </summary>
    public TechnologyMod(Technology tech)
    {
        this.techId = tech.name;
        this.stats = new List<NamedInt>();

        foreach(ConstantStatModifier stat in tech.statModifiers)
        {
            NamedInt val = new NamedInt();
            val.name = stat.stat.ToString();
            val.integer = stat.modifier;
            stats.Add(val);
        }
    }
}

[System.Serializable]
public class NamedValue
{
    public string name;

    public float value;

    public NamedValue()
    {

    }

    public NamedValue(string name, float value)
    {
        this.name = name;
        this.value = value;
    }
}
