/*
 * Records what the game asks to hear instead of playing it: the current music track and its loop
 * flag, whether ambience has started and the name of the last sound effect. Each effect method
 * maps to one fixed name through Play, so callers and any code reading these fields share the same
 * names.
 */
using System;
using UnityEngine;

// Music and sound effects. There is no sound output here: it keeps what would be playing.
public class AudioManager : MonoBehaviour
{
    [Serializable]
    public class Music
    {
        /// <summary>
        /// Track names passed to PlayMusic for the open and closed states of the shop.
        /// </summary>
        public string shopOpen = "shopOpen";
        public string shopClosed = "shopClosed";
    }

    public Music music = new Music();

    /// <summary>
    /// Set only by PlayMusic; a new track replaces the old one.
    /// </summary>
    public string currentMusic;
    public bool loopMusic;
    public bool ambience;
    public string lastSound;

    /// <summary>
    /// Only track and loop are kept.
    /// </summary>
    public void PlayMusic(string track, bool loop, float fade)
    {
        currentMusic = track;
        loopMusic = loop;
    }

    public void StartAmbience()
    {
        ambience = true;
    }

    /// <summary>
    /// Each call overwrites lastSound, so two effects in the same frame leave only the second.
    /// </summary>
    void Play(string sound)
    {
        lastSound = sound;
    }

    public void Anvil(float duration) { Play("anvil"); }
    public void Scissor(float duration) { Play("scissor"); }
    public void Coin(int amount) { Play("coin"); }
    /// <summary>
    /// The one effect whose name depends on an argument: open gives trashBinOpen, closed gives
    /// trashBinClose.
    /// </summary>
    public void TrashBin(bool open) { Play(open ? "trashBinOpen" : "trashBinClose"); }
    public void AppealLevelUp() { Play("appealLevelUp"); }
    public void CancelPlaceFurniture() { Play("cancelPlaceFurniture"); }
    public void ConfirmationWindow() { Play("confirmationWindow"); }
    public void CraftingQualityUp() { Play("craftingQualityUp"); }
    public void Discard() { Play("discard"); }
    public void Harvesting() { Play("harvesting"); }
    public void Invalid() { Play("invalid"); }
    public void InventoryClose() { Play("inventoryClose"); }
    public void InventoryOpen() { Play("inventoryOpen"); }
    public void ItemUpgraded() { Play("itemUpgraded"); }
    public void PlaceFurniture() { Play("placeFurniture"); }
    public void Planting() { Play("planting"); }
    public void Select() { Play("select"); }
    public void ShopLayoutPlace() { Play("shopLayoutPlace"); }
    public void ShopLevelUp() { Play("shopLevelUp"); }
    public void SlotAppear() { Play("slotAppear"); }
    public void SubmitDown() { Play("submitDown"); }
    public void SubmitUp() { Play("submitUp"); }
    public void UpgradeUnlocked() { Play("upgradeUnlocked"); }
    public void Watering() { Play("watering"); }
}
