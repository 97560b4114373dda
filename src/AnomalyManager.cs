using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PixelCrushers.DialogueSystem;
using System;
using TMPro;

public class AnomalyManager : Manager<AnomalyManager>
{
    public SurveyLander landerPrefab;
    public DialogueDatabase database;

    // storage for the anomaly objects, keyed by the object name
    static Dictionary<string, PlanetAnomaly> anomalyLookUp;

    // used just for initialisation
    [System.NonSerialized]
    static bool initialized = false;

    static PlanetInteractable currentPlanetInteraction;

    static CelestialInteractable currentCelestialInteraction;

    static SurveyLander landerInstance;

    static DialogueLocalizationSource dialogueLocalization;

    /// <summary>
    /// Lookup the anomaly in the look up table
    /// </summary>
    /// <param name="anomalyId"></param>
    /// <returns></returns>
    public static PlanetAnomaly GetAnomaly(string anomalyId)
    {
        // needed to ensure the anomaly lookup is initialized
        if (anomalyLookUp == null)
        {
            // The lookup is built only when still null, so calling GetAnomaly before any Init
            // still works; later calls skip Init.
            Instance.Init();
        }

        // handle null/empty string
        if (string.IsNullOrEmpty(anomalyId))
        {
            return null;
        }

        PlanetAnomaly anomaly = null;
        // Keys are asset names, not the Id property, so pass "Ruins" rather than "ANOMALY::Ruins".
        anomalyLookUp.TryGetValue(anomalyId, out anomaly);

        if (anomaly == null)
        {
            Debug.LogWarning("Failed to find '" + anomalyId + "' in anomaly lookup");
        }

        return anomaly;
    }

    /// <summary>
    /// Returns a list of all loaded anomalies
    /// </summary>
    public static List<PlanetAnomaly> Anomalies
    {
        get
        {
            // make sure we're up and running
            Instance.Init();
            return new List<PlanetAnomaly>(anomalyLookUp.Values);
        }
    }


    /// <summary>
    /// Is a survey is in progress?
    /// </summary>
    public static bool SurveyInProgress
    {
        // A planet survey stays in progress until LanderReturned clears both fields, so a new
        // survey is blocked while the lander is still flying back.
        get
        {
            if (currentPlanetInteraction != null)
            {
                return true;
            }
            if(currentCelestialInteraction != null)
            {
                return true;
            }
            if(landerInstance != null)
            {
                return true;
            }

            return false;
        }
    }


    public static DialogueLocalizationSource DialogueLocalization
    {
        get
        {
            if (dialogueLocalization == null)
            {
                dialogueLocalization = Instance.GetComponent<DialogueLocalizationSource>();
            }

            return dialogueLocalization;
        }
    }

    /// <summary>
    /// Launch an anomaly survey of the planet
    /// </summary>
    /// <param name="planetInteractable"></param>
    public static void LaunchSurvey(PlanetInteractable planetInteractable)
    {
        if (SurveyInProgress)
        {
            Debug.LogWarning("Cannot start survey while one already underway");
            return;
        }

        if(planetInteractable.anomaly == null)
        {
            Debug.LogWarning("Cannot survey a planet without an anomaly");
            return;
        }
        
        if (landerInstance != null)
        {
            Debug.LogWarning("Cannot launch lander while one is away");
            return;
        }

        // This must be set before the lander is created, because SurveyLanded and EndSurvey read
        // it through the callbacks.
        currentPlanetInteraction = planetInteractable;

        landerInstance = Instantiate(Instance.landerPrefab, Player.PlayerPosition, Player.PlayerShip.transform.rotation);
        landerInstance.Launch(Player.PlayerShip, planetInteractable.Planet);

        // The callbacks are assigned after Launch, so Launch itself must not raise landed or
        // returned.
        landerInstance.landed = SurveyLanded;
        landerInstance.returned = LanderReturned;
    }

    /// <summary>
    /// Lander has landed, start the survey
    /// </summary>
    static void SurveyLanded()
    {
        PlanetAnomaly anomaly = currentPlanetInteraction.anomaly;

        if(anomaly.image)
        {
            // With no image the texture is cleared, so the previous anomaly's image is not left
            // showing.
            Manager<GameUIManager>.Instance.surveyPanel.anomalyImage.material.SetTexture("_SourceImage", anomaly.image.texture);
        }
        else
        {
            Manager<GameUIManager>.Instance.surveyPanel.anomalyImage.material.SetTexture("_SourceImage", null);
        }

        // The close callback decides which end handler runs, planet or celestial.
        Manager<GameUIManager>.Instance.surveyPanel.OnSurveyClose = EndSurvey;

        // setup our dialogue manager to use the survey menu
        DialogueManager.DatabaseManager.Clear();
        // Only this database is loaded, so the conversation must exist in it.
        DialogueManager.DatabaseManager.Add(Instance.database);
        DialogueManager.UseDialogueUI(Manager<GameUIManager>.Instance.surveyPanel.gameObject);
        
        // The interaction is started first because CurrentLog, set just below, belongs to it.
        InteractionManager.StartInteraction(Manager<GameUIManager>.Instance.surveyPanel.resourceContainer, anomaly.Id, InteractionManager.InteractionType.ANOMALY, currentPlanetInteraction.Planet.persistentId, currentPlanetInteraction.Planet.SuperCoordinates);

        InteractionManager.CurrentLog.title = "Planet Anomaly: " + anomaly.name;

        if (anomaly.image != null)
        {
            InteractionManager.CurrentLog.imagePath = "Anomalies/"+anomaly.image.name;
            GameManager.SaveHintImage = InteractionManager.CurrentLog.imagePath;
        }


        Manager<GameUIManager>.Instance.surveyPanel.dialogueTitle.text = "Planet Anomaly";

        // The conversation is found by the anomaly's asset name, so its title must match that name
        // exactly.
        DialogueManager.StartConversation(anomaly.name);
    }

