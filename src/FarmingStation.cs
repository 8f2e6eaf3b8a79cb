/*
 * A shop object holding several planting slots that share one water level. The player acts through
 * OpenFarmingMenu, which harvests if anything is ready, otherwise waters, otherwise offers seeds
 * from inventory for the first empty slot; each action runs behind a CraftingProgress timer. Once
 * a day FarmingManager calls ProcessDay, which lowers the water level, passes it to each crop, and
 * updates the soil material, the water-drop and sparkle particles, and the label built from the
 * first slot.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FarmingStation : ShopObject
{
    public FarmingSlot[] farmingslots;
    
    public Material dry;
    public Material wet;
    

    public readonly int basewaterlevel = 2;
    /// <summary>
    /// Drops by one each day and returns to basewaterlevel on watering or planting; the soil looks
    /// wet only at exactly the base value. Starting from 2 with no watering, crops see 1, then 0,
    /// then -1, so unfinished crops wither on the third day.
    /// </summary>
    private int waterlevel = 2; //The "health" of the farming station. 0 its super dry. Negative values will wither plants.

    public ParticleSystem waterdrops;
    public ParticleSystem havestablesparkles;
    public ParticleSystem harvesting;

    private MeshRenderer _soil;
    public MeshRenderer soil
    {
        get
        {
            if (_soil == null)
            {
                // Looked up once from a child named Soil and then cached.
                _soil = transform.Find("Soil").GetComponent<MeshRenderer>();
            }
            return _soil;
        }
    }

    public override void Start()
    {
        base.Start();

        // Restores particle visibility at start: drops need plants, nothing harvestable and a
        // water level other than base.
        if (HasPlants() && !CanHarvest() && CanWater())
        {
            waterdrops.gameObject.SetActive(true);
        }
        else
        {
            waterdrops.gameObject.SetActive(false);
        }
        if (CanHarvest())
        {
            havestablesparkles.gameObject.SetActive(true);
        }
        else
        {
            havestablesparkles.gameObject.SetActive(false);
        }

        UpdateAppealLabel();

        // On sale, every planted crop goes back to inventory as its id whatever its stage; this is
        // deferred through DelayMethod.
        onSold.AddListener(() =>
        {
            GameManager.self.DelayMethod(() => {
                foreach(FarmingSlot s in farmingslots)
                {
                    if(s != null && s.farming != null)
                        GameManager.Shop.AddItem(s.farming.id);
                }
            });
        });
    }

    /// <summary>
    /// Harvests or waters the plants, or opens a planting menu if theres a slot open
    /// </summary>
    public void OpenFarmingMenu()
    {
        // Harvesting comes before watering and watering before planting, so one interaction does
        // only one of them.
        if (CanHarvest())
        {
            // Only the first harvestable slot starts the timer, and the break below keeps it to
            // one progress run; its callback then harvests every slot that is harvestable at that
            // moment.
            foreach (FarmingSlot f in farmingslots)
            {
                if (f.farming != null && f.farming.CanHarvest())
                {
                    string progresslabel = f.farming.state != Farming.State.Withered ? Translator.Translate("harvesting") : Translator.Translate("removing");
                    GameManager.GameUI.CraftingProgress(transform).Begin(1.5f, progresslabel, () =>
                    {
                        foreach (FarmingSlot fs in farmingslots)
                        {
                            if (fs.farming != null && fs.farming.CanHarvest())
                            {
                                fs.farming.Harvest();
                                // Clearing the slot after Harvest frees it for planting; Harvest
                                // has already removed the graphic.
                                fs.farming = null;
                                havestablesparkles.gameObject.SetActive(false);
                                waterdrops.gameObject.SetActive(false);
                            }
                        }
                        UpdateAppealLabel();

                        //Water once already
                        if (CanWater() && HasPlants())
                        {
                            Water();
                        }
                    });
                    harvesting.Play();
                    App.Audio.Harvesting();
                    break;
                }
            }
        }
        else if(CanWater() && HasPlants())
        {
            GameManager.GameUI.CraftingProgress(transform).Begin(1f, Translator.Translate("watering"), () =>
            {
                Water();
            });
            App.Audio.Watering();
        }
        else if (CanPlant())
        {
            RadialMenu menu = GameManager.GameUI.CreateRadial(transform);
            menu.label.text = Translator.Translate("farming");
            menu.experienceGO.SetActive(true);
            SingleSlotUI(menu);
        }
    }
    /// <summary>
    /// Finds the first non-null slot that is empty and adds one button per inventory stack whose
    /// first item is a seed; occupied slots are passed over. The break after that slot keeps the
    /// captured slot variable pointing at it when a button's callback runs later.
    /// </summary>
    private void SingleSlotUI(RadialMenu radial)
    {
        FarmingSlot slot = null;
        foreach (FarmingSlot h in farmingslots)
        {
            if (h != null)
            {
                slot = h;
                if (slot.farming == null)
                {
                    foreach (KeyValuePair<string, System.Collections.Generic.List<Item>> items in GameManager.Shop.inventory)
                    {
                        if (items.Value.Count > 0 && items.Value[0].IsSeed)
                        {
                            Item item = items.Value[0];
                            GUIRadialButton button = null;
                            button = radial.CreateSimpleButton(Translator.Translate(item.id), () =>
                            {
                                GameManager.GameUI.CraftingProgress(transform).Begin(1f, Translator.Translate("planting"), () =>
                                {
                                    slot.farming = new Farming(item.id, slot.transform);
                                    GameManager.Shop.RemoveItem(item.id);
                                    // A new planting resets the water to base, so the fresh crop
                                    // starts on wet soil.
                                    waterlevel = basewaterlevel;
                                    waterdrops.gameObject.SetActive(false);
                                    SetSoilMaterial();
                                    UpdateAppealLabel();
                                });
                                App.Audio.Planting();
                            })
                            .AddSprite(ProjectUtility.ToIcon(item.id));
                        }
                    }
                    // With no seeds the menu would be empty, so it is closed and a notice is shown
                    // instead.
                    if(radial.buttons.Count == 0)
                    {
                        GameManager.GameUI.Confirmation(Translator.Translate("noSeedsAvailable"), true);
                        radial.Close(false);
                    }   
                    break;
                }
            }
        }
    }

    public void ProcessDay()
    {
        // Lowered before the crops see it, so a level of 0 at the start of the day becomes -1 here
        // and withers any crop not yet Final.
        waterlevel--;
        foreach (FarmingSlot s in farmingslots)
        {
            if (s.farming != null)
            {
                s.farming.ProcessDay(waterlevel);
            }
        }

        SetSoilMaterial();

        //Show particles if the plants need to be watered
        if (waterlevel >= 0 && waterlevel < basewaterlevel)
        {
            // True when every planted crop is Final or nothing is planted; either way no drops are
            // shown. A Withered crop counts as not Final, so it still brings up the drops.
            bool final = true; //check if everything is done growing
            foreach (FarmingSlot s in farmingslots)
            {
                if (s != null && s.farming != null && s.farming.state != Farming.State.Final)
                {
                    final = false;
                }
            }

            if (waterlevel != basewaterlevel && !final)
            {
                waterdrops.gameObject.SetActive(true);
            }
            else
            {
                waterdrops.gameObject.SetActive(false);
            }
        }
        else
        {
            waterdrops.gameObject.SetActive(false);
        }

        //show/hide sparkles for havestable plants
        foreach (FarmingSlot s in farmingslots)
        {
            // Sparkles are only switched on here; they are switched off when a harvest clears the
            // slots.
            if (s != null && s.farming != null && s.farming.state == Farming.State.Final)
            {
                havestablesparkles.gameObject.SetActive(true);
            }
        }

        UpdateAppealLabel();
    }

    private void Water()
    {
        SetWaterLevel(basewaterlevel);
        waterdrops.gameObject.SetActive(false);
        ObjectiveManager.HandleTrigger("watering", 1);
    }

    public bool CanWater()
    {
        // True at any level other than base, including one above it set through SetWaterLevel.
        return waterlevel != basewaterlevel;
    }

    public bool CanHarvest()
    {
        foreach (FarmingSlot h in farmingslots)
        {
            if (h.farming != null && h.farming.CanHarvest())
                return true;
        }
        return false;
    }

    public bool CanPlant()
    {
        foreach (FarmingSlot h in farmingslots)
        {
            if (h.farming == null)
                return true;
        }
        return false;
    }

    public bool HasPlants()
    {
        foreach (FarmingSlot h in farmingslots)
        {
            if (h.farming != null)
                return true;
        }
        return false;
    }

    private void SetSoilMaterial()
    {
        if (waterlevel == basewaterlevel)
        {
            soil.material = wet;
        }
        else
        {
            soil.material = dry;
        }
    }

    public int GetWaterLevel()
    {
        return waterlevel;
    }

    public void SetWaterLevel(int newlevel)
    {
        waterlevel = newlevel;
        SetSoilMaterial();
    }

    public override void UpdateAppealLabel()
    {
        // The label describes only the first slot's crop; without furniture or a crop there, the
        // base label is used.
        if (furniture != null && farmingslots.Length > 0 && farmingslots[0].farming != null)
        {
            string id = Translator.Translate(farmingslots[0].farming.id.Replace("Seeds", string.Empty));
            // Days left count to the Final stage: with midstatedays 2, endstatedays 3 and
            // currentday 1 the label shows 4 days, and at day 4 it shows 1 day.
            int totaltime = farmingslots[0].farming.endstatedays + farmingslots[0].farming.midstatedays;
            switch (farmingslots[0].farming.state)
            {
                case Farming.State.Seed:
                case Farming.State.Mid:
                    string daystring = totaltime - farmingslots[0].farming.currentday > 1 ? Translator.Translate("days") : Translator.Translate("day");
                    interactable.label = id + " | " + (totaltime - farmingslots[0].farming.currentday).ToString() + " " + daystring;
                    break;
                case Farming.State.Final:
                    interactable.label = id;
                    break;
                case Farming.State.Withered:
                    interactable.label = Translator.Translate("withered") + " " + id;
                    break;
            }
        }
        else
        {
            base.UpdateAppealLabel();
        }
    }
}
