/*
 * Spawns the day's customers from a sorted list of spawn times and closes the shop once it is
 * closing and empty. SetupDailyCustomers loads the customer types and names on first use, works
 * out the day's visitor count and draws that many spawn times. Update spawns every time the day's
 * elapsed time has reached it. Spawn picks a type, instantiates its prefab at spawnpoint and hands
 * the Customer its identity, HUD label, budget and item count before sending it in. The shop
 * closes only after every customer has removed itself from customers on leaving.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

// Spawns the day's customers while the shop is open and keeps track of them
public class AgentManager
{
    const float SPAWN_DISTANCE = 2f; // in front of the entrance, outside the shop
    /// <summary>
    /// With timeperday 600, every spawn time falls between 0 and 450, so the last quarter of the
    /// day brings no new arrivals.
    /// </summary>
    const float SPAWN_PART_OF_DAY = 0.75f; // customers arrive during the first part of the day

    /// <summary>
    /// Each Customer removes itself when it reaches spawnpoint on the way out; Update waits for
    /// this list to be empty before closing.
    /// </summary>
    public List<Customer> customers = new List<Customer>();
    public bool hastrader;
    public Dictionary<string, List<Identity>> identities { get; set; } = new Dictionary<string, List<Identity>>();

    List<JSONCustomer> customertypes;
    List<JSONName> names;
    /// <summary>
    /// Kept in ascending order so Update only ever looks at and removes the front entry.
    /// </summary>
    List<float> spawntimes = new List<float>();

    // The entrance is the double door in the middle of the front row of the grid (see Layout.InitialSetup)
    public Vector3 spawnpoint
    {
        // A grid width of 9 gives x = 4; z = -2 puts the point outside the front row.
        get { return new Vector3(Mathf.Floor(GameManager.Shop.Grid.setup.width / 2f), 0f, -SPAWN_DISTANCE); }
    }
    public Vector3 entrypoint
    {
        // From z = -2 this moves 2.5 forward to z = 0.5, just inside the front row.
        get { return spawnpoint + Vector3.forward * (SPAWN_DISTANCE + 0.5f); }
    }

    public bool canreacheverything
    {
        get { return GameManager.Shop.IsAllFurnitureAccessible(); }
    }

    public void SetupDailyCustomers()
    {
        if (customertypes == null)
        {
            // Types and names load together on the first call only, so later days reuse the same
            // lists.
            LoadManagerRuntime loader = new LoadManagerRuntime();
            customertypes = JsonConvert.DeserializeObject<List<JSONCustomer>>(loader.LoadFile("customers"));
            names = JsonConvert.DeserializeObject<List<JSONName>>(loader.LoadFile("names"));
        }

        // Shop level: "min,max" extra visitors a day
        List<int> amount = GameManager.Shop.shoplevel.amountmodifier;
        // A missing or short list falls back: no list gives min 0 and max 0, so no extra visitors.
        int min = At(amount, 0, 0);
        // Integer Random.Range excludes its maximum, hence the + 1. With [1,3] the extra is 1 to
        // 3; a max below min is raised to min, so [4,2] always adds 4.
        float count = GameManager.Shop.appeallevel.dailyvisitors + Random.Range(min, Mathf.Max(min, At(amount, 1, min)) + 1);
        // All flat modifiers are added before any percentage is applied, so 7 visitors with +1 and
        // ×1.5 give (7 + 1) × 1.5 = 12, whatever the order of the events.
        foreach (GameEvent e in GameManager.Game.activeevents)
        {
            count += e.GetCustomerModifier();
        }
        foreach (GameEvent e in GameManager.Game.activeevents)
        {
            count *= e.GetCustomerModifierPercentage();
        }

        spawntimes = new List<float>();
        // A count that rounds to zero or below schedules no customers.
        for (int i = 0; i < Mathf.RoundToInt(count); i++)
        {
            spawntimes.Add(Random.Range(0f, GameManager.Game.timeperday * SPAWN_PART_OF_DAY));
        }
        // Sorted so Update can stop at the first time still in the future.
        spawntimes.Sort();
    }

    public void Update()
    {
        if (GameManager.Shop.IsOpen)
        {
            // timeleft counts down, so 600 - 450 means 150 seconds of the day have passed.
            float elapsed = GameManager.Game.timeperday - GameManager.Game.timeleft;
            // A loop, not a single check, so several times that fell due in one long frame all
            // spawn now.
            while (spawntimes.Count > 0 && spawntimes[0] <= elapsed)
            {
                spawntimes.RemoveAt(0);
                Spawn();
            }
        }
        else if (GameManager.Shop.IsClosing && customers.Count == 0)
        {
            // Reached only while closing with no customer left in the shop.
            GameManager.Shop.SwitchState(Shop.State.Close);
        }
    }

    void Spawn()
    {
        JSONCustomer type = customertypes[Random.Range(0, customertypes.Count)];
        MonoAgent ma = GameObject.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/" + type.prefab), spawnpoint, Quaternion.identity);

        Customer customer = new Customer();
        customer.SetMonoAgent(ma);
        // The identity is shared with earlier visits of the same person, so opinion changes carry
        // over.
        customer.identity = GetIdentity(type.id);
        customer.hud = GameManager.GameUI.customerUI.AssignUI(customer);
        customer.hud.label.text = ProjectUtility.Bold(customer.identity.firstName);

        // Budget modifiers follow the same order as visitor modifiers: all additions first, then
        // all multipliers.
        float budget = type.budget;
        foreach (GameEvent e in GameManager.Game.activeevents)
        {
            budget += e.GetCustomerBudgetModifier();
        }
        foreach (GameEvent e in GameManager.Game.activeevents)
        {
            budget *= e.GetCustomerBudgetModifierPercentage();
        }
        // Shop level: the most items one customer takes
        int wanted = Random.Range(1, Mathf.Max(1, At(GameManager.Shop.shoplevel.stockmodifier, 0, 1)) + 1);

        // The budget is rounded to whole coins only after all modifiers are applied.
        customer.Enter(ProjectUtility.StringToList(type.buy), FavouriteCategory(), Mathf.RoundToInt(budget), wanted);
        customers.Add(customer);
    }

    /// <summary>
    /// Returns fallback whenever list is null or has no entry at index.
    /// </summary>
    static int At(List<int> list, int index, int fallback)
    {
        return list != null && list.Count > index ? list[index] : fallback;
    }

    // The category this customer comes for, drawn from what the shop stocked over the last days
    string FavouriteCategory()
    {
        // The roll is compared against each choice's calculatedweight in turn; the first one above
        // it wins, and null (no favourite) comes back if none is.
        int roll = Random.Range(0, GameManager.Shop.totalweight);
        foreach (WeightedChoice choice in GameManager.Shop.historicalweighted)
        {
            if (roll < choice.calculatedweight) { return choice.id; }
        }
        return null;
    }

    // Regulars: the same people (by customer type) come back and keep their opinion of the shop
    Identity GetIdentity(string type)
    {
        if (!identities.ContainsKey(type))
        {
            // Built once per type from the names whose customerid matches; later calls reuse and
            // pick from the same list.
            identities[type] = names.Where(n => n.customerid == type).Select(n => new Identity { firstName = n.firstname }).ToList();
        }
        List<Identity> people = identities[type];
        // A type with no names gets a single person named after its translated type id.
        if (people.Count == 0)
        {
            people.Add(new Identity { firstName = Translator.Translate(type) });
        }
        // Any person of the type may be drawn, including one already in the shop.
        return people[Random.Range(0, people.Count)];
    }

    public void OnDrawGizmos()
    {
        if (!GameManager.shopIsValid) { return; }
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(spawnpoint, 0.25f);
        Gizmos.DrawLine(spawnpoint, entrypoint);
        foreach (Customer customer in customers)
        {
            Gizmos.DrawLine(entrypoint, customer.transform.position);
        }
    }
}
