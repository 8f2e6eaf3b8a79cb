/*
 * Common data holder for catalogue entries: an id plus an icon, a prefab and buy, sell and unlock
 * prices, each behind a virtual property that subclasses can override. Prefabs are loaded from
 * Resources under Prefabs/SpreadsheetObjects, and placeholder names map to shared placeholder
 * assets in that folder.
 */
using UnityEngine;

public class Base
{
    public string id;
    protected string _name;
    protected Sprite _icon;
    protected GameObject _prefab;
    protected int _buyprice;
    protected int _sellprice;
    protected int _unlockprice;

    #region Getters/Setters
    /// <summary>
    /// The display name is not cached; it is translated from id on every read.
    /// </summary>
    public virtual string name => Translator.Translate(id);

    public virtual Sprite icon { get => _icon; set { _icon = value; } }

    public virtual GameObject prefab { get => _prefab; set { _prefab = value; } }

    public virtual int buyprice { get => _buyprice; set { _buyprice = value; } }

    public virtual int sellprice { get => _sellprice; set { _sellprice = value; } }

    public virtual int unlockprice { get => _unlockprice; set { _unlockprice = value; } }
    #endregion

    /// <summary>
    /// Returns the prefab without storing it, and has no fallback, so a missing asset yields null.
    /// For example, dir "Tools" and name "Hammer" load "Prefabs/SpreadsheetObjects/Tools/Hammer".
    /// </summary>
    protected GameObject LoadPrefabFromString(string dir, string name)
    {

        if (name == "Placeholder")
        {
            return Resources.Load("Prefabs/SpreadsheetObjects/Placeholder") as GameObject;
        }
        else
        {
            return Resources.Load("Prefabs/SpreadsheetObjects/" + dir + "/" + name) as GameObject;
        }
    }

    protected void StorePrefabFromString(string dir, string name, string id)
    {
        if (name == "PlaceholderItem")
        {
            _prefab = Resources.Load("Prefabs/SpreadsheetObjects/PlaceholderItem") as GameObject;
        }
        else if (name == "Placeholder")
        {
            _prefab = Resources.Load("Prefabs/SpreadsheetObjects/Placeholder") as GameObject;
        }
        else
        {
            _prefab = Resources.Load("Prefabs/SpreadsheetObjects/" + dir + "/" + name) as GameObject;
        }

        // Any failed load, including a missing PlaceholderItem asset, falls back to the generic
        // Placeholder, so _prefab stays null only if that asset is missing too.
        if (_prefab == null)
        {
            Debug.LogError("Could not load prefab from " + dir + " <b>" + id + "</b>, defaulting to Placeholder");
            _prefab = Resources.Load("Prefabs/SpreadsheetObjects/Placeholder") as GameObject;
        }
    }

    protected void StoreIconFromString(string dir, string name, string id)
    {
        // The icon is resolved from id alone; the dir and name arguments do not affect the result.
        _icon = ProjectUtility.ToIcon(id);
    }

    public Sprite GetIconDirect()
    {
        return _icon;
    }
}
