// The host's part: registers the game's scenes (built in code), loads Level, runs frames on typed commands and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VFX;

public static class Program
{
    public static void Main()
    {
        // Scenes must be registered before LoadScene can build Level. The mouse is centred before
        // the load, so the Level starts with the pointer mid-screen.
        GameScenes.Register();
        Run("mouse " + Screen.width / 2 + " " + Screen.height / 2);
        Host.LoadScene("Level");
        Console.WriteLine("Commands: frames N | key NAME 0|1 | mouse X Y | button NAME 0|1 | ui NAME VALUE | click NAME");
        string line;
        // Reads commands until a quit is requested or input ends; then PlayerPrefs are saved.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
        PlayerPrefs.Save();
    }

    public static void Run(string line)
    {
        // Only the first space separates the command from the rest: "key space 1" gives "key" and
        // "space 1", with args "space" and "1". Numbers parse with the invariant culture. A
        // missing argument throws IndexOutOfRangeException, and a bad number throws
        // FormatException.
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "frames":
                // Runs N frames, then prints one screen, so output appears only after a frames
                // command.
                Host.Frames(int.Parse(rest));
                Console.Write(PrintScreen());
                break;
            case "key":
                Host.SetControl("<Keyboard>/" + args[0], float.Parse(args[1], CultureInfo.InvariantCulture));
                break;
            case "mouse":
                Host.SetControl("<Mouse>/position/x", float.Parse(args[0], CultureInfo.InvariantCulture));
                Host.SetControl("<Mouse>/position/y", float.Parse(args[1], CultureInfo.InvariantCulture));
                break;
            case "button":
                Host.SetControl("<Mouse>/" + args[0], float.Parse(args[1], CultureInfo.InvariantCulture));
                break;
            case "ui":
                // Splits at the last space so that control names may contain spaces: "FOV Slider
                // 120" gives "FOV Slider" and "120". With no space, LastIndexOf's -1 clamps to 0,
                // leaving an empty name and the whole rest as the value.
                int split = Math.Max(rest.LastIndexOf(' '), 0);
                SetControl(rest.Substring(0, split), rest.Substring(split).Trim());
                break;
            case "click":
                // GameObject.Find returns null for unknown or inactive names, so clicking a hidden
                // button does nothing.
                Button button = GameObject.Find(rest)?.GetComponent<Button>();
                if (button != null)
                {
                    Host.UserEvent(button.gameObject, button.onClick.Invoke);
                }
                break;
            // A blank line trims to a single empty word.
            case "":
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
    }

    // The user sets a UI control: what the control does when it is dragged, ticked, picked or typed in.
    public static void SetControl(string name, string value)
    {
        // Components are tried as Slider, Dropdown, Toggle, then InputField, and only the first
        // one found takes the value. Any toggle value except "0" turns the toggle on, and an
        // object with none of these components is left unchanged.
        GameObject go = GameObject.Find(name);
        if (go == null)
        {
            Console.WriteLine("No active control named " + name);
            return;
        }
        Host.UserEvent(go, () =>
        {
            if (go.GetComponent<Slider>() is Slider slider)
            {
                slider.value = float.Parse(value, CultureInfo.InvariantCulture);
            }
            else if (go.GetComponent<Dropdown>() is Dropdown dropdown)
            {
                dropdown.value = int.Parse(value);
            }
            else if (go.GetComponent<Toggle>() is Toggle toggle)
            {
                toggle.isOn = value != "0";
            }
            else if (go.GetComponent<InputField>() is InputField field)
            {
                field.SubmitEdit(value);
            }
        });
    }

    public static string PrintScreen()
    {
        StringBuilder screen = new StringBuilder();
        screen.AppendLine("== scenes: " + string.Join(", ", Host.LoadedScenes) + " | time scale " + Time.timeScale);
        // Only active-in-hierarchy objects are printed. The value chain takes the first component
        // that yields non-null, so an object with text shows its text even when that text is
        // empty.
        GameObject[] shown = Host.SceneObjects.Where(go => go.activeInHierarchy).ToArray();
        foreach (GameObject go in shown)
        {
            string value = go.GetComponent<TMP_Text>()?.text.Replace("\n", " | ")
                ?? go.GetComponent<Slider>()?.value.ToString("0.##", CultureInfo.InvariantCulture)
                ?? go.GetComponent<Toggle>()?.isOn.ToString()
                ?? Dropdown(go.GetComponent<Dropdown>())
                ?? go.GetComponent<InputField>()?.text
                ?? Picture(go.GetComponent<Image>())
                ?? Effect(go.GetComponent<VisualEffect>())
                ?? (go.GetComponent<ParticleSystem>() is ParticleSystem particles ? (particles.isPlaying ? "playing" : "stopped") : null);
            if (value != null)
            {
                screen.AppendLine("  " + go.name + ": " + value);
            }
        }
        Camera camera = Camera.main;
        if (camera != null)
        {
            screen.AppendLine("  " + camera.name + " at " + camera.transform.position.ToString() + " field of view " + camera.fieldOfView.ToString("0.#", CultureInfo.InvariantCulture));
        }
        foreach (GameObject go in shown)
        {
            // A second pass lists every shown object with a collider or renderer, adding health
            // for shootables.
            if (go.GetComponent<Collider>() != null || go.GetComponent<Renderer>() != null)
            {
                Shootable shootable = go.GetComponent<Shootable>();
                screen.AppendLine("  " + go.name + " at " + go.transform.position.ToString()
                    + (shootable != null ? " health " + shootable.Health + "/" + shootable.MaxHealth : ""));
            }
        }
        // Sounds are cleared after printing, so each list covers only what played since the last
        // screen.
        if (Host.Sounds.Count > 0)
        {
            screen.AppendLine("  sounds: " + string.Join(", ", Host.Sounds.Select(clip => clip.name)));
            Host.Sounds.Clear();
        }
        return screen.ToString();
    }

    private static string Picture(Image image)
    {
        // Null when the image is missing, disabled or has no sprite, which lets the chain fall
        // through to effects.
        return image != null && image.enabled && image.sprite != null ? image.sprite.name : null;
    }

    private static string Effect(VisualEffect effect)
    {
        // A VisualEffect prints "key value" pairs, plus "playing" while it plays. With nothing to
        // show it returns null, so the chain moves on to particles.
        if (effect == null || !effect.enabled)
        {
            return null;
        }
        string[] shown = Host.Values(effect).Select(v => v.Key + " " + v.Value.ToString("0.##", CultureInfo.InvariantCulture))
            .Concat(effect.isPlaying ? new[] { "playing" } : new string[0]).ToArray();
        return shown.Length == 0 ? null : string.Join(", ", shown);
    }

    private static string Dropdown(Dropdown dropdown)
    {
        // The selected option's text, or null when the dropdown has no options.
        return dropdown == null || dropdown.options.Count == 0 ? null : dropdown.options[dropdown.value].text;
    }
}
