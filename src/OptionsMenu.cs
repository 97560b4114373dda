/*
 * Runs the options dialog. Show opens it as a modal through MetaUIManager, switches the game
 * context to MODAL_DIALOG when a GameManager exists, and loads every control from SoundManager,
 * Screen, QualitySettings and OptionsManager. Each change handler writes its control straight back
 * to the matching setting and updates its label where one is shown. The options and controls
 * panels swap through CurrentArea, which remembers the last panel for the next Show. Close closes
 * the modal and restores the context saved by Show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OptionsMenu : MonoBehaviour
{
    public PanelArea optionsPanel;
    public PanelArea keyboardPanel;

    public TextMeshProUGUI title;
    public Slider masterVolumeSlider;
    public Slider musicVolumeSlider;
    public Slider gameVolumeSlider;
    public Slider uiVolumeSlider;
    public Toggle windowed;
    public TMP_Dropdown resolutionDropdown;
    public TMP_Dropdown qualityDropdown;
    public Slider maxAudioSlider;
    public TextMeshProUGUI maxAudioLabel;
    public Slider mapTransSlider;
    public Slider parallaxSlider;
    public TextMeshProUGUI parallaxLabel;
    public Toggle controllerDetect;
    public Slider cruiseDelaySlider;
    public TextMeshProUGUI cruiseLabel;
    public Slider gameZoomSlider;
    public Slider mapZoomSlider;
    public Slider zoomScaleSlider;
    public Toggle warpAutoSave;

    [NonSerialized] PanelArea _currentArea;
    private ModalDialogue _modal;
    /// <summary>
    /// The context that was active before Show; Close restores it.
    /// </summary>
    private GameManager.GameContext previousContext;

    public ModalDialogue ModalDialogue
    {
        get {
            if (_modal == null) _modal = GetComponent<ModalDialogue>();
            return _modal;
        }
    }

    PanelArea CurrentArea
    {
        get { return _currentArea; }
        set
        {
            // Assigning the current area again does nothing, so an open panel is not reopened and
            // its animation is not retriggered.
            if (_currentArea == value) return;

            // The old area is closed before the new one opens.
            if(_currentArea != null)
            {
                _currentArea.Close();
            }

            _currentArea = value;
            if(_currentArea != null)
            {
                _currentArea.gameObject.SetActive(true);
                _currentArea.Open();
                title.text = _currentArea.Title;
            }
        }
    }

    private void Awake()
    {
        // The volume sliders call OptionsManager directly, so this class has no handlers for them.
        masterVolumeSlider.onValueChanged.AddListener(Manager<OptionsManager>.Instance.OnMasterChange);
        musicVolumeSlider.onValueChanged.AddListener(Manager<OptionsManager>.Instance.OnMusicChange);
        gameVolumeSlider.onValueChanged.AddListener(Manager<OptionsManager>.Instance.OnGameChange);
        uiVolumeSlider.onValueChanged.AddListener(Manager<OptionsManager>.Instance.OnUIChange);

        // The controls panel starts hidden; Show brings up the options panel first.
        keyboardPanel.gameObject.SetActive(false);
    }

    public void Show()
    {
        // Does nothing if the dialog is already open, so a second call cannot overwrite the saved
        // context.
        if(MetaUIManager.IsOpen(ModalDialogue) || ModalDialogue.IsOpen)
        {
            return;
        }

        // Saved before the context switch below, because otherwise Close would restore
        // MODAL_DIALOG. This only runs when a GameManager exists, so the menu also works without
        // one.
        if (Manager<GameManager>.Exists) previousContext = GameManager.Context;

        MetaUIManager.OpenModal(ModalDialogue);

        if (Manager<GameManager>.Exists) GameManager.Context = GameManager.GameContext.MODAL_DIALOG;

        SoundManager.PlayUI(UISound.OPEN_SURVEY, 1f);

        masterVolumeSlider.value = SoundManager.MasterVolume;
        musicVolumeSlider.value = SoundManager.MusicVolume;
        gameVolumeSlider.value = SoundManager.GameVolume;
        uiVolumeSlider.value = SoundManager.UIVolume;

        // The windowed toggle is the inverse of fullscreen.
        windowed.isOn = !Screen.fullScreen;
        resolutionDropdown.ClearOptions();
        List<TMP_Dropdown.OptionData> optionList = new List<TMP_Dropdown.OptionData>();
        int i = 0;
        int currentIndex = 0;
        // Options are built in the same order as Screen.resolutions, so ResolutionChanged can
        // index that array with the dropdown value.
        foreach (Resolution item in Screen.resolutions)
        {
            TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData();
            option.text = string.Format("{0} x {1} ({2}hz)", item.width, item.height, item.refreshRate);
            optionList.Add(option);
            // Only width and height are compared, so a later entry with the same size but a
            // different refresh rate replaces the earlier index.
            if(item.width == Screen.currentResolution.width)
            {
                if (item.height == Screen.currentResolution.height)
                {
                    currentIndex = i;
                }
            }
            ++i;
        }
        resolutionDropdown.AddOptions(optionList);

        // The dropdown is moved to the current resolution only in fullscreen.
        if (Screen.fullScreen) resolutionDropdown.value = currentIndex;

        RefreshQuality();


        maxAudioLabel.text = OptionsManager.MaxAudioSources.ToString();
        maxAudioSlider.value = OptionsManager.MaxAudioSources;
        parallaxLabel.text = string.Format("{0:#.#}", OptionsManager.ParallaxDensity);
        parallaxSlider.value = OptionsManager.ParallaxDensity;
        controllerDetect.isOn = !OptionsManager.ControllerDisable;
        cruiseDelaySlider.value = OptionsManager.CruiseDelay;
        gameZoomSlider.value = OptionsManager.GameZoomSpeed;
        mapZoomSlider.value = OptionsManager.MapZoomSpeed;
        // The slider holds the reciprocal of the zoom scale time, so a time of 0.5 shows as 2.
        zoomScaleSlider.value = 1f / OptionsManager.ZoomScaleTime;
        warpAutoSave.isOn = !OptionsManager.WarpAutoSaveDisable;

        // The first Show opens the options panel; later calls reopen whichever area was current.
        if (CurrentArea == null) CurrentArea = optionsPanel;
        else
        {
            CurrentArea.gameObject.SetActive(true);
            CurrentArea.Open();
        }
    }

    private void RefreshQuality()
    {
        List<TMP_Dropdown.OptionData> optionList = new List<TMP_Dropdown.OptionData>();
        // Names are listed in index order, so a dropdown value equals a quality level.
        for (int i = 0; i < QualitySettings.names.Length; i++){
            TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData();
            option.text = QualitySettings.names[i];
            optionList.Add(option);
        }
        qualityDropdown.options = optionList;
        Debug.Log("Current quality setting: " + QualitySettings.GetQualityLevel());
        // Selects the active level after the option list has been replaced.
        qualityDropdown.value = QualitySettings.GetQualityLevel();
    }

    public void Close()
    {
        MetaUIManager.CloseModal(ModalDialogue);
        if (Manager<GameManager>.Exists)
        {
            GameManager.Context = previousContext;
            Debug.Log("Returning game to " + previousContext);
        }
    }

    public void ShowOptions()
    {
        CurrentArea = optionsPanel;
    }
    public void ShowControls()
    {
        CurrentArea = keyboardPanel;
    }

    public void WindowedChanged(Toggle toggle)
    {
        Screen.fullScreen = !toggle.isOn;
    }

    public void ResolutionChanged(TMP_Dropdown dropdown)
    {
        Resolution newRes = Screen.resolutions[dropdown.value];
        Screen.SetResolution(newRes.width, newRes.height, Screen.fullScreen, newRes.refreshRate);
    }

    public void QualityChanged(TMP_Dropdown dropdown)
    {
        Debug.Log("Changing quality to " + dropdown.value);
        // Passing false skips expensive changes while switching; the dropdown is then rebuilt to
        // show the new level.
        QualitySettings.SetQualityLevel(dropdown.value, false);
        RefreshQuality();
    }

    public void MaxAudioChanged(Slider slider)
    {
        // The slider value is truncated to an int for both the setting and the label, so 12.7
        // becomes 12.
        OptionsManager.MaxAudioSources = (int)slider.value;
        maxAudioLabel.text = ((int)slider.value).ToString();
    }
    public void ParallaxChanged(Slider slider)
    {
        OptionsManager.ParallaxDensity = slider.value;
        // Formatted to one decimal place, so 1.46 shows as 1.5.
        parallaxLabel.text = string.Format("{0:#.#}", slider.value);
    }

    public void ControllerChange(Toggle toggle)
    {
        OptionsManager.ControllerDisable = !toggle.isOn;
    }

    public void CruiseDelayChange(Slider slider)
    {
        OptionsManager.CruiseDelay = slider.value;
        // A delay of zero is shown as "Disabled" instead of "0 sec".
        if(OptionsManager.CruiseDelay == 0f)
        {
            cruiseLabel.text = "Disabled";
        } else
        {
            cruiseLabel.text = string.Format("{0} sec", slider.value);
        }
    }

    public void GameZoomChange(Slider slider)
    {
        OptionsManager.GameZoomSpeed = slider.value;
    }

    public void MapZoomChange(Slider slider)
    {
        OptionsManager.MapZoomSpeed = slider.value;
    }

    public void ZoomScaleChange(Slider slider)
    {
        // This is the inverse of the mapping in Show: a slider value of 4 stores 0.25.
        OptionsManager.ZoomScaleTime = 1f / slider.value;
    }

    public void WarpAutoSaveChange(Toggle toggle)
    {
        OptionsManager.WarpAutoSaveDisable = !toggle.isOn;
    }

    void OpenComplete()
    {
    }

    void CloseComplete()
    {
        gameObject.SetActive(false);
    }
}
