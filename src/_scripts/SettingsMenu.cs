/*
 * Drives an options screen. On wake it switches input to the "Menu" action map and disables
 * whichever EventSystem was current in favour of its own. On start it loads saved player settings,
 * applies them to the screen, audio mixer and field of view, and fills the resolution dropdown.
 * Each setter applies its value and then writes it back through PlayerSettings.SaveData. ExitMenu
 * reverses the wake-time swap, resets time scale to 1 and unloads the "Options Scene".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{

    [SerializeField] private GameObject settingsMenu;
    [SerializeField] private EventSystem eventSystem;

    public AudioMixer audioMixer;
    public Dropdown resolutionDropdown;

    public Slider volumeSlider;

    public Slider fovSlider;
    public InputField fovText;

    public Toggle fullscreenToggle;

    Resolution[] resolutions;

    /// <summary>
    /// Remembered so ExitMenu can turn the previous EventSystem back on after disabling this menu's
    /// own one.
    /// </summary>
    private EventSystem originalEventSystem;

    void Awake()
    {
        InputManager.Instance.SetActionMap("Menu");

        originalEventSystem = EventSystem.current;
        if (originalEventSystem != null)
        {
            originalEventSystem.enabled = false;
        }
        eventSystem.enabled = true;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Loading must come first; each Set call below also saves, so the loaded values are
        // written straight back.
        PlayerSettings.Instance.LoadData();

        Screen.SetResolution(PlayerSettings.Instance.screenWidth, PlayerSettings.Instance.screenHeight, PlayerSettings.Instance.isFullScreen);
        SetVolume(PlayerSettings.Instance.volume);
        SetFullScreen(PlayerSettings.Instance.isFullScreen);
        SetFov(PlayerSettings.Instance.FOV);

        if (volumeSlider)
        {
            volumeSlider.value = PlayerSettings.Instance.volume;
        }
        if (fullscreenToggle)
        {
            fullscreenToggle.isOn = PlayerSettings.Instance.isFullScreen;
        }
        resolutions = Screen.resolutions;

        List<string> options = new List<string>();

        // Stays -1 when no listed resolution has the current screen size.
        int currentResolutionIndex = -1;
        for (int i = 0; i < resolutions.Length; i++)
        {
            options.Add(resolutions[i].width.ToString() + "x" + resolutions[i].height.ToString());

            // Only width and height are compared, so if several entries share a size (for example
            // at different refresh rates), the last one in the array wins.
            if(resolutions[i].width == Screen.currentResolution.width && resolutions[i].height == Screen.currentResolution.height)
            {
                currentResolutionIndex = i;
            }

        }
        resolutionDropdown.ClearOptions();
        resolutionDropdown.AddOptions(options);

        resolutionDropdown.value = currentResolutionIndex;
    }
    public void ExitMenu()
    {
        InputManager.Instance.SetActionMap("Gameplay");
        eventSystem.enabled = false;

        if (originalEventSystem != null)
        {
            originalEventSystem.enabled = true;
        }

        Time.timeScale = 1.0f;
        SceneManager.UnloadSceneAsync("Options Scene");
    }

    public void OnToggle()
    {
        settingsMenu.SetActive(!settingsMenu.activeInHierarchy);
    }

    public void SetVolume(float v)
    {
        audioMixer.SetFloat("mainVolume", v);
        PlayerSettings.Instance.volume = v;
        PlayerSettings.Instance.SaveData();
    }

    public void SetFullScreen(bool f)
    {
        Screen.fullScreen = f;
        PlayerSettings.Instance.isFullScreen = f;
        PlayerSettings.Instance.SaveData();
    }

    public void SetResolution(int resolutionIndex)
    {
        // The index is taken to match the dropdown option order, because Start built both lists
        // from the same array in the same order.
        Resolution resolution = resolutions[resolutionIndex];
        PlayerSettings.Instance.screenHeight = resolution.height;
        PlayerSettings.Instance.screenWidth = resolution.width;
        PlayerSettings.Instance.SaveData();
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
    }

    public void SetFov(float f)
    {
        // The cast truncates, so 95.7 is stored as 95, and the slider and text are then set to
        // that stored value.
        PlayerSettings.Instance.FOV = (int)f;
        if (fovSlider)
        {
            fovSlider.value = PlayerSettings.Instance.FOV;
        }
        if (fovText != null)
        {
            fovText.text = PlayerSettings.Instance.FOV.ToString();
        }
        PlayerSettings.Instance.SaveData();
    }

    public void SetFov(string f)
    {
        // Unparseable text falls back to the current FOV; for example, "abc" with FOV 100 stays
        // 100.
        if (!float.TryParse(f, out float v))
        {
            v = PlayerSettings.Instance.FOV;
        }
        // Clamps typed values to 90–140, so "200" becomes 140 and "60" becomes 90.
        if (v < 90f)
        {
            v = 90f;
        }
        else if (v > 140f)
        {
            v = 140f;
        }
        SetFov(v);
    }
}
