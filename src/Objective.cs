/*
 * Tracks a game objective. Init fills it from a JSONObjective. Start adds it to
 * GameManager.Game.activeobjectives, hooks CheckProgress to each update event in objectiveevents
 * and shows a HUD entry; subclasses override CheckProgress to report progress and call Done. Done
 * grants rewards, drops the objective from the active and sorted lists, unhooks the events and
 * starts the objectives named in next. InitFromLoad rebuilds hooks and HUD for a restored
 * objective using the current spreadsheet entry.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

[Serializable]
public class Objective : IObjective
{
    public bool active = false;
    public bool completed = false;
    public string id;
    public string description;
    public int amount;
    public List<string> next;
    public string startevent;
    public List<string> updateevent = new List<string>();
    public List<string> rewarditems;
    public List<Unlock> rewardunlocks;
    public int rewardgold;

    /// <summary>
    /// Not serialized, so a loaded objective has no HUD entry until Start or InitFromLoad makes
    /// one.
    /// </summary>
    [NonSerialized]
    protected GUIObjective guiObjective;

    public Objective() {
    }

    public void Init(JSONObjective i)
    {
        id = i.id;
        description = i.description;
        startevent = i.startevent;
        updateevent = ProjectUtility.StringToList(i.updateevent);
        amount = i.amount;
        next = ProjectUtility.StringToList(i.next);
        rewarditems = ProjectUtility.StringToList(i.rewarditems);
        rewardunlocks = ProjectUtility.StringToUnlocks(i.rewardunlocks);
        // Furniture rewarded here points back to this objective; ShopLevel.SetUnlocks clears the
        // same link, so whichever runs last decides.
        foreach (var u in rewardunlocks)
        {
            if (u.type == Unlock.Type.Furniture)
            {
                GameManager.Game.Furniture[u.category][u.id].unlockobjective = this;
            }
        }
        // Missing or non-numeric reward gold becomes 0.
        if (!int.TryParse(i.rewardgold, out rewardgold))
        {
            rewardgold = 0;
        }
    }
    /// <summary>
    /// Copies content from the objectives registry entry with this id, keeping active, completed
    /// and startevent; the lists are then shared with that entry, not copied. Any exception is
    /// logged and stops the copy where it happened.
    /// </summary>
    void OverrideSpreadsheetData()
    {
        try
        {
            var so = GameManager.Game.objectives[id] as Objective;
            amount = so.amount;
            next = so.next;
            updateevent = so.updateevent;
            rewarditems = so.rewarditems;
            rewardgold = so.rewardgold;
            rewardunlocks = so.rewardunlocks;
            description = so.description;
        }
        catch (Exception e)
        {
            Debug.LogError("OverrideSpreadSheetData: " + id);
            Debug.LogError(e);
        }
    }

    public virtual void InitFromLoad()
    {
        if (IsObjectiveAlreadyActive(id)) return;

        // Overriding first matters, so SubscribeToEvents hooks the spreadsheet's updateevent list
        // rather than the saved one.
        OverrideSpreadsheetData();
        guiObjective = GameManager.GameUI.objectivesHUD.CreateObjective(id);
        guiObjective.CreateTask();
        SubscribeToEvents();
        if (guiObjective != null && guiObjective.tasks.Count > 0)
            guiObjective.tasks[0].graphic.gameObject.SetActive(true);
    }

    public virtual void ShouldStart()
    {
    }

    public virtual void Start(bool showgui = true)
    {
        // Nothing happens for an objective already running or done, or when another objective with
        // the same id is active.
        if (active || completed) return;
        if (IsObjectiveAlreadyActive(id)) return;

        active = true;
        GameManager.Game.activeobjectives.Add(this);
        SubscribeToEvents();

        if (showgui)
        {
            guiObjective = GameManager.GameUI.objectivesHUD.CreateObjective(id);
            guiObjective.CreateTask();
            if (guiObjective != null && guiObjective.tasks.Count > 0)
                guiObjective.tasks[0].graphic.gameObject.SetActive(true);
        }
        // An immediate check with an empty event name lets a subclass show progress on, or
        // complete, conditions already met.
        CheckProgress(string.Empty, 0);
        Analytics.ObjectiveStarted(id);
    }

    public static bool IsObjectiveAlreadyActive(string id)
    {
        foreach (var o in GameManager.Game.activeobjectives)
        {
            var acto = o as Objective;
            if (id == acto.id) return true;
        }
        return false;
    }

    public virtual string Description
    {
        get
        {
            string s = Translator.Translate(description);
            // [AMOUNT] is filled in only for a positive amount.
            if (amount > 0) s = s.Replace("[AMOUNT]", amount.ToString());
            return s;
        }
    }

    public string Reward
    {
        get
        {
            var s = string.Empty;
            // Example with translations equal to their keys: no unlocks, 2 items and 50 gold give
            // a line break, bold reward, then ': 2 items, 50' and a coin; unlock names come first,
            // followed by the word unlockable.
            if (rewarditems.Count > 0 || rewardunlocks.Count > 0 || rewardgold > 0)
            {
                s = "\r\n<b>" + Translator.Translate("reward") + "</b>: ";
                bool first = true;
                if (rewardunlocks.Count > 0)
                {
                    foreach (var u in rewardunlocks)
                    {
                        if (u.type == Unlock.Type.Item) s += Translator.Translate(GameManager.Game.Items[u.id].id) + " ";
                        else if (u.type == Unlock.Type.Furniture) s += Translator.Translate(GameManager.Game.Furniture[u.category][u.id].id) + " ";
                    }
                    s += Translator.Translate("unlockable");
                    first = false;
                }
                if (rewarditems.Count > 0)
                {
                    s += (first ? string.Empty : ", ") + rewarditems.Count.ToString() + " " + Translator.Translate("items").ToLower();
                    first = false;
                }
                if (rewardgold > 0)
                {
                    s += (first ? string.Empty : ", ") + rewardgold.ToString() + Shopkeeper.InlineGraphic.coin;
                    first = false;
                }
            }
            return s;
        }
    }

    public virtual void CheckProgress(string e, int value)
    {
    }

    public virtual void DoneWithoutRewards()
    {
        completed = true;

        // Walks backwards so RemoveAt does not skip the entry after a removed one; every entry
        // with this id goes, along with its id in the sortedobjectives list for its start event.
        for (var i = GameManager.Game.activeobjectives.Count-1; i >= 0; i--) {
            var o = GameManager.Game.activeobjectives[i] as Objective;
            if (o.id == id) {
                GameManager.Game.activeobjectives.RemoveAt(i);
                if (o.startevent != string.Empty) {
                    GameManager.Game.sortedobjectives[o.startevent].Remove(o.id);
                }
            }
        }

        // An objective that never started was never subscribed, so it stops here.
        if (!active) return;
        RemoveFromEvents();
        if (guiObjective != null) guiObjective.Complete();
    }

    public virtual void Done() {
        completed = true;
        // Unlocks apply even while a save is loading; gold, items, list removal, unhooking and
        // next objectives are all skipped then.
        foreach (var u in rewardunlocks)
        {
            u.DoUnlock();
        }

        if (ObjectiveManager.loadingfromsave) return;

        if (rewardgold != 0)
            GameManager.Shop.ModMoney(rewardgold);

        foreach (var i in rewarditems)
        {
            GameManager.Shop.AddItem(i);
        }

        for (var i = GameManager.Game.activeobjectives.Count-1; i >= 0; i--) {
            var o = GameManager.Game.activeobjectives[i] as Objective;
            if (o.id == id) {
                GameManager.Game.activeobjectives.RemoveAt(i);
                if (o.startevent != string.Empty) {
                    GameManager.Game.sortedobjectives[o.startevent].Remove(o.id);
                }
            }
        }

        if (!active) return;
        RemoveFromEvents();

        // Follow-up objectives start only after this one has left the active list and unhooked its
        // events.
        if (next.Count > 0)
        {
            foreach (var n in next)
            {
                ObjectiveManager.StartObjective(n);
            }
        }

        GameManager.GameUI.notification.Objective(this);
        if (guiObjective != null) guiObjective.Complete();
        Analytics.ObjectiveEnded(id);
    }

    /// <summary>
    /// The first task graphic's fill amount is the only record of progress, which GetProgress reads
    /// back; with no HUD entry nothing is kept and GetProgress returns 0.
    /// </summary>
    protected void UpdateProgress(float progress)
    {
        if (guiObjective != null)
        {
            guiObjective.tasks[0].graphic.fillAmount = progress;
        }
    }

    public float GetProgress()
    {
        if (guiObjective != null)
        {
            return guiObjective.tasks[0].graphic.fillAmount;
        }
        return 0f;
    }

    private void SubscribeToEvents()
    {
        foreach (var e in updateevent)
        {
            // A key is added with a null handler first so the += has an entry to combine with;
            // several objectives can share one event.
            if (!GameManager.Game.objectiveevents.ContainsKey(e)) GameManager.Game.objectiveevents.Add(e, null);
            GameManager.Game.objectiveevents[e] += CheckProgress;
        }
    }

    private void RemoveFromEvents()
    {
        foreach (var e in updateevent)
        {
            // Relies on the keys SubscribeToEvents added.
            GameManager.Game.objectiveevents[e] -= CheckProgress;
        }
    }

    public virtual void UpdateHUD()
    {
        if (guiObjective != null)
            guiObjective.tasks[0].label.text = Description;
    }

    public Objective GetObjective()
    {
        return this;
    }
}
