using UnityEngine;

// Player settings, kept in PlayerPrefs
public class Options
{
    public string LoadString(string key)
    {
        return PlayerPrefs.GetString(key, string.Empty);
    }

    public void SaveString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    public bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    // Furniture placement snaps to the grid / to 90 degree turns without holding the snap button
    public bool snapposition
    {
        get { return LoadString("snapposition") == "1"; }
        set { SaveString("snapposition", value ? "1" : "0"); }
    }

    public bool snaprotation
    {
        get { return LoadString("snaprotation") == "1"; }
        set { SaveString("snaprotation", value ? "1" : "0"); }
    }

    // Applies the stored settings to what is running: the keyboard layout of the current input
    public void ApplySettings()
    {
        if (App.Input is PlayerInput input) input.SetKeyboardLayout(LoadString("keyboard"));
    }
}
