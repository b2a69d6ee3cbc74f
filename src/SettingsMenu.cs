/*
 * Fills and wires the settings controls on start. The resolution dropdown lists every resolution
 * the screen reports and preselects the current one. The quality dropdown gets three fixed labels
 * and preselects the current quality level. The fullscreen toggle is hooked up only if assigned.
 * Each listener applies its change straight to Screen or QualitySettings.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{
    private Resolution[] resolutions;
    [SerializeField] private TMP_Dropdown resolutionDropDown;
    [SerializeField] private TMP_Dropdown qualityDropDown;
    [SerializeField] private Toggle fullscreenToggle;
    
    // Start is called before the first frame update
    void Start()
    {
        resolutions = Screen.resolutions;
        
        resolutionDropDown.ClearOptions();

        var options = new List<string>();
        // Stays 0 if no entry matches, so the first resolution is shown. If several entries match,
        // for example the same size at different refresh rates, the last one wins.
        var currentResolutionIndex = 0;
        
        for (int i = 0; i < resolutions.Length; i++)
        {
            string option = resolutions[i].width + " x " + resolutions[i].height;
            options.Add(option);

            if (resolutions[i].height == Screen.currentResolution.height)
            {
                if (resolutions[i].width == Screen.currentResolution.width)
                {
                    currentResolutionIndex = i;
                }
            }
        }
        
        resolutionDropDown.AddOptions(options);
        resolutionDropDown.value = currentResolutionIndex;
        resolutionDropDown.RefreshShownValue();
        
        prepareQualitySettings();
        
        // The listeners are added after the initial values are set, so setting those values does
        // not call SetResolution or SetQuality on start.
        resolutionDropDown.onValueChanged.AddListener(SetResolution);
        qualityDropDown.onValueChanged.AddListener(SetQuality);

        if (fullscreenToggle)
        {
            fullscreenToggle.onValueChanged.AddListener(SetFullscreen);
        }
    }

    private void prepareQualitySettings()
    {
        var qualityOptions = new List<TMP_Dropdown.OptionData>();
        
        // Labels map by position: dropdown index i selects quality level i. These three names
        // therefore describe the project's first three quality levels.
        addQualityOption("Low", qualityOptions);
        addQualityOption("Medium", qualityOptions);
        addQualityOption("High", qualityOptions);

        qualityDropDown.options = qualityOptions;
        qualityDropDown.value = QualitySettings.GetQualityLevel();
        qualityDropDown.RefreshShownValue();
    }

    private void addQualityOption(string name, List<TMP_Dropdown.OptionData> qualityOptions)
    {
        var qualityOption = new TMP_Dropdown.OptionData();
        qualityOption.text = name;
        qualityOptions.Add(qualityOption);
    }

    public void SetQuality(int qualityIndex)
    {
        QualitySettings.SetQualityLevel(qualityIndex);
    }

    public void SetFullscreen(bool isFullscreen)
    {
        Screen.fullScreen = isFullscreen;
    }

    public void SetResolution(int resolutionIndex)
    {
        // The dropdown index matches this array because the options were built from it in the same
        // order.
        Resolution resolution = resolutions[resolutionIndex];
        // Keeps the current fullscreen mode when changing size.
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
    }
}
