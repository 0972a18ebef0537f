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

    private EventSystem originalEventSystem;

    void Awake()
    {
        Singleton<InputManager>.Instance.SetActionMap("Menu");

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
        Singleton<PlayerSettings>.Instance.LoadData();

        Screen.SetResolution(Singleton<PlayerSettings>.Instance.screenWidth, Singleton<PlayerSettings>.Instance.screenHeight, Singleton<PlayerSettings>.Instance.isFullScreen);
        SetVolume(Singleton<PlayerSettings>.Instance.volume);
        SetFullScreen(Singleton<PlayerSettings>.Instance.isFullScreen);
        SetFov(Singleton<PlayerSettings>.Instance.FOV);

        if (volumeSlider)
        {
            volumeSlider.value = Singleton<PlayerSettings>.Instance.volume;
        }
        if (fullscreenToggle)
        {
            fullscreenToggle.isOn = Singleton<PlayerSettings>.Instance.isFullScreen;
        }
        resolutions = Screen.resolutions;

        List<string> options = new List<string>();

        int currentResolutionIndex = -1;
        for (int i = 0; i < resolutions.Length; i++)
        {
            options.Add(resolutions[i].width.ToString() + "x" + resolutions[i].height.ToString());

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
        Singleton<InputManager>.Instance.SetActionMap("Gameplay");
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
        Singleton<PlayerSettings>.Instance.volume = v;
        Singleton<PlayerSettings>.Instance.SaveData();
    }

    public void SetFullScreen(bool f)
    {
        Screen.fullScreen = f;
        Singleton<PlayerSettings>.Instance.isFullScreen = f;
        Singleton<PlayerSettings>.Instance.SaveData();
    }

    public void SetResolution(int resolutionIndex)
    {
        Resolution resolution = resolutions[resolutionIndex];
        Singleton<PlayerSettings>.Instance.screenHeight = resolution.height;
        Singleton<PlayerSettings>.Instance.screenWidth = resolution.width;
        Singleton<PlayerSettings>.Instance.SaveData();
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
    }

    public void SetFov(float f)
    {
        Singleton<PlayerSettings>.Instance.FOV = (int)f;
        if (fovSlider)
        {
            fovSlider.value = Singleton<PlayerSettings>.Instance.FOV;
        }
        if (fovText != null)
        {
            fovText.text = Singleton<PlayerSettings>.Instance.FOV.ToString();
        }
        Singleton<PlayerSettings>.Instance.SaveData();
    }

    public void SetFov(string f)
    {
        if (!float.TryParse(f, out float v))
        {
            v = Singleton<PlayerSettings>.Instance.FOV;
        }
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
