using UnityEngine;

/// <summary>
/// An anomaly in space, on a persistent that is not a planet (a star, nebula, comet...). Interacting
/// starts its survey dialogue at once through AnomalyManager.StartCelestialInteraction, with no scan
/// and no lander; the survey state is saved with the persistent.
/// </summary>
public class CelestialInteractable : Interactable, IPersistentComponent
{
    /// <summary>
    /// Numbered as PlanetInteractable's states; the numbers are stored in saves.
    /// </summary>
    public enum InteractionState
    {
        UNSURVEYED = 10,
        SURVEY_INCOMPLETE = 20,
        SURVEY_COMPLETE = 30
    }

    public PlanetAnomaly anomaly;
    public string displayName;

    [System.NonSerialized]
    private InteractionState state = InteractionState.UNSURVEYED;
    [System.NonSerialized]
    private bool _surveying;
    [System.NonSerialized]
    private PersistentObject _persistent;

    public InteractionState State => state;

    public PersistentObject Persistent
    {
        get
        {
            if (_persistent == null)
            {
                _persistent = GetComponent<PersistentObject>();
            }
            return _persistent;
        }
    }

    /// <summary>
    /// No priority without an anomaly; halved once the survey is complete, as for planets.
    /// </summary>
    public override float InteractPriority
    {
        get
        {
            if (anomaly == null)
            {
                return 0f;
            }

            float priority = base.InteractPriority;
            if (state == InteractionState.SURVEY_COMPLETE)
            {
                priority /= 2f;
            }
            return priority;
        }
    }

    /// <summary>
    /// A secret anomaly can only be surveyed once the player knows the secret.
    /// </summary>
    private bool CanStartSurvey
    {
        get
        {
            if (_surveying || anomaly == null || state == InteractionState.SURVEY_COMPLETE)
            {
                return false;
            }
            if (Player.InCombat || AnomalyManager.SurveyInProgress)
            {
                return false;
            }
            if (anomaly.secretLocation != Lore.NONE && !LoreManager.PlayerKnows(anomaly.secretLocation))
            {
                return false;
            }
            return true;
        }
    }

    private string Name => string.IsNullOrEmpty(displayName) ? name : displayName;

    private void Update()
    {
        if (HasFocus)
        {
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
        if (!CanStartSurvey)
        {
            return;
        }

        _surveying = true;
        AnomalyManager.StartCelestialInteraction(this);
        UpdatePrompt();
    }

    /// <summary>
    /// Called by AnomalyManager when the survey dialogue closes; an incomplete survey can be resumed.
    /// </summary>
    public void SurveyDone(bool complete)
    {
        _surveying = false;
        state = complete ? InteractionState.SURVEY_COMPLETE : InteractionState.SURVEY_INCOMPLETE;
        UpdatePrompt();
    }

    private void UpdatePrompt()
    {
        if (anomaly == null)
        {
            return;
        }

        if (state == InteractionState.SURVEY_COMPLETE)
        {
            SetInteraction("CELESTIAL_SURVEY_COMPLETE", string.Empty, Name, string.Empty);
        }
        else if (_surveying)
        {
            SetInteraction("CELESTIAL_ANOMALY_DETECTED", "CELESTIAL_SURVEY_IN_PROGRESS", Name, string.Empty);
        }
        else if (Player.InCombat)
        {
            SetInteraction("CELESTIAL_ANOMALY_DETECTED", "CELESTIAL_HOSTILES_NEAR", Name, string.Empty);
        }
        else if (state == InteractionState.SURVEY_INCOMPLETE)
        {
            SetInteraction("CELESTIAL_ANOMALY_INCOMPLETE", "CELESTIAL_SURVEY_HELP", Name, string.Empty);
        }
        else
        {
            SetInteraction("CELESTIAL_ANOMALY_DETECTED", "CELESTIAL_SURVEY_HELP", Name, string.Empty);
        }
    }

    public object GetSaveData()
    {
        return new CelestialInteractableData { state = state };
    }

    public void LoadFromData(object data)
    {
        state = ((CelestialInteractableData)data).state;
    }
}

[System.Serializable]
public class CelestialInteractableData
{
    public CelestialInteractable.InteractionState state;
}
