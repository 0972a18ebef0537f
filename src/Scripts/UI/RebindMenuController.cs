/*
 * Opens and closes the controls menu, keeping its toggles and scheme dropdown in step with
 * InputManager. Opening switches input to the "Menu" action map. Closing switches back to
 * "Gameplay" and writes the scheme and toggle settings to PlayerPrefs. Changing the dropdown
 * applies that scheme and shows its rebind panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class RebindMenuController : MonoBehaviour
{
    [SerializeField] GameObject controlMenu;
    [SerializeField] Dropdown schemeDropdown;

    [SerializeField] SchemeRebindMenu[] rebindMenus;

    [Space]
    [SerializeField] Toggle invertMouseX;
    [SerializeField] Toggle invertMouseY;
    [SerializeField] Toggle toggleBoost;
    [SerializeField] Toggle toggleBrake;

    /// <summary>
    /// Returns the first menu whose schemeName matches exactly, or null.
    /// </summary>
    SchemeRebindMenu? GetMenu(string schemeName)
    {
        foreach (SchemeRebindMenu menu in rebindMenus)
        {
            if (menu.schemeName == schemeName) return menu;
        }
        return null;
    }

    void SetSchemeMenu(string schemeName)
    {
        Debug.Log("Scheme set to " + schemeName);

        // Every menu whose name matches is shown and every other menu is hidden.
        foreach (SchemeRebindMenu menu in rebindMenus)
        {
            if (menu.schemeName == schemeName)
            {
                menu.menu.SetActive(true);
            }
            else
            {
                menu.menu.SetActive(false);
            }
        }
    }

    public void OnToggle()
    {
        invertMouseX.isOn = InputManager.Instance.InvertX;
        invertMouseY.isOn = InputManager.Instance.InvertY;
        toggleBoost.isOn = InputManager.Instance.ToggleBoost;
        toggleBrake.isOn = InputManager.Instance.ToggleBrake;

        // If no option text matches the current scheme, the dropdown keeps its old value, and
        // OnSchemeChanged then applies that option.
        for (int i = 0; i < schemeDropdown.options.Count; i++)
        {
            if (schemeDropdown.options[i].text == InputManager.Instance.CurrentControlScheme)
            {
                schemeDropdown.value = i;
                break;
            }
        }
        OnSchemeChanged();

        // Flips the menu's visibility, and the branch below then acts on the new state.
        controlMenu.SetActive(!controlMenu.activeInHierarchy);

        if (controlMenu.activeInHierarchy)
        {
            SetSchemeMenu(InputManager.Instance.CurrentControlScheme);

            InputManager.Instance.SetActionMap("Menu");
        }
        else
        {
            InputManager.Instance.SetActionMap("Gameplay");

            PlayerPrefs.SetString("controlScheme", InputManager.Instance.CurrentControlScheme);
            // Booleans are stored as 1 or 0 because PlayerPrefs has no bool type.
            PlayerPrefs.SetInt("invertMouseX", invertMouseX.isOn ? 1 : 0);
            PlayerPrefs.SetInt("invertMouseY", invertMouseY.isOn ? 1 : 0);
            PlayerPrefs.SetInt("toggleBoost", toggleBoost.isOn ? 1 : 0);
            PlayerPrefs.SetInt("toggleBrake", toggleBrake.isOn ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public void OnSchemeChanged()
    {
        // The option text is used as the scheme name, so a panel is shown only when a rebindMenus
        // entry has that exact name.
        string scheme = schemeDropdown.options[schemeDropdown.value].text;
        SetScheme(scheme);
    }

    void SetScheme(string scheme)
    {
        InputManager.Instance.SetScheme(scheme);

        SetSchemeMenu(scheme);
    }

    public void OnToggleInvertMouseX()
    {
        InputManager.Instance.SetInvertMouseX(invertMouseX.isOn);
    }

    public void OnToggleInvertMouseY()
    {
        InputManager.Instance.SetInvertMouseY(invertMouseY.isOn);
    }

    public void OnToggleToggleBoost()
    {
        InputManager.Instance.SetToggleBoost(toggleBoost.isOn);
    }

    public void OnToggleToggleBrake()
    {
        InputManager.Instance.SetToggleBrake(toggleBrake.isOn);
    }
}
