/*
 * Describes a radial menu button before it is built. It is either an action button with sprite,
 * count, quality and close/outline flags, or an entry whose `guibuttons` list holds the buttons of
 * a nested radial. The shorter action constructors all chain into the seven-argument one and fill
 * unspecified values with count 0, quality Normal, `closeOnClick` true and `qualityOutline` true.
 * No constructor sets `furniture` or `mode`, so callers assign those fields directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GUIButtonConstructor
{
    public string buttonName;
    public UnityAction action;
    public Sprite sprite;
    public int number;
    public Shopkeeper.Quality quality;
    public bool closeOnClick;
    public bool qualityOutline;

    public Furniture furniture;
    public RadialPreview.Mode mode;

    public bool opensRadial;
    public List<GUIButtonConstructor> guibuttons;
    
    /// <summary>
    /// Shortest form: no sprite, and every other value takes the defaults of the full constructor.
    /// </summary>
    public GUIButtonConstructor(string buttonName, UnityAction action)
        : this(buttonName, action, null) { }

    public GUIButtonConstructor(string buttonName, UnityAction action, Sprite sprite)
        : this(buttonName, action, sprite, 0, Shopkeeper.Quality.Normal, true, true) { }

    public GUIButtonConstructor(string buttonName, UnityAction action, Sprite sprite, bool qualityOutline)
        : this(buttonName, action, sprite, 0, Shopkeeper.Quality.Normal, true, qualityOutline) { }
    
    public GUIButtonConstructor(string buttonName, UnityAction action, Sprite sprite, int number)
        : this(buttonName, action, sprite, number, Shopkeeper.Quality.Normal, true, true) { }

    public GUIButtonConstructor(string buttonName, UnityAction action, Sprite sprite, int number, bool qualityOutline)
        : this(buttonName, action, sprite, number, Shopkeeper.Quality.Normal, true, qualityOutline) { }

    public GUIButtonConstructor(string buttonName, UnityAction action, Sprite sprite, int number, Shopkeeper.Quality quality)
        : this(buttonName, action, sprite, number, quality, true, true) { }

    public GUIButtonConstructor(string buttonName, UnityAction action, Sprite sprite, int number, Shopkeeper.Quality quality, bool closeOnClick)
        : this(buttonName, action, sprite, number, quality, closeOnClick, true) { }

    /// <summary>
    /// Every action constructor ends here. This one leaves `opensRadial` false and `guibuttons`
    /// null.
    /// </summary>
    public GUIButtonConstructor(string buttonName, UnityAction action, Sprite sprite, int number, Shopkeeper.Quality quality, bool closeOnClick, bool qualityOutline)
    {
        this.buttonName = buttonName;
        this.action = action;
        this.sprite = sprite;
        this.number = number;
        this.quality = quality;
        this.closeOnClick = closeOnClick;
        this.qualityOutline = qualityOutline;
    }
    
    /// <summary>
    /// Nested-radial form. `action` stays null, and `closeOnClick` and `qualityOutline` keep the
    /// bool default of false rather than the true used by the action constructors.
    /// </summary>
    public GUIButtonConstructor(bool opensRadial, string buttonName, List<GUIButtonConstructor> guibuttons, Sprite sprite = null)
    {
        this.opensRadial = opensRadial;
        this.buttonName = buttonName;
        this.sprite = sprite;
        this.number = 0;
        this.quality = Shopkeeper.Quality.Normal;
        this.guibuttons = guibuttons;
    }
}
