/*
 * Persists display, field-of-view and volume settings in PlayerPrefs. LoadData runs once per
 * instance: it reads the saved values when the marker key exists. Otherwise it takes the current
 * screen size and writes the defaults back so the next launch finds data.
 */
using UnityEngine;

public class PlayerSettings : Singleton<PlayerSettings>
{
    const string KEY_FOV = "FOV";
    const string KEY_WIDTH = "Width";
    const string KEY_HEIGHT = "Height";
    /// <summary>
    /// Only the presence of this key matters: hasSaveData checks HasKey, so the 0 stored under it
    /// in SaveData is never read.
    /// </summary>
    const string KEY_HAS_DATA = "hasData";
    const string KEY_ISFULLSCREEN = "isFullscreen";
    const string KEY_VOLUME = "Volume";

    public int FOV = 90;

    public int screenWidth = -1;
    public int screenHeight = -1;
    public bool isFullScreen = true;

    public float volume;

    public bool hasSaveData
    {
        get
        {
            if (PlayerPrefs.HasKey(KEY_HAS_DATA))
            {
                return true;
            }

            return false;
        }
    }

    private bool hasLoaded;
    public bool HasLoaded => hasLoaded;

    public void SaveData()
    {
        PlayerPrefs.SetInt(KEY_HAS_DATA, 0);
        PlayerPrefs.SetInt(KEY_FOV, FOV);
        PlayerPrefs.SetInt(KEY_WIDTH, screenWidth);
        PlayerPrefs.SetInt(KEY_HEIGHT, screenHeight);
        // PlayerPrefs has no bool type, so fullscreen is stored as 1 or 0, and LoadData treats
        // only 1 as true.
        if (isFullScreen)
        {
            PlayerPrefs.SetInt(KEY_ISFULLSCREEN, 1);
        }
        else
        {
            PlayerPrefs.SetInt(KEY_ISFULLSCREEN, 0);
        }
        PlayerPrefs.SetFloat(KEY_VOLUME, volume);
    }

    public void LoadData()
    {
        // Later calls keep the in-memory values, even if PlayerPrefs changed since the first load.
        if (hasLoaded)
        {
            return;
        }

        if (hasSaveData)
        {
            FOV = PlayerPrefs.GetInt(KEY_FOV);
            screenWidth = PlayerPrefs.GetInt(KEY_WIDTH);
            screenHeight = PlayerPrefs.GetInt(KEY_HEIGHT);
            isFullScreen = PlayerPrefs.GetInt(KEY_ISFULLSCREEN) == 1;
            volume = PlayerPrefs.GetFloat(KEY_VOLUME);
        }
        else
        {
            // First run: FOV stays 90, isFullScreen stays true and volume keeps its field default
            // of 0, while the resolution comes from the current screen before being saved.
            screenWidth = Screen.width;
            screenHeight = Screen.height;
            SaveData();
        }

        hasLoaded = true;
    }
}
