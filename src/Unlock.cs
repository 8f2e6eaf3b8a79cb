/*
 * Records an unlock and applies it: an item is unlocked at once, while furniture only joins its
 * category's list of unlockable pieces. Either way a notification names what was unlocked.
 */
using System;

[Serializable]
public class Unlock
{
    public enum Type { Item, Furniture }

    public Type type;
    public string id;
    /// <summary>
    /// Read only for furniture, as the key into both the furniture table and the unlockable list.
    /// </summary>
    public string category;

    public Unlock(Type type, string id, string category)
    {
        this.type = type;
        this.id = id;
        this.category = category;
    }

    public void DoUnlock()
    {
        if (type == Type.Item)
        {
            GameManager.Game.UnlockItem(id);
            GameManager.GameUI.notification.Unlocked(GameManager.Game.Items[id]);
        }
        else if (!GameManager.Game.Furniture[category][id].unlocked)
        {
            // Furniture becomes unlockable: the Unlock menu sells it for its unlock price (ShowUnlockOptions)
            if (!GameManager.Game.unlockablefurniture.ContainsKey(category)) GameManager.Game.unlockablefurniture[category] = new System.Collections.Generic.List<string>();
            // A repeated unlock of the same furniture stops here, so it is not listed or announced
            // twice.
            if (GameManager.Game.unlockablefurniture[category].Contains(id)) return;
            GameManager.Game.unlockablefurniture[category].Add(id);
            GameManager.GameUI.notification.Unlocked(GameManager.Game.Furniture[category][id]);
        }
    }
}
