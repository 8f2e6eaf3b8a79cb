/*
 * Represents one tab of a Menu and the content panels it holds. AddOptions and AddPreview
 * instantiate the menu's prefabs into menu.contentLocation, record them in contents and set
 * menu.Tab to 0. They then relink every MenuOptions to menu.info and to the first MenuPreview in
 * contents. Because of this relinking, options and preview can be added in either order.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class MenuTab : MonoBehaviour
{
    public Menu menu;
    public TMP_Text label;

    public UnityEngine.UI.Toggle toggle;

    public List<MenuContent> contents;

    public MenuOptions AddOptions(bool gridView=false)
    {
        var options = Instantiate(menu.optionsPrefab, menu.contentLocation, false);
        contents.Add(options);
        menu.Tab = 0;

        LinkInfo();
        LinkPreview();

        options.menu = menu;
        options.tab = this;
        options.gridView = gridView;
        return options;
    }

    public MenuPreview AddPreview()
    {
        var preview = Instantiate(menu.previewPrefab, menu.contentLocation, false);
        contents.Add(preview);
        menu.Tab = 0;
        LinkPreview();
        return preview;
    }

    void LinkPreview()
    {
        MenuPreview preview = null;
        for (int i = 0; i < contents.Count; ++i)
        {
            // Exact type match, so subclasses of MenuPreview are not picked up.
            if (contents[i].GetType() == typeof(MenuPreview))
            {
                preview = (MenuPreview)contents[i];
                break;
            }
        }
        // With no preview, options keep whatever previewWindow they already had.
        if (preview == null)
        {
            return;
        }

        foreach (var content in contents)
        {
            if (content.GetType() == typeof(MenuOptions))
            {
                var options = (MenuOptions)content;
                options.previewWindow = preview;
            }
        }
    }

    void LinkInfo()
    {
        foreach (var content in contents)
        {
            if (content.GetType() == typeof(MenuOptions))
            {
                var options = (MenuOptions)content;
                options.infoLabel = menu.info;
            }
        }
    }

    /// <summary>
    /// Setting this also greys the label when the tab is not usable.
    /// </summary>
    public bool ToggleUsability
    {
        get => toggle.interactable;
        set
        {
            toggle.interactable = value;
            label.color = value ? Color.white : Color.gray;
        }
    }
}
