using System.Linq;
using UnityEngine;

public class TrashBin : ShopObject
{
    #region Checkers
    public Animator animator;
    private int slideID = Animator.StringToHash("Slide Off");
    #endregion

    #region Radial
    /// <summary>
    /// Opens the radial and the bin animation together; closing the radial closes the bin again.
    /// </summary>
    public void StartItemDeleteOptions()
    {
        OpenDeleteItemRadial();
        TrashCanOpen(true);
    }

    /// <summary>
    /// Rebuilt from scratch after each removal so buttons and counts match the current inventory.
    /// With nothing left, a confirmation is shown and the bin closes once it is accepted.
    /// </summary>
    public void OpenDeleteItemRadial()
    {
        var inventory = ProjectUtility.NonZeroDict(GameManager.Shop.inventory);

        if (inventory.Keys.Count == 0)
        {
            GameManager.GameUI.
                Confirmation(Translator.Translate("nothingInInventory"), false).
                Accept(Translator.Translate("okay"), () => TrashCanOpen(false));
            return;
        }

        var radial = GameManager.GameUI.CreateRadial(transform);
        var desctitle = "<b>" + Translator.Translate("trash") + "</b>";
        var description = Translator.Translate("trashBin");

        foreach (var id in inventory.Keys)
        {
            // creates a simple and complex button where the id is a normal item
            if (GameManager.Game.Items[id].craftingstation == string.Empty)
            {
                // Items without a crafting station get one button per id, and removal goes by id.
                var btndescription = desctitle + "\n\n" + Translator.Translate(id);
                radial.CreateSimpleButton(btndescription,
                () =>
                {
                    GameManager.Shop.RemoveItem(id);
                    OpenDeleteItemRadial();
                    // Clearing onClose also drops the TrashCanOpen(false) handler, so the bin
                    // stays open for the new radial.
                    radial.onClose = null; // prevents closing sound from the newly generated radial
                    App.Audio.Discard();
                    ObjectiveManager.HandleTrigger("itemdestroyed");
                }).
                    AddSprite(ProjectUtility.ToIcon(id)).
                    AddNumber(inventory[id].Count).
                    onDeselect += () => radial.label.text = description; // when this button gets deselected, reset description label
            }
            // creates a simple and complex button where the qualities of the items with the same id are used to generate them
            else
            {
                // Crafted items get one button per quality present, and each button removes the
                // first item of that quality.
                foreach (Shopkeeper.Quality quality in System.Enum.GetValues(typeof(Shopkeeper.Quality)))
                {
                    if (inventory[id].Any(item => item.quality == quality))
                    {
                        var qualtitle = ColorPalette.RichText(quality.ToString(), quality);
                        var btndescription = desctitle + "\n\n" + qualtitle + "\n" + Translator.Translate(id);
                        radial.CreateSimpleButton(btndescription,
                        () =>
                        {
                            GameManager.Shop.RemoveItem(inventory[id].First(item => item.quality == quality));
                            OpenDeleteItemRadial();
                            radial.onClose = null; // prevents closing sound from the newly generated radial
                            App.Audio.Discard();
                            ObjectiveManager.HandleTrigger("itemdestroyed");
                        }).
                            AddSprite(ProjectUtility.ToIcon(id)).
                            AddNumber(inventory[id].Where(item => item.quality == quality).Count()).
                            AddQuality(quality).
                            onDeselect += () => radial.label.text = description; // when this button gets deselected, reset description label
                    }
                }
            }
        }

        // add a close function
        radial.onClose += () => TrashCanOpen(false);
    }
    #endregion

    #region Animation
    /// <summary>
    /// dir true opens the bin; the sound plays even when no animator is assigned.
    /// </summary>
    private void TrashCanOpen(bool dir)
    {
        if (animator) animator.SetBool(slideID, dir);
        App.Audio.TrashBin(dir);
    }
    #endregion
}
