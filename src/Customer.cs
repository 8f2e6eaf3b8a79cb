/*
 * Drives one visitor through a chain of tasks, each adding the next when it finishes. Enter walks
 * to the entry point and browses; Browse reserves an item picked by Choose and walks to its
 * display, Take moves it into the basket and browses again after a pause. When the basket is full
 * or nothing fits, the customer queues at the counter and pays, or leaves with a lower opinion.
 * Leave walks out and removes the customer from AgentManager; GoHome drops all tasks and returns
 * unpaid items to the stock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

// A visitor: walks in, takes wanted items from the displays, queues and pays at the counter, walks home
public class Customer : Agent
{
    /// <summary>
    /// Seconds between taking an item and choosing the next.
    /// </summary>
    const float BROWSE_TIME = 1f;
    const float CHECKOUT_TIME = 1.5f;
    /// <summary>
    /// An item of the favourite category starts at weight 2 instead of 1.
    /// </summary>
    const float FAVOURITE_BONUS = 2f;

    public Identity identity;
    public NavMeshAgent agent;
    public CustomerHUD hud;

    List<string> buys;
    string favourite;
    int budget;
    int wanted;
    /// <summary>
    /// The item reserved but not yet taken; cleared in Take, released in GoHome.
    /// </summary>
    Item wish;
    List<Item> basket = new List<Item>();

    public void SetMonoAgent(MonoAgent ma)
    {
        monoagent = ma;
        gameObject = ma.gameObject;
        transform = ma.transform;
        agent = ma.GetComponent<NavMeshAgent>();
        Init();
    }

    public void Enter(List<string> buys, string favourite, int budget, int wanted)
    {
        this.buys = buys;
        this.favourite = favourite;
        this.budget = budget;
        this.wanted = wanted;
        tasks.Add(new AITask(this, GameManager.AgentManager.entrypoint, Browse));
    }

    void Browse()
    {
        Display display = null;
        int slot = -1;
        // Once the basket holds wanted items Choose is skipped, so display stays null and the
        // customer queues.
        if (basket.Count < wanted) { Choose(out display, out slot); }

        if (display == null)
        {
            if (basket.Count > 0)
            {
                Queue();
            }
            else
            {
                // Leaving empty-handed costs one point of opinion; paying gives one back.
                identity.opinion--;
                Leave();
            }
            return;
        }

        Item item = display.items[slot].item;
        // Reserved items are skipped by every other customer's Choose.
        item.reserved = this;
        wish = item;
        AccessPoint ap = display.GetClosestAccessPoint(transform.position);
        // Walks to the display's closest access point, or to the display itself if it has none.
        tasks.Add(new AITask(this, ap != null ? ap.transform.position : display.transform.position, () => Take(display, item)));
    }

    // Weighted pick among the unreserved, affordable items this customer buys
    void Choose(out Display chosen, out int chosenslot)
    {
        chosen = null;
        chosenslot = -1;
        List<KeyValuePair<Display, int>> candidates = new List<KeyValuePair<Display, int>>();
        List<float> weights = new List<float>();
        float total = 0f;
        foreach (Display display in GameManager.Shop.displays)
        {
            for (int i = 0; i < display.items.Length; i++)
            {
                if (display.items[i] == null || display.items[i].item == null) { continue; }
                Item item = display.items[i].item;
                // Items above the budget left after earlier takes are skipped.
                if (item.reserved != null || item.sellprice > budget) { continue; }
                // An empty buys list accepts any item; otherwise the category or the id must be
                // listed.
                if (buys.Count > 0 && !buys.Contains(item.category) && !buys.Contains(item.id)) { continue; }
                float weight = Weight(item);
                if (weight <= 0f) { continue; }
                candidates.Add(new KeyValuePair<Display, int>(display, i));
                weights.Add(weight);
                total += weight;
            }
        }
        // Walks the list subtracting weights: with weights 2, 1, 1 and a roll of 2.5 the first
        // leaves 0.5, the second -0.5, so the second wins. With no candidates the loop never runs
        // and chosen stays null.
        float roll = Random.Range(0f, total);
        for (int i = 0; i < candidates.Count; i++)
        {
            chosen = candidates[i].Key;
            chosenslot = candidates[i].Value;
            roll -= weights[i];
            if (roll <= 0f) { break; }
        }
    }

    float Weight(Item item)
    {
        // Same order as elsewhere: all event additions, then all percentages, so an event
        // multiplier can bring the weight to zero and drop the item.
        float weight = item.category == favourite ? FAVOURITE_BONUS : 1f;
        foreach (GameEvent e in GameManager.Game.activeevents)
        {
            weight += e.GetItemWeightModifier(item.id) + e.GetCategoryWeightModifier(item.category);
        }
        foreach (GameEvent e in GameManager.Game.activeevents)
        {
            weight *= e.GetItemWeightModifierPercentage(item.id) * e.GetCategoryWeightModifierPercentage(item.category);
        }
        return weight;
    }

    void Take(Display display, Item item)
    {
        item.reserved = null;
        wish = null;
        // The slot is looked up again by item; if the item is no longer on the display nothing is
        // taken, but the customer still browses again.
        int slot = display == null ? -1 : Array.FindIndex(display.items, s => s != null && s.item == item);
        if (slot >= 0)
        {
            display.RemoveItem(slot, false).Invoke(); // in the customer's hands now, not in the stock
            basket.Add(item);
            budget -= item.sellprice;
        }
        // A wait task with no condition: after BROWSE_TIME seconds Browse runs.
        tasks.Add(new AITask(this, BROWSE_TIME, Browse, null));
    }

    void Queue()
    {
        Counter counter = GameManager.Shop.counter;
        if (!counter.queue.Contains(this)) { counter.queue.Add(this); }
        // With three queue points, place 5 stands at the last point; with none the customer goes
        // to the counter itself.
        int place = counter.queue.IndexOf(this);
        Vector3 spot = counter.points.Count > 0 ? counter.points[Mathf.Min(place, counter.points.Count - 1)] : counter.transform.position;
        tasks.Add(new AITask(this, spot, () =>
        {
            // place is the index when the walk started; only the front customer pays, after
            // CHECKOUT_TIME.
            if (place == 0)
            {
                tasks.Add(new AITask(this, CHECKOUT_TIME, Pay, null));
            }
            else
            {
                // Others wait until their index drops below place, then Queue again to move up one
                // spot.
                tasks.Add(new AITask(this, 0f, Queue, () => counter.queue.IndexOf(this) < place));
            }
        }));
    }

    void Pay()
    {
        int total = 0;
        foreach (Item item in basket)
        {
            total += item.sellprice;
            // The sale objective is triggered once per item, not once per customer.
            ObjectiveManager.HandleTrigger("sale", 1);
        }
        basket.Clear();
        GameManager.Shop.ModMoney(total, identity.firstName);
        GameManager.Shop.AddCustomerHelped();
        identity.opinion++;
        // Leaving the queue lowers the index of everyone behind, which ends their wait in Queue.
        GameManager.Shop.counter.queue.Remove(this);
        Leave();
    }

    void Leave()
    {
        // Walks to the entry point first, then out to the spawn point, where it removes its label,
        // its object and itself from customers.
        tasks.Add(new AITask(this, GameManager.AgentManager.entrypoint));
        tasks.Add(new AITask(this, GameManager.AgentManager.spawnpoint, () =>
        {
            hud.RetireCustomer();
            GameObject.Destroy(gameObject);
            GameManager.AgentManager.customers.Remove(this);
        }));
    }

    // Shop closes: drop what is not paid for (back into the stock) and walk out
    public void GoHome()
    {
        // Dropping the tasks cancels the current walk or wait, so no Take or Pay runs afterwards.
        tasks.Clear();
        if (GameManager.Shop.counter != null) { GameManager.Shop.counter.queue.Remove(this); }
        if (wish != null) { wish.reserved = null; }
        foreach (Item item in basket)
        {
            GameManager.Shop.AddItem(item);
        }
        basket.Clear();
        Leave();
    }
}
