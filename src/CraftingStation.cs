/*
 * Opens a radial menu at this station that lists each unlocked item whose crafting station matches
 * this furniture's id. Clicking a button checks resources and shop capacity, showing a
 * confirmation dialog when either fails. Otherwise it locks the other buttons and starts
 * radial.Craft; when that finishes, it grants experience, fires objective, analytics and
 * achievement hooks, removes the crafting cost and refreshes the hover display. The onSelect and
 * onDeselect handlers show and hide the experience bar and the cost panel for whichever button is
 * hovered.
 */
using UnityEngine;
using System;
using System.Linq;

using UnityEngine.Events;
using UnityEngine.UI;

public class CraftingStation : ShopObject
{
  private string defaultText;

  public override void Start()
  {
    base.Start();
  }

  public void CraftingOptions()
  {
    RadialMenu radial = GameManager.GameUI.CreateRadial(transform);

    radial.experienceGO.SetActive(true);

    foreach (Item item in GameManager.Game.items)
    {
      if (item.craftingstation == this.furniture.id && item.unlocked)
      {
        GUIRadialButton button = null;

        button = radial.CreateButton(Translator.Translate(item.id), () =>
        {
                        // Total item count across all inventory entries.
                        int itemCount = GameManager.Shop.inventory.Values.Sum(items => items.Count);
          if (!GameManager.Shop.HasResource(item.craftingcost))
          {
            // Accepting the dialog shows the close-all button again and sets the time scale back
            // to 1.
            GameManager.GameUI.Confirmation(Translator.Translate("notEnoughResources"))
              .Accept(Translator.Translate("okay"), () => { GameManager.GameUI.closeAllButton.gameObject.SetActive(true); Time.timeScale = 1.0f; });
          }
          else if (itemCount > GameManager.Shop.capacity)
          {
            GameManager.GameUI.Confirmation(Translator.Translate("notEnoughCapacity"))
              .Accept(Translator.Translate("okay"), () => { GameManager.GameUI.closeAllButton.gameObject.SetActive(true); Time.timeScale = 1.0f; }); 
          }
          else
          {
            foreach (GUIRadialButton b in radial.buttons)
              if (b != button)
                b.interactable = false;

            float time = GameManager.Shop.IsOpen ? item.craftingtime : 0.5f; // If the shop is closed this happens instantly

            // Only one craft runs at a time; a click while radial.craftRoutine is set starts
            // nothing.
            if (radial.craftRoutine == null)
            {
              radial.Craft(time, item, () =>
              {
                // Quality and progress are read before AddCraftingExperience so the bar can
                // animate from old to new and a quality rise can be detected.
                Shopkeeper.Quality oldQuality = GameManager.Shop.GetCraftableQuality(item);
                float oldProgress = GameManager.Shop.NextQualityProgress(item);

                item.AddCraftingExperience();
                ObjectiveManager.HandleTrigger(this.furniture.id, 1);
                ObjectiveManager.HandleTrigger("craft_" + item.id, 1);
                ObjectiveManager.HandleTrigger("craft", 1);
                Analytics.TrackStat("craft", 1);

                AchievementManager.CheckAchievement("quality_" + this.furniture.id, (int)item.quality);

                radial.SetExperience(oldProgress, GameManager.Shop.NextQualityProgress(item));
                GameManager.Shop.RemoveItem(item.craftingcost);

                foreach (var t in radial.buttons)
                  t.interactable = true;

                // If the crafted button is still hovered its label and cost are refreshed;
                // otherwise the onSelect of another hovered button is run again.
                if (button.onEnter)
                {
                  radial.label.gameObject.SetActive(true);
                  radial.label.text = button.description;
                  radial.craftingCost.UpdateAppearance(item.id);
                  radial.craftingCost.anim.SetBool("Show", true);
                                    }
                else
                {
                  for (int i = 0; i < radial.buttons.Count; i++)
                    if (radial.buttons[i] != button && radial.buttons[i].onEnter)
                      radial.buttons[i].onSelect();
                }

                Shopkeeper.Quality newQuality = GameManager.Shop.GetCraftableQuality(item);

                // Progress is clamped to between 0 and the highest Quality value, then truncated,
                // e.g. 2.4 picks the Quality whose value is 2.
                button.outline.color = ColorPalette.Quality[(Shopkeeper.Quality)(int)Mathf.Clamp(GameManager.Shop.NextQualityProgress(item), 0, (int)Enum.GetValues(typeof(Shopkeeper.Quality)).Cast<Shopkeeper.Quality>().Max())];

                if (oldQuality < newQuality)
                {
                  App.Audio.CraftingQualityUp();
                }

                radial.ShowExperience(GameManager.Shop.GetCraftableQuality(item) < Shopkeeper.Quality.Perfect);
              });

              radial.label.gameObject.SetActive(true);

              // The sound plays for the craft duration only for forge and tailoring stations.
              if (item.craftingstation == "forge")
              {
                App.Audio.Anvil(time);
              }
              else if (item.craftingstation == "tailoring")
              {
                App.Audio.Scissor(time);
              }
            }
          }
        }, item.icon, 0, GameManager.Shop.GetCraftableQuality(item), false);

        button.onSelect += () =>
        {
          // Update the crafting experience for the radial
          float progress = GameManager.Shop.NextQualityProgress(item);
          radial.experienceBar.color = ColorPalette.Quality[(Shopkeeper.Quality)(int)Mathf.Clamp(progress, 0, (int)Enum.GetValues(typeof(Shopkeeper.Quality)).Cast<Shopkeeper.Quality>().Max())];
          radial.SetExperience(progress, progress);
          radial.ShowExperience(GameManager.Shop.GetCraftableQuality(item) < Shopkeeper.Quality.Perfect);
          radial.ShowCraftingExperience(true);

          radial.label.text = ColorPalette.RichText(button.description, GameManager.Shop.GetCraftableQuality(item));
          radial.label.gameObject.SetActive(true);

          radial.craftingCost.UpdateAppearance(item.id);
          radial.craftingCost.anim.SetBool("Show", true);
        };

        button.onDeselect += () =>
        {
          radial.ShowExperience(false);
          radial.ShowCraftingExperience(false);
          radial.craftingCost.anim.SetBool("Show", false);
        };
      }
    }

    // Mode is passed true when the menu holds exactly one button.
    radial.craftingCost.Mode(radial.buttons.Count == 1);
  }
}
