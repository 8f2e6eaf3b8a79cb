/*
 * Settings panel that cycles the language and keyboard values through fixed lists, stored as
 * strings in App.Options, and binds two toggles straight to the snap properties. Awake wires the
 * listeners once. OnEnable loads the toggles from the stored options and then refreshes every
 * label. Back applies the stored settings before it calls the caller's callback.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

// Settings panel of the title and pause menus: language, keyboard layout and the snapping of placed furniture, kept in the Options
public class GUISettings : MonoBehaviour
{
    public MenuOptionEntry language;
    public MenuOptionEntry keyboard;
    public MenuToggle snapPosition;
    public MenuToggle snapRotation;

    public string[] languages = { "english" };
    string[] layouts = { "qwerty", "azerty" };

    void Awake()
    {
        language.onClick.AddListener(() => Next("language", languages));
        keyboard.onClick.AddListener(() =>
        {
            Next("keyboard", layouts);
            // A keyboard change is applied at once, because ApplySettings reads the layout string
            // that Next has just stored.
            App.Options.ApplySettings();
        });
        snapPosition.onValueChanged.AddListener((bool on) => App.Options.snapposition = on);
        snapRotation.onValueChanged.AddListener((bool on) => App.Options.snaprotation = on);
    }

    void OnEnable()
    {
        snapPosition.isOn = App.Options.snapposition;
        snapRotation.isOn = App.Options.snaprotation;
        Refresh();
    }

    // Stores the value after the current one
    void Next(string key, string[] values)
    {
        // Current only returns a listed value, so index is never -1 here.
        int index = Array.IndexOf(values, Current(key, values));
        // Wraps past the last entry: with two layouts, index 1 gives (1 + 1) % 2 = 0, so "azerty"
        // goes back to "qwerty".
        App.Options.SaveString(key, values[(index + 1) % values.Length]);
        Refresh();
    }

    string Current(string key, string[] values)
    {
        string value = App.Options.LoadString(key);
        // An empty or unknown stored value reads as the first entry; with nothing stored for
        // "keyboard", the panel shows "qwerty".
        return Array.IndexOf(values, value) < 0 ? values[0] : value;
    }

    void Refresh()
    {
        language.label.text = Translator.Translate("language");
        language.quantityLabel.text = Translator.Translate(Current("language", languages));
        keyboard.label.text = Translator.Translate("keyboardLayout");
        // Layout names are shown in upper case and are not translated.
        keyboard.quantityLabel.text = Current("keyboard", layouts).ToUpper();
        snapPosition.label.text = Translator.Translate("snapPosition");
        snapRotation.label.text = Translator.Translate("snapRotation");
    }

    // Leaving the panel: apply what is stored, then go back
    public void Back(UnityAction onBack)
    {
        App.Options.ApplySettings();
        onBack();
    }
}
