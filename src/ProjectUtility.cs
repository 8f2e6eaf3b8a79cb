/*
 * Static helpers for parsing comma lists from the data tables, turning ids into unlocks and
 * Resources assets, and small math and string conversions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ProjectUtility
{
    // "a, b,c" -> [a, b, c]; null or "" -> []
    public static List<string> StringToList(string s)
    {
        List<string> list = new List<string>();
        if (string.IsNullOrEmpty(s)) return list;
        foreach (string part in s.Split(','))
        {
            string t = part.Trim();
            if (t != string.Empty) list.Add(t);
        }
        return list;
    }

    public static List<int> StringToIntList(string s)
    {
        // Any entry that is not a whole number makes int.Parse throw a FormatException.
        return StringToList(s).Select(int.Parse).ToList();
    }

    public static int StringToInt(string s, int defaultvalue)
    {
        // Gives the default for null, empty or non-numeric text: ("7a", 3) returns 3.
        return int.TryParse(s, out int value) ? value : defaultvalue;
    }

    public static string StripWhitespace(string s)
    {
        if (s == null) return string.Empty;
        // Removes inner whitespace as well: "a b\tc" becomes "abc".
        return new string(s.Where(c => !char.IsWhiteSpace(c)).ToArray());
    }

    // "wood:2,iron:1" -> {wood: 2, iron: 1} (keys are item ids or tags; no amount means 1)
    public static Dictionary<string, int> StringToCraftingRequirements(string s)
    {
        Dictionary<string, int> requirements = new Dictionary<string, int>();
        foreach (string entry in StringToList(s))
        {
            string[] pair = entry.Split(':');
            string id = pair[0].Trim();
            // An amount that is not a number makes int.Parse throw.
            int amount = pair.Length > 1 ? int.Parse(pair[1].Trim()) : 1;
            // Repeated ids add up: "wood:2,wood" gives wood 3.
            requirements[id] = requirements.TryGetValue(id, out int had) ? had + amount : amount;
        }
        return requirements;
    }

    // Comma ids of items and furniture -> unlocks (items and furniture must be loaded)
    public static List<Unlock> StringToUnlocks(string s)
    {
        List<Unlock> unlocks = new List<Unlock>();
        foreach (string id in StringToList(s))
        {
            // An item id wins over furniture that has the same id.
            if (GameManager.Game.Items.ContainsKey(id))
            {
                unlocks.Add(new Unlock(Unlock.Type.Item, id, null));
                continue;
            }
            // Picks the first furniture category whose table holds the id; an id found in neither
            // is logged and skipped.
            string category = GameManager.Game.Furniture.Where(c => c.Value.ContainsKey(id)).Select(c => c.Key).FirstOrDefault();
            if (category != null) unlocks.Add(new Unlock(Unlock.Type.Furniture, id, category));
            else Debug.LogWarning("Unlock <b>" + id + "</b> is neither an item nor furniture");
        }
        return unlocks;
    }

    public static string FirstLetterToUpper(string s)
    {
        if (string.IsNullOrEmpty(s)) return s;
        // Only the first character changes: "apple" becomes "Apple".
        return char.ToUpper(s[0]) + s.Substring(1);
    }

    public static Sprite ToIcon(this string id)
    {
        // Extension method on the id; Resources.Load gives null when no sprite of that name
        // exists.
        return Resources.Load<Sprite>("Icons/icon_" + id);
    }

    public static Texture ToPreviewImage(string id)
    {
        return Resources.Load<Texture>("Previews/preview_" + id);
    }

    public static Sprite ToPreviewSprite(string id)
    {
        return Resources.Load<Sprite>("Previews/preview_" + id);
    }

    public static Color ColorAlpha(this Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

    // Only the categories that hold items
    public static Dictionary<string, List<Item>> NonZeroDict(Dictionary<string, List<Item>> dict)
    {
        if (dict == null) return new Dictionary<string, List<Item>>();
        return dict.Where(kv => kv.Value != null && kv.Value.Count > 0).ToDictionary(kv => kv.Key, kv => kv.Value);
    }

    public static float Remap(float value, float inMin, float inMax, float outMin, float outMax)
    {
        // Linear map that also extrapolates outside the input range: 5 in 0..10 mapped to 0..1
        // gives 0.5, and 15 gives 1.5.
        return outMin + (value - inMin) * (outMax - outMin) / (inMax - inMin);
    }

    // Keeps pos within radius of center on the ground plane (height unchanged)
    public static Vector3 ClampToRadius(Vector3 pos, Vector3 center, float radius)
    {
        float dx = pos.x - center.x, dz = pos.z - center.z;
        float distance = Mathf.Sqrt(dx * dx + dz * dz);
        if (distance <= radius) return pos;
        // Pulls the point back along the same direction: a point 6 units out with a radius of 3
        // gives f = 0.5.
        float f = radius / distance;
        return new Vector3(center.x + dx * f, pos.y, center.z + dz * f);
    }

    public static float ModuloWrap(float value, int mod)
    {
        // C# % keeps the sign, so the extra + mod wraps negative values: -1 with mod 4 gives ((-1)
        // + 4) % 4 = 3.
        return ((value % mod) + mod) % mod;
    }

    // 0..1 -> -1..1
    public static float MinusToOne(float value)
    {
        // Example: 0.25 gives -0.5.
        return value * 2f - 1f;
    }

    public static string Bold(string s)
    {
        return "<b>" + s + "</b>";
    }
}
