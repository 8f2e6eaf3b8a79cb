using System.Collections.Generic;
using UnityEngine;
using TMPro;

// The tabbed window: a row of tabs, each with its own contents (options list, preview), an info line, a summary and prompts
public class Menu : GUIBase
{
    public TMP_Text title;
    public GameObject infoGroup;
    public TMP_Text info;
    public Canvas canvas;
    public RectTransform window;
    public MenuPrompts prompts;
    public MenuSummary summary;
    public TMP_Text noTabsLabel;

    [Header("Tabs")]
    public MenuTab tabPrefab;
    public Transform tabLocation;
    public List<MenuTab> tabs = new List<MenuTab>();
    public Dictionary<MenuTab, int> selected = new Dictionary<MenuTab, int>();

    [Header("Contents")]
    public MenuOptions optionsPrefab;
    public MenuPreview previewPrefab;
    public Transform contentLocation;

    int current = -1;

    // Shows the tab with this index and only its contents, and selects the entry last selected there
    public int Tab
    {
        set
        {
            current = value;
            for (int i = 0; i < tabs.Count; i++)
            {
                tabs[i].toggle.isOn = i == value;
                foreach (MenuContent content in tabs[i].contents)
                {
                    content.gameObject.SetActive(i == value);
                }
            }
            if (value < 0 || value >= tabs.Count) return;

            foreach (MenuContent content in tabs[value].contents)
            {
                MenuOptions options = content as MenuOptions;
                if (options != null && options.entries.Count > 0)
                {
                    int index;
                    if (!selected.TryGetValue(tabs[value], out index) || index < 0 || index >= options.entries.Count) index = 0;
                    GameManager.GameUI.eventSystem.SetSelectedGameObject(options.entries[index].gameObject);
                    break;
                }
            }
        }
    }

    public MenuTab AddTab(string label)
    {
        MenuTab tab = Instantiate(tabPrefab, tabLocation, false);
        tab.menu = this;
        tab.label.text = label;
        tabs.Add(tab);
        tab.toggle.isOn = tabs.Count - 1 == current;
        tab.toggle.onValueChanged.AddListener((bool on) =>
        {
            if (on && tabs.IndexOf(tab) != current) Tab = tabs.IndexOf(tab);
        });
        return tab;
    }

    public void Width(int width)
    {
        window.sizeDelta = new Vector2(width, window.sizeDelta.y);
    }

    // the tabs' lists are filled after Tab = 0 and may select their own first entry: the shown tab takes the selection
    void Start()
    {
        Tab = current;
    }

    void Update()
    {
        if (!GameManager.GameUI.IsActiveUI(this)) return;

        // Bumpers (Q/E on the keyboard) switch tabs
        if (tabs.Count > 1)
        {
            if (App.Input.LeftBumper_Up()) Tab = (current - 1 + tabs.Count) % tabs.Count;
            else if (App.Input.RightBumper_Up()) Tab = (current + 1) % tabs.Count;
        }

        if (App.Input.Cancel_Up() && prompts.cancel.gameObject.activeSelf)
        {
            prompts.cancel.onClick.Invoke();
        }
    }
}
