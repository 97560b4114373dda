/*
 * Tracks which discoveries the player has made and grants their rewards. PlayerDiscovered rejects
 * null or already-known discoveries, shows a crew message with scaled research points, adds those
 * points to the player, reveals any attached lore and only then marks the discovery as known.
 * Known discoveries are stored by asset name in a static set that only PlayerDiscovered and
 * LoadFromData change and that GetSaveData copies out. Init separately builds a name-to-asset
 * lookup that GetDiscovery reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiscoveryManager : Manager<DiscoveryManager>, ISaveable<List<string>> {

    /// <summary>
    /// Keyed by each Discovery asset's object name, not its discoveryName field; static, so every
    /// instance shares it.
    /// </summary>
    private static HashSet<string> playerDiscoveries = new HashSet<string>();

    /// <summary>
    /// Built once by Init and then kept, because the null check there skips every later build.
    /// </summary>
    private static Dictionary<string, Discovery> discoveryLookUp;

    public static void PlayerDiscovered(Discovery discovery) {
        if (discovery == null) {
            return;
        }
        if (playerDiscoveries.Contains(discovery.name)) {
            return;
        }

        // Mathf.Lerp clamps its factor, so the bonus runs from 1 at no anomaly progress to 1.5 at
        // full progress.
        var anomalyBonus = Mathf.Lerp(1, 1.5f, GameManager.AnomalyProgress);
        // Rounds to the nearest multiple of 5 with a floor of 5; e.g. 30 points at full progress
        // gives 45, while 2 points at zero progress rounds to 0 and is raised to 5.
        var researchPoints = (int)(Mathf.Round((discovery.researchPoints * anomalyBonus) / 5f) * 5);
        if (researchPoints < 5) {
            researchPoints = 5;
        }

        // Display time grows with description length: 3 seconds plus 0.07 per character, so a
        // 100-character description stays up 10 seconds.
        var readTime = 3f + discovery.description.Length * 0.07f;

        // Keys come from the asset name upper-cased with spaces turned into underscores, so an
        // asset named Old Relay uses DISCOVERY.OLD_RELAY_TITLE and DISCOVERY.OLD_RELAY_TEXT.
        var discTitle = LocalizationManager.GetLocalizedText(string.Format("DISCOVERY.{0}_TITLE",
            discovery.name.ToUpper().Replace(" ", "_")));
        var locText = LocalizationManager.GetLocalizedText(string.Format("DISCOVERY.{0}_TEXT",
            discovery.name.ToUpper().Replace(" ", "_")));
        GameUIManager.CrewMessage = new CrewMessage(
            string.Format("{0}: {1}", LocalizationManager.GetLocalizedText("GENERAL.DISCOVERY"), discTitle),
            locText,
            Crew.FIRST_OFFICER,
            readTime,
            null,
            researchPoints + " " + LocalizationManager.GetLocalizedText("GENERAL.RESEARCH_POINTS"),
            null
        ) {
            localizationSymbol = string.Format("DISCOVERY.{0}", discovery.name.ToUpper().Replace(" ", "_"))
        };

        SoundManager.PlayUI(UISound.DISCOVERY);

        Player.ResearchPoints += researchPoints;

        if (discovery.lore != Lore.NONE) {
            LoreManager.TellPlayer(discovery.lore);
        }

        // Marked as known only after the rewards are paid, and the Contains check at the top stops
        // a second call from paying again.
        playerDiscoveries.Add(discovery.name);

        GameAnalytics.LogDiscovery(discovery);
    }

    /// <summary>
    /// Returns null when no asset has that name.
    /// </summary>
    public static Discovery GetDiscovery(string id) {
        Discovery discovery = null;
        discoveryLookUp.TryGetValue(id, out discovery);
        return discovery;
    }

    public static bool HasPlayerDiscovered(Discovery discovery) {
        return discovery != null && playerDiscoveries.Contains(discovery.name);
    }

    public override void Init() {
        base.Init();

        if (discoveryLookUp == null) {
            discoveryLookUp = new Dictionary<string, Discovery>();
            var all = Manager<AssetManager>.Instance.allDiscoveries;
            foreach (var discovery in all) {
                if (discovery == null) {
                    Debug.LogWarning("Null discovery");
                    continue;
                }
                // A later asset with the same name overwrites an earlier one; null entries are
                // logged and skipped.
                discoveryLookUp[discovery.name] = discovery;
            }
        }
    }

    #region ISaveable<List<string>>

    /// <summary>
    /// Replaces the whole known set rather than merging, so discoveries made before loading are
    /// dropped.
    /// </summary>
    public void LoadFromData(List<string> data) {
        playerDiscoveries = new HashSet<string>(data);
    }

    public List<string> GetSaveData() {
        return new List<string>(playerDiscoveries);
    }
    #endregion
}
