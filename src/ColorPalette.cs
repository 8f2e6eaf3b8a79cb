/*
 * Maps item quality levels to display colors and wraps strings and integers in Unity rich-text
 * color tags for UI text. The Quality dictionary is the one source of quality colors, read by
 * index through ClampedQuality and by enum through RichText. The string and integer extensions use
 * fixed hex colors instead.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ColorPalette {
    public static Dictionary<Shopkeeper.Quality, Color> Quality = new Dictionary<Shopkeeper.Quality, Color>() {
        { Shopkeeper.Quality.Terrible, new Color(90/255f, 60/255f, 40/255f) },
        { Shopkeeper.Quality.Poor, new Color(140/255f, 140/255f, 140/255f) },
        { Shopkeeper.Quality.Normal, new Color(0.98f, 0.98f, 0.98f) },
        { Shopkeeper.Quality.Decent, new Color(70/255f, 201/255f, 37/255f) },
        { Shopkeeper.Quality.Superior, new Color(50/255f, 90/255f, 255/255f) },
        { Shopkeeper.Quality.Excellent, new Color(180/255f, 22/255f, 225/255f) },
        { Shopkeeper.Quality.Magnificent, new Color(255/255f, 113/255f, 4/255f) },
        { Shopkeeper.Quality.Perfect, new Color(241/255f, 255/255f, 0/255f) }
    };

    public static Color interact = new Color(0, 208/255f, 1f, 1f);
    public static Color inRange = new Color(0.7f, 0.7f, 0.7f);
    public static Color invalid = new Color(1f, 0/255f, 0.2796406f, 1f);

    /// <summary>
    /// Clamps the index to the range 0 through Count minus 1 before casting, so with the eight
    /// entries here 10 becomes 7 and -3 becomes 0. The lookup relies on the enum values 0 to 7
    /// being the dictionary's keys.
    /// </summary>
    public static Color ClampedQuality(int i) {
        return Quality[(Shopkeeper.Quality) Mathf.Clamp(i, 0, Quality.Keys.Count - 1)];
    }

    /// <summary>
    /// ToHtmlStringRGB returns hex digits without a leading hash or alpha, so the hash is prepended
    /// here and the tag carries only RGB.
    /// </summary>
    public static string RichText(string str, Shopkeeper.Quality quality) {
        return "<color=#" + ColorUtility.ToHtmlStringRGB(Quality[quality]) + ">" + str + "</color>";
    }

    public static string ToRed(this string str) {
        return "<color=#ff0000>" + str + "</color>";
    }

    public static string ToGreen(this string str) {
        return "<color=#00cc00>" + str + "</color>";
    }

    public static string ToYellow(this string str) {
        return "<color=#ffa500>" + str + "</color>";
    }

    public static string ToWhite(this string str) {
        return "<color=#ffffff>" + str + "</color>";
    }

    public static string ToRed(this int number) {
        return "<color=#ff0000>" + number.ToString() + "</color>";
    }

    public static string ToGreen(this int number) {
        return "<color=#00cc00>" + number.ToString() + "</color>";
    }

    public static string ToYellow(this int number) {
        return "<color=#ffa500>" + number.ToString() + "</color>";
    }

    public static string ToWhite(this int number) {
        return "<color=#ffffff>" + number.ToString() + "</color>";
    }
}
