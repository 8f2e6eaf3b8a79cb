using UnityEngine.Events;

// A progress ring with a label over an object (harvesting, watering, planting): runs the radial menu's crafting timer, then calls back and closes
public class CraftingProgress : RadialMenu
{
    public void Begin(float duration, string label, UnityAction onDone)
    {
        this.label.text = label;
        ShowCraftingExperience(true);
        Craft(duration, label, () =>
        {
            if (onDone != null) onDone();
            Close();
        });
    }
}
