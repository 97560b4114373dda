/*
 * Drives scanning and surveying of a planet and the prompt shown for it. State moves from
 * UNSCANNED through a timed scan, shown by a ScanEffect over ScanTime seconds, to UNSURVEYED if
 * the anomaly has a surface encounter, or straight to SURVEY_COMPLETE otherwise. Interact then
 * launches a survey through AnomalyManager, and SurveyDone moves the state to SURVEY_COMPLETE or
 * SURVEY_INCOMPLETE. _scanning, _scanProgress and _surveying hold the in-progress flags, and
 * UpdatePrompt rebuilds the interaction text after each change and every frame while focused.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class PlanetInteractable : Interactable 
{
    /// <summary>
    /// The numeric values are stored in PlanetData.state, so changing them changes how saved
    /// planets load.
    /// </summary>
    public enum PlanetInteractionState
    {
        UNSCANNED = 0,
        UNSURVEYED = 10,
        SURVEY_INCOMPLETE = 20,
        SURVEY_COMPLETE = 30
    }

	public ScanEffect scanEffectPrefab;
    public string displayName;
    public PlanetAnomaly anomaly;
    public Technology techRequired;

	/// <summary>
	/// Cached by the Planet property.
	/// </summary>
	private Planet _planet;
    
    private ScanEffect _scanInstance;

	private bool _scanning;

	/// <summary>
	/// Zero means no scan has started; it is set to 0.01 when a scan begins and stays at or above 1
	/// once it finishes, which keeps Interact from starting a second scan.
	/// </summary>
	private float _scanProgress;
    private bool _surveying;

    private PlanetInteractionState state;

    /// <summary>
    /// When false, a scanned planet cannot be surveyed and shows the unsurveyable prompt.
    /// </summary>
    public bool surveyable = true;

    public PlanetInteractionState State
    {
        get
        {
            return state;
        }

        set
        {
            state = value;
        }
    }
	
    public Planet Planet
    {
        get
        {
            if(_planet == null)
            {
                _planet = GetComponent<Planet>();
            }
            return _planet;
        }
    }

    public override float InteractPriority
    {
        get
        {
			// radius is set in Start from the visual's scale.
			float dist = Vector3.Distance(transform.position,
				Player.PlayerPosition);

            if(dist > radius + 20f)
            {
                // out of range
                // return 0 because don't care.
				return 0f;
            }

            // For radius 10 and distance 5, the priority is 1 - 5/20 = 0.75; it reaches 0 at twice
            // the radius and falls below zero between there and radius + 20 when radius is under
            // 20.
            float priority = 1 - (dist / (radius * 2));

            if(state == PlanetInteractionState.SURVEY_COMPLETE)
            {
                // At equal distance, an unfinished planet scores twice as high as a surveyed one.
                priority /= 2f;
            }

            return priority;
        }
    }

	public float ScanTime
	{
		get
		{
            // Update adds deltaTime / 2.4 each frame, so a scan lasts 2.4 seconds.
            return 2.4f;
		}
	}

	public bool IsScanned
	{
		get
		{
			return State != PlanetInteractionState.UNSCANNED;
		}
	}

	/// <summary>
	/// Shortcut property for whether player can initiate a survey.
	/// </summary>
	public bool CanStartSurvey
	{
		get
		{
            // Blocks a second survey while one is running; SurveyDone clears the flag.
            if(_surveying)
                return false;

			// First the easy ones
			if(State == PlanetInteractionState.UNSCANNED)
				return false;

			if(State == PlanetInteractionState.SURVEY_COMPLETE)
				return false;

			if(!surveyable)
				return false;

			if(anomaly == null)
				return false;

			if(!anomaly.surfaceEncounter)
				return false;

            if(Player.InCombat)
                return false;

            if(AnomalyManager.SurveyInProgress)
                return false;

            // The tech is checked by name against the player.
            if(techRequired != null && 
				!Player.PlayerHasTech(techRequired.name))
            {
                return false;
            }

            // A secret location must already be known to the player.
            if(anomaly.secretLocation != Lore.NONE)
            {
                if(!LoreManager.PlayerKnows(anomaly.secretLocation))
                {
                    return false;
                }
            }

			return true;			
		}
	}

	public bool IsExplored
	{
		get
		{
			// A scanned planet with no anomaly, or with one that has no surface encounter, counts
			// as explored; otherwise only a completed survey counts.
			if(!IsScanned)
				return false;

			if(anomaly == null)
				return true;

			if(!anomaly.surfaceEncounter)
				return true;

			return State == PlanetInteractionState.SURVEY_COMPLETE;
		}
	}

    public bool AnomalyVisible
    {
        get
        {
            if(anomaly == null)
            {
                return false;
            }

            // Only planets still waiting on a survey show their anomaly.
            if(State != PlanetInteractionState.UNSURVEYED &&
               State != PlanetInteractionState.SURVEY_INCOMPLETE)
            {
                return false;
            }

            if(!anomaly.surfaceEncounter)
                return false;

            if(anomaly.secretLocation != Lore.NONE)
            {
                if(!LoreManager.PlayerKnows(anomaly.secretLocation))
                {
                    return false;
                }
            }

            return true;
        }
    }

    public bool AnomalyHiddenFromMap
    {
        get
        {
            if(anomaly == null)
            {
                return false;
            }

            // Only an anomaly with a secret location is hidden from the map.
            if(anomaly.secretLocation == Lore.NONE)
            {
                return false;
            }

            return true;
        }
    }

    private string PlanetName
    {
        get
        {
            // An empty displayName falls back to the GameObject's name.
            if(displayName == string.Empty)
                return name;
            return displayName;
        }
    }

    protected override void Start()
    {
        base.Start();
        // Radius is the visual's x scale divided by 1.75; a scale of 7 gives a radius of 4.
        radius = Planet.visual.localScale.x / 1.75f;
    }

    private void Update()
    {
        if(_scanning)
        {
            _scanProgress += Time.deltaTime / ScanTime;
            _scanInstance.Progress = _scanProgress;
            // Once progress reaches 1, the effect is destroyed and the scan outcome is applied in
            // the same frame.
            if(_scanProgress >= 1f)
            {
                _scanning = false;
                Destroy(_scanInstance.gameObject);
                _scanInstance = null;
                ScanComplete();
            }
        }

        if(HasFocus)
        {
            // Refreshed every focused frame, so combat, tech and lore changes appear without an
            // explicit call.
            UpdatePrompt();
        }
    }

    public override void SetAsFocus()
    {			
        base.SetAsFocus();
        UpdatePrompt();
    }

    public override void Interact()
    {
        if(!IsScanned)
        {
            // If the ship's surveyor cannot survey, Interact does nothing on an unscanned planet.
            if(!Player.PlayerShip.Surveyor.CanSurvey)
            {
                return;
            }

            // We're not yet scanned, do that now.
            if(_scanProgress == 0)
            {
                // Starting above zero stops the check above from matching again on later presses.
                _scanning = true;
                _scanProgress = 0.01f;
                _scanInstance = Instantiate(scanEffectPrefab);
                // The effect sits at the visual's position, is parented to this object, and is
                // scaled to 1.01 times the visual so it wraps just outside the surface.
                _scanInstance.transform.position = Planet.visual.transform.position;
                _scanInstance.transform.parent = transform;
                _scanInstance.transform.rotation = Quaternion.Inverse(Planet.visual.rotation);
                _scanInstance.transform.localScale = Planet.visual.localScale * 1.01f;
            }
        }
        else if(CanStartSurvey)
        {
            // Show a survey progress bar.
            AnomalyManager.LaunchSurvey(this);
            // Stays set until SurveyDone, which keeps CanStartSurvey false and the in-progress
            // prompt showing.
            _surveying = true;
            UpdatePrompt();
        }
    }

    private void ScanComplete()
    {
        // If no anomaly, just mark as complete
        if(anomaly != null)
        {
            // We found something, continue scanning
            if(anomaly.scanDiscovery != null)
            {
                // The scan discovery is reported whether or not the anomaly has a surface
                // encounter.
                var discovery = anomaly.scanDiscovery;
				DiscoveryManager.PlayerDiscovered(discovery);
            }

            if(anomaly.surfaceEncounter)
            {
                // The detection sound plays only when the anomaly's location is not secret or is
                // already known; the state becomes UNSURVEYED either way.
                if(anomaly.secretLocation == Lore.NONE ||
                    LoreManager.PlayerKnows(anomaly.secretLocation))
                {
                    SoundManager.PlayUI(UISound.ANOMALY_DETECTED);
                }
                State = PlanetInteractionState.UNSURVEYED;
            }
            else
            {
                // With no surface encounter there is nothing to survey, so the scan completes the
                // planet and adds one to PLANETS_SURVEYED.
                State = PlanetInteractionState.SURVEY_COMPLETE;
                LoreManager.AdjustValue("PLANETS_SURVEYED", 1);
            }
        }
        else
        {
            State = PlanetInteractionState.SURVEY_COMPLETE;
            LoreManager.AdjustValue("PLANETS_SURVEYED", 1);
        }

        UpdatePrompt();
    }

    public void SurveyDone(bool isComplete)
    {
        _surveying = false;
        if(isComplete)
        {
            // A finished survey counts in both the player's anomaliesSurveyed and the
            // PLANETS_SURVEYED value.
            State = PlanetInteractionState.SURVEY_COMPLETE;
            Player.Instance.anomaliesSurveyed++;
            LoreManager.AdjustValue("PLANETS_SURVEYED", 1);
        }
        else
        {
            // An unfinished survey leaves the planet surveyable again, since CanStartSurvey
            // refuses only the UNSCANNED and SURVEY_COMPLETE states.
            State = PlanetInteractionState.SURVEY_INCOMPLETE;
        }

        UpdatePrompt();
    }

    private void UpdatePrompt()
    {
        // Branches are checked in order: unscanned, not surveyable, scanned with a surface
        // anomaly, and scanned with nothing to survey; the first match picks the prompt.
        if(!IsScanned)
        {
            if(Player.PlayerShip != null && 
               Player.PlayerShip.Surveyor != null && 
               Player.PlayerShip.Surveyor.CanSurvey)
            {
                // State is unscanned.
                SetInteraction(
                    "PLANET_UNSURVEYED",
                    "PLANET_SCAN_HELP",
                    PlanetName,
                    string.Empty);    
            }

            else
            {
                // Shows only the name, with no action text, when the ship cannot scan.
                GameUIManager.Instance.interactionPrompt.SetText(
                    PlanetName,
                    string.Empty
                );
            }
        }

        else if(!surveyable)
        {
            SetInteraction("PLANET_SCAN_COMPLETE",
                "PLANET_UNSURVEYABLE",
                PlanetName,
                string.Empty); 
        }

        else if(anomaly != null && anomaly.surfaceEncounter)
        {
            if(_surveying)
            {
                // Survey in progress
                if(anomaly.secretLocation != Lore.NONE)
                {
                    SetInteraction(
                        "PLANET_ANOMALY_SECRET", 
                        "PLANET_SURVEY_IN_PROGRESS",
                        PlanetName,
                        string.Empty);
                    // Returns so the detected prompt below does not replace the secret one.
                    return;
                }
                SetInteraction(
                    "PLANET_ANOMALY_DETECTED",
                    "PLANET_SURVEY_IN_PROGRESS",
                    PlanetName,
                    string.Empty);
            }

            else if(state == PlanetInteractionState.UNSURVEYED ||
                state == PlanetInteractionState.SURVEY_INCOMPLETE)
            {
                // Combat is checked before tech, and in combat a secret anomaly the player does
                // not know is shown as no anomalies.
                if(Player.InCombat)
                {
                    if(AnomalyVisible)
                    {
                        SetInteraction(
                            "PLANET_ANOMALY_DETECTED",
                            "PLANET_HOSTILES_NEAR",
                            PlanetName,
                            string.Empty);
                    }
                    else
                    {
                        SetInteraction(
                            "PLANET_NO_ANOMALIES",
                            string.Empty,
                            PlanetName,
                            string.Empty);
                    }
                }

                else if(techRequired && !Player.PlayerHasTech(techRequired.name))
                {
                    // The tech's techName is passed as the last argument, where the other prompts
                    // pass an empty string.
                    SetInteraction(
                        "PLANET_ANOMALY_DETECTED",
                        "PLANET_TECH_REQUIRED",
                        PlanetName,
                        techRequired.techName);
                }

                // Potential points of interest detected but not surveyed
                else if(state == PlanetInteractionState.UNSURVEYED)
                {
                    // A secret anomaly the player does not yet know about is reported as no
                    // anomalies.
                    if(AnomalyVisible)
                    {

                        if(anomaly.secretLocation == Lore.NONE)
                        {
                            SetInteraction(
                                "PLANET_ANOMALY_DETECTED",
                                "PLANET_SURVEY_HELP",
                                PlanetName,
                                string.Empty);
                        }

                        else
                        {
                            SetInteraction(
                                "PLANET_ANOMALY_SECRET",
                                "PLANET_SURVEY_HELP",
                                PlanetName,
                                string.Empty);
                        }
                    }
                    else
                    {
                        SetInteraction(
                            "PLANET_NO_ANOMALIES",
                            string.Empty,
                            PlanetName,
                            string.Empty);
                    }
                }
                else
                {
                    // Surveyed but cancelled partway through.
                    SetInteraction(
                        "PLANET_ANOMALY_INCOMPLETE",
                        "PLANET_SURVEY_HELP",
                        PlanetName,
                        string.Empty);
                }					
            }
            else
            {
                // Reached for the SURVEY_COMPLETE state.
                SetInteraction(
                    "PLANET_SURVEY_COMPLETE",
                    string.Empty,
                    PlanetName,
                    string.Empty);
            }
        }

        else
        {
            // Scanned but nothing found
            SetInteraction(
                "PLANET_NO_ANOMALIES",
                string.Empty,
                PlanetName,
                string.Empty);
        }
    }
}
