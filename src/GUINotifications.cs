/*
 * Queues popup notifications for game events and shows them one after another on a single reused
 * card. Each public method returns at once when shownotifications is false. Otherwise it appends a
 * Notification whose func builds a NotificationHandler coroutine, then starts PlayNotifications.
 * PlayNotifications runs the entry at the head of the queue and waits until card.isDonePlaying is
 * true. It then removes that entry and moves on to the next one. The current field makes any
 * PlayNotifications started during playback exit at once, so only one loop works through the
 * queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Shopkeeper;


public class GUINotifications : MonoBehaviour
{
    /// <summary>
    /// When false, every method that queues a notification returns without adding anything.
    /// </summary>
    public bool shownotifications;

    // Prefab
    public GUINotification prefab;

    /// <summary>
    /// Seconds the card stays shown, measured in real time, so Time.timeScale does not stretch or
    /// pause it.
    /// </summary>
    public float displayTime = 5f;

    /// <summary>
    /// Created on the first NotificationHandler run and reused for every later notification.
    /// </summary>
    GUINotification card;

    // Create queue
    class Notification
    {
        /// <summary>
        /// Type tag compared by IsNotificationTypeInQueue; several entries can share the same id.
        /// </summary>
        public string id;
        /// <summary>
        /// Deferred, so the translated texts and the handler coroutine are built only when the
        /// entry reaches the head of the queue.
        /// </summary>
        public System.Func<IEnumerator> func;
        public Notification(string _id, System.Func<IEnumerator> _func)
        {
            id = _id;
            func = _func;
        }
    }
    /// <summary>
    /// Entries in arrival order; index 0 is the one showing, and it stays in the list until its
    /// card reports done.
    /// </summary>
    List<Notification> notificationQueue = new List<Notification>();
    /// <summary>
    /// Non-null while an entry plays; PlayNotifications uses it as a gate.
    /// </summary>
    Coroutine current;

    public void ShopLevel(ShopLevel shopLevel)
    {
        if(!shownotifications)
        {
            return;
        }
        this.notificationQueue.Add(new Notification("shoplevel", () =>
        {
            // shopLevel.level is captured by the closure, so a level of 3 shows the translated
            // "level" text followed by " 3".
            return NotificationHandler(Translator.Translate("shopLevelIncreased"), Translator.Translate("level") + " " + shopLevel.level, displayTime, () => 
            {
                App.Audio.ShopLevelUp();
            });
        }));
        StartCoroutine(PlayNotifications());
    }
    public void ShopAppeal(AppealLevel appealLevel)
    {
        if(!shownotifications)
        {
            return;
        }

        // At most one appeal entry is queued at a time. Because the playing entry stays in the
        // list, a repeat that arrives while it is showing is dropped as well.
        if(!IsNotificationTypeInQueue("shopappeal"))
        {
            this.notificationQueue.Add(new Notification("shopappeal", () =>
            {
                return NotificationHandler(Translator.Translate("shopAppealIncreased"), Translator.Translate("shopAppealIncreasedDescription"), displayTime, () => 
                {
                    App.Audio.AppealLevelUp();
                });
            }));

            StartCoroutine(PlayNotifications());
        }
    }

    // Unlocked Furniture
    public void Unlocked(Furniture furniture)
    {
        if(!shownotifications)
        {
            return;
        }
        this.notificationQueue.Add(new Notification("furnitureunlock", () =>
        {
            return NotificationHandler(Translator.Translate("youUnlocked"), Translator.Translate(furniture.id), displayTime, () => 
            {
                App.Audio.UpgradeUnlocked();
            });
        }));
        StartCoroutine(PlayNotifications());
    }

    // Unlocked Item
    public void Unlocked(Item item)
    {
        if(!shownotifications)
        {
            return;
        }
        this.notificationQueue.Add(new Notification("itemunlock", () =>
        {
            return NotificationHandler(Translator.Translate("youCanNowCraft"), Translator.Translate(item.id), displayTime, () => 
            {
                App.Audio.UpgradeUnlocked();
            });
        }));
        StartCoroutine(PlayNotifications());
    }
    // Completed an Objective
    public void Objective(Objective objective)
    {
        if(!shownotifications)
        {
            return;
        }
        this.notificationQueue.Add(new Notification("objective", () =>
        {
            return NotificationHandler(Translator.Translate("taskCompleted"), Translator.Translate(objective.id), displayTime, () => 
            {
                App.Audio.UpgradeUnlocked();
            });
        }));
        StartCoroutine(PlayNotifications());
    }

    public void PaidDebt(int week)
    {
        if(!shownotifications)
        {
            return;
        }
        this.notificationQueue.Add(new Notification("paiddebt", () =>
        {
            return NotificationHandler(Translator.Translate("paidDebt"), Translator.Translate("week") + " " + week, displayTime, () => 
            {
                App.Audio.UpgradeUnlocked();
            });
        }));
        StartCoroutine(PlayNotifications());
    }

    public void ItemUpgraded(Quality quality)
    {
        if(!shownotifications)
        {
            return;
        }
        this.notificationQueue.Add(new Notification("itemUpgraded", () =>
        {
            // No audio action is passed; the quality name is coloured by ColorPalette.RichText for
            // that quality.
            return NotificationHandler(Translator.Translate("itemUpgraded"), ColorPalette.RichText(Translator.Translate(quality.ToString()), quality), displayTime);
        }));
        StartCoroutine(PlayNotifications());
    }

    // Custom Message
    public void Generic(string title, string description)
    {
        if(!shownotifications)
        {
            return;
        }
        this.notificationQueue.Add(new Notification("generic", () =>
        {
            return NotificationHandler(title, description, displayTime);
        }));
        StartCoroutine(PlayNotifications());
    }
    /// <summary>
    /// Same as the other Generic, but uses the caller's display time in place of the displayTime
    /// field.
    /// </summary>
    public void Generic(string title, string description, float displaytime)
    {
        if(!shownotifications)
        {
            return;
        }
        this.notificationQueue.Add(new Notification("generic", () =>
        {
            return NotificationHandler(title, description, displaytime);
        }));
        StartCoroutine(PlayNotifications());
    }
    // Card Control
    IEnumerator NotificationHandler(string headerText, string labelText, float displayTime, UnityAction audioAction=null)
    {
        if (card == null)
        {
            // Parented under this object with worldPositionStays false, so it takes the parent's
            // layout.
            card = Instantiate(prefab, transform, false);
        }
        card.header.text = headerText;
        card.label.text = labelText;

        // The sound plays on the same frame the Show animation starts.
        card.anim.SetBool("Show", true);
        audioAction?.Invoke();
        // After the wait, Show is cleared. The queue still holds the entry until the card sets
        // isDonePlaying.
        yield return new WaitForSecondsRealtime(displayTime);
        card.anim.SetBool("Show", false);
    }
    IEnumerator PlayNotifications()
    {
        // A second PlayNotifications started while current is set fails this check and ends
        // without playing anything.
        while (notificationQueue.Count > 0 && current == null)
        {
            current = StartCoroutine(notificationQueue[0].func());
            // WaitUntil polls NotificationIsDonePlaying once per frame.
            yield return new WaitUntil(NotificationIsDonePlaying);
            // Removal happens only after playback, so IsNotificationTypeInQueue also sees the
            // entry that is on screen.
            notificationQueue.RemoveAt(0);
            current = null;
        }
    }
    /// <summary>
    /// card is already assigned when this is first polled, because StartCoroutine runs
    /// NotificationHandler up to its first yield before returning.
    /// </summary>
    System.Func<bool> NotificationIsDonePlaying => () => card.isDonePlaying;

    // Util
    public bool IsNotificationTypeInQueue(string type)
    {
        foreach(Notification n in notificationQueue)
        {
            if(n.id == type)
            {
                return true;
            }
        }
        return false;
    }
}