    /// <summary>
    /// End the survey - called as the dialogue hides the panel
    /// </summary>
    public static void EndSurvey()
    {
        if (currentPlanetInteraction == null)
        {
            Debug.LogWarning("No survey in progress");
            return;
        }

        // The dialogue sets the Lua variable "incomplete" to mark an unfinished survey; unset or
        // false counts as complete.
        if (DialogueLua.GetVariable("incomplete").AsBool)
        {
            // The flag is kept in a static field because it is only applied when the lander comes
            // back in LanderReturned.
            anomalyComplete = false;
        }
        else
        {
            anomalyComplete = true;
        }

        InteractionManager.EndInteraction();
        // Return later raises the returned callback, which finishes the survey and clears the
        // state.
        landerInstance.Return();

        GameAnalytics.AnomalySurveyed(currentPlanetInteraction.anomaly);
        GameEventManager.PlanetSurveyed(currentPlanetInteraction.Planet, currentPlanetInteraction.anomaly);
    }

    /// <summary>
    /// Lander has returned from the survey
    /// </summary>
    static void LanderReturned()
    {
        // SurveyDone runs before the fields are cleared, because it needs the current interaction.
        currentPlanetInteraction.SurveyDone(anomalyComplete);
        landerInstance = null;
        currentPlanetInteraction = null;
    }

    /// <summary>
    /// Start the celestial interaction!
    /// </summary>
    /// <param name="celestial"></param>
    public static void StartCelestialInteraction(CelestialInteractable celestial)
    {
        // This only warns: the new interaction replaces the old one, which then never gets
        // SurveyDone.
        if(currentCelestialInteraction != null)
        {
            Debug.LogWarning("Celestial interaction already in progress: " + currentCelestialInteraction);
        }

        currentCelestialInteraction = celestial;

        PlanetAnomaly anomaly = celestial.anomaly;

        if (anomaly.image)
        {
            Manager<GameUIManager>.Instance.surveyPanel.anomalyImage.material.SetTexture("_SourceImage", anomaly.image.texture);
        }
        else
        {
            Manager<GameUIManager>.Instance.surveyPanel.anomalyImage.material.SetTexture("_SourceImage", null);
        }

        Manager<GameUIManager>.Instance.surveyPanel.OnSurveyClose = EndCelestial;
        
        // setup our dialogue manager to use the survey menu
        DialogueManager.DatabaseManager.Clear();
        DialogueManager.DatabaseManager.Add(Instance.database);
        DialogueManager.UseDialogueUI(Manager<GameUIManager>.Instance.surveyPanel.gameObject);

        Debug.Log("Starting anomaly " + anomaly.Id);

        InteractionManager.StartInteraction(Manager<GameUIManager>.Instance.surveyPanel.resourceContainer, anomaly.Id, InteractionManager.InteractionType.ANOMALY, currentCelestialInteraction.Persistent.persistentId, currentCelestialInteraction.Persistent.SuperCoordinates);

        InteractionManager.CurrentLog.title = "Celestial Anomaly: " + anomaly.name;

        if (anomaly.image != null)
        {
            InteractionManager.CurrentLog.imagePath = "Anomalies/" + anomaly.image.name;
            GameManager.SaveHintImage = InteractionManager.CurrentLog.imagePath;
        }

        // Unlike planet surveys, the panel title here is the anomaly's own name.
        Manager<GameUIManager>.Instance.surveyPanel.dialogueTitle.text = anomaly.name;

        DialogueManager.StartConversation(anomaly.name);

        Debug.Log("Anomaly started");
    }

    /// <summary>
    /// We're done with the celestial interaction
    /// </summary>
    static void EndCelestial()
    {
        if (currentCelestialInteraction == null)
        {
            Debug.LogWarning("No survey in progress");
            return;
        }

        bool complete = true;
        if (DialogueLua.GetVariable("incomplete").AsBool)
        {
            complete = false;
        }

        // No lander is used here, so the result is applied at once instead of waiting for a
        // return.
        currentCelestialInteraction.SurveyDone(complete);

        InteractionManager.EndInteraction();
        GameAnalytics.AnomalySurveyed(currentCelestialInteraction.anomaly);

        // Clearing this lets SurveyInProgress report false again.
        currentCelestialInteraction = null;
    }

    public override void Init()
    {
        // check if we've been initialized
        if (initialized)
        {
            return;
        }

        // make sure the base classes are initialized
        base.Init();

        // the dictionary we'll use for fast lookup
        anomalyLookUp = new Dictionary<string, PlanetAnomaly>();

        // load our anomalies!
        foreach (PlanetAnomaly anomaly in Manager<AssetManager>.Instance.allAnomalies)
        {
            // Anomalies sharing a name overwrite each other, so the last one in allAnomalies wins.
            anomalyLookUp[anomaly.name] = anomaly;
        }

        // mark us as ready to go!
        initialized = true;
    }

    /// <summary>
    /// Create a new anomaly data asset with the specified id
    /// </summary>
    /// <param name="id">the id of the anomaly</param>
    /// <returns></returns>
    PlanetAnomaly CreateAnomalyAsset(string id)
    {
        // create the anomaly object
        return ScriptableObject.CreateInstance<PlanetAnomaly>();
    }

    /// <summary>
    /// This stays true until a planet survey reports "incomplete", and it is set again on every
    /// EndSurvey.
    /// </summary>
    static bool anomalyComplete = true;
}
