/*
 * A timed game event that moves through Leadup, Active and Falloff before ending, and scales
 * price, weight, customer, day-length and budget modifiers along the way. Init copies a JSONEvent
 * row and counts leadup days back from the configured season and day to find the day of the year
 * on which an annual event starts. Start adds the event to GameManager.Game.activeevents,
 * ProcessDayEnd is called once per day to advance the state and a progress fraction, and Done
 * removes the event again. Each modifier getter blends between a neutral value and its target by
 * that progress: 1 for multipliers, 0 for flat amounts.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using Shopkeeper;

[System.Serializable]
public class GameEvent : IEvent
{
	public JSONEvent json;
	private State _state;
	public string id;
	public string type;
	private string _description;
	public Season season;
	public int seasonint;
	public int day;
	public int leadup;
	public int duration;
	public int falloff;
	public int weight;
	public float weightpercentage;
	public string startevent;
	public float computedweight;

	/// <summary>
	/// Guards against starting twice; Done clears it both on this instance and on the same-id entry
	/// in GameManager.Game.events.
	/// </summary>
	protected bool active;

	public int customermodifier;
	public int daylengthmodifier;
	public int customerbudgetmodifier;

	/// <summary>
	/// The int dictionaries hold flat amounts and the float ones hold multipliers; the overloaded
	/// Add methods below choose between them by argument type.
	/// </summary>
	public Dictionary<string, int> itemmodifier = new Dictionary<string, int>();
	public Dictionary<string, float> itemmodifierpercentage = new Dictionary<string, float>();

	public Dictionary<string, int> categorymodifier = new Dictionary<string, int>();
	public Dictionary<string, float> categorymodifierpercentage = new Dictionary<string, float>();

	public Dictionary<string, int> itemweightmodifier = new Dictionary<string, int>();
	public Dictionary<string, float> itemweightmodifierpercentage = new Dictionary<string, float>();

	public Dictionary<string, int> categoryweightmodifier = new Dictionary<string, int>();
	public Dictionary<string, float> categoryweightmodifierpercentage = new Dictionary<string, float>();
	
	public float customermodifierpercentage = 1f;
	public float daylengthmodifierpercentage = 1f;
	public float customerbudgetmodifierpercentage = 1f;

	public int dayspassed = 1;
	public enum State
	{
		None,
		Leadup,
		Active,
		Falloff,
		Done
	}

	public GameEvent() { }
	public GameEvent(JSONEvent e) { Init(e); }

	public State state
	{
		get { return _state; }
		set { _state = value; }
	}
	public string name { get { return Translator.Translate(id); } }
	public string description { get { return Translator.Translate(_description); } }
	public bool IsAnnual { get { return type == "annual"; } }
	public bool IsRandom { get { return type == "random"; } }
	public bool IsEvent { get { return type == "event"; } }
	private int _startseasonint;
	/// <summary>
	/// Wraps one step at either end: -1 becomes Winter and anything past Winter becomes Spring, and
	/// startseason is kept in step. Larger negative values also map to Winter.
	/// </summary>
	public int startseasonint
	{
		get
		{
			return _startseasonint;
		}
		set
		{
			if (value < 0)
			{
				_startseasonint = (int)Shopkeeper.Season.Winter;
			}
			else if (value > (int)Shopkeeper.Season.Winter)
			{
				_startseasonint = (int)Shopkeeper.Season.Spring;
			}
			else
			{
				_startseasonint = value;
			}
			startseason = (Season)_startseasonint;
		}
	}
	public Season startseason;
	public int startday;
	
	private float progress;

	public virtual void Init(JSONEvent e)
	{
		json = e;
		id = e.id;
		_description = e.description;
		type = e.type;
		season = (Season)e.season;
		seasonint = e.season;
		day = e.day;
		leadup = e.leadup;
		duration = e.duration;
		falloff = e.falloff;
		weight = e.weight;
		startevent = e.startevent;

		// When the leadup reaches back past the season's first day, the start falls in the
		// previous season. With D days per season, season 1, day 10 and leadup 3 give startday D +
		// 7, while season 1, day 2 and leadup 5 give startseasonint 0 and startday D - 3.
		if (day - leadup <= 0)
		{
			startseasonint = seasonint - 1;
			// Reads startseasonint back after the setter has wrapped it, so a season 0 event uses
			// Winter's index here.
			startday = (Game.DAYSPERSEASON * startseasonint) + Game.DAYSPERSEASON - (leadup - day);
		}
		else
		{
			startseasonint = seasonint;
			startday = (Game.DAYSPERSEASON * startseasonint) + day - leadup;
		}
	}
	
	public virtual void ShouldStartAnnual()
	{
		// Needs an exact match with dayinyear and does nothing while the event is already active.
		if (!active && GameManager.Game.dayinyear == startday)
		{
			Start();
		}
	}
	/// <summary>
	/// Starts the event unless it is already active, and reports whether it did.
	/// </summary>
	public virtual bool ShouldStart()
	{
		if (!active)
		{
			Start();
			return true;
		}
		return false;
	}
	
	public virtual void Start(bool showgui = false)
	{
		ObjectiveManager.HandleTrigger("eventstart", 1);
		if (IsAnnual)
		{
			ObjectiveManager.HandleTrigger("eventstart_annual", 1);
		}
		else
		{
			ObjectiveManager.HandleTrigger("eventstart_random", 1);
		}
		active = true;
		// With leadup 0 the event goes straight to Active; otherwise ProcessDayEnd moves it on.
		dayspassed = 0;
		if(leadup == 0)
		{
			state = State.Active;
		}
		else
		{
			state = State.Leadup;
		}

		GameManager.Game.activeevents.Add(this);

		if (GameManager.gameUIIsValid)
		{
			GameManager.GameUI.eventsHUD.CreateEvent(id);
		}
	}

	/// <summary>
	/// Loads in an event from data
	/// Used when loading from a save
	/// </summary>
	/// <param name="e">An event</param>
	public virtual void Load(GameEvent e)
	{
		// Copies only dayspassed, active and state from the saved event; progress is not restored
		// here and is recomputed at the next ProcessDayEnd.
		dayspassed = e.dayspassed;
		active = e.active;
		state = e.state;
		if (GameManager.gameUIIsValid)
		{
			GameManager.GameUI.eventsHUD.CreateEvent(e.id);
		}
	}

	/// <summary>
	/// Sets an event to active
	/// </summary>
	public void SetActive()
	{
		active = true;
	}

	/// <summary>
	/// Call every day to process an event
	/// </summary>
	public virtual void ProcessDayEnd()
	{
		// Counted before the checks. With leadup 2 the event stays in Leadup for two day ends and
		// turns Active on the third; with duration 3 it leaves Active on the third day end;
		// falloff uses the same strict check as leadup.
		dayspassed++;
		switch (state)
		{
			case State.Leadup:
				if (dayspassed > leadup)
				{
					state = State.Active;
					dayspassed = 0;
				}
				break;
			case State.Active:
				if (dayspassed >= duration)
				{
					// With no falloff the event ends straight from Active.
					if (falloff == 0)
					{
						Done();
					}
					else
					{
						state = State.Falloff;
						dayspassed = 0;
					}
				}
				break;
			case State.Falloff:
				if (dayspassed > falloff)
				{
					Done();
					return;
				}
				break;
		}

		// Progress runs over days plus one: with leadup 2, Leadup gives 2/3 and then 1, and
		// entering Falloff with falloff 2 gives 1/3 at once because dayspassed was just reset.
		switch (state)
		{
			case State.Leadup:
				progress = ((float)dayspassed + 1) / ((float)leadup + 1);
				break;
			case State.Active:
				progress = 1f;
				break;
			case State.Falloff:
				progress = ((float)dayspassed + 1) / ((float)falloff + 1);
				break;
		}
	}

	public virtual void Done()
	{
		ObjectiveManager.HandleTrigger("eventend", 1);
		active = false;
		// Clears active on the first entry with the same id, which may be a separate instance from
		// this one.
		foreach (GameEvent e in GameManager.Game.events)
		{
			if (id == e.id)
			{
				e.active = false;
				break;
			}
		}
		foreach (GameEvent e in GameManager.Game.activeevents)
		{
			if (e == this)
			{
				// Breaking right after Remove matters: standard .NET collections throw if
				// enumeration continues after they change inside the loop.
				GameManager.Game.activeevents.Remove(this);
				if (GameManager.gameUIIsValid)
				{
					GameManager.GameUI.eventsHUD.RemoveEvent(id);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Returns price modifier as percentage
	/// </summary>
	public virtual float GetItemPriceModifierPercentage(string id)
	{
		// A missing key gives the neutral 1. During Leadup the multiplier climbs from 1 to its
		// target by progress, and during Falloff it returns toward 1; for a target of 1.5 at
		// progress 2/3, Leadup gives about 1.33. None and Done also give 1.
		if (itemmodifierpercentage.ContainsKey(id))
		{
			switch (state)
			{
				case State.Leadup:
					return Mathf.Lerp(1f, itemmodifierpercentage[id], progress);
				case State.Active:
					return itemmodifierpercentage[id];
				case State.Falloff:
					return Mathf.Lerp(itemmodifierpercentage[id], 1f, progress);
				default:
					return 1f;
			}
		}
		return 1f;
	}

	public virtual int GetItemPriceModifier(string id)
	{
		// Flat amounts blend from 0 and are cast to int, which truncates toward zero: a target of
		// 10 gives 3 at progress 1/3 in Leadup and 6 in Falloff.
		if (itemmodifier.ContainsKey(id))
		{
			switch (state)
			{
				case State.Leadup:
					return (int)Mathf.Lerp(0, itemmodifier[id], progress);
				case State.Active:
					return itemmodifier[id];
				case State.Falloff:
					return (int)Mathf.Lerp(itemmodifier[id], 0, progress);
				default:
					return 0;
			}
		}
		return 0;
	}
	/// <summary>
	/// The category and weight getters below follow the same two patterns with their own
	/// dictionaries.
	/// </summary>
	public virtual float GetCategoryPriceModifierPercentage(string category)
	{
		if (categorymodifierpercentage.ContainsKey(category))
		{
			switch (state)
			{
				case State.Leadup:
					return Mathf.Lerp(1f, categorymodifierpercentage[category], progress);
				case State.Active:
					return categorymodifierpercentage[category];
				case State.Falloff:
					return Mathf.Lerp(categorymodifierpercentage[category], 1f, progress);
				default:
					return 1f;
			}
		}
		return 1f;
	}
	public virtual int GetCategoryPriceModifier(string category)
	{
		if (categorymodifier.ContainsKey(category))
		{
			switch (state)
			{
				case State.Leadup:
					return (int)Mathf.Lerp(0, categorymodifier[category], progress);
				case State.Active:
					return categorymodifier[category];
				case State.Falloff:
					return (int)Mathf.Lerp(categorymodifier[category], 0, progress);
				default:
					return 0;
			}
		}
		return 0;
	}

	public virtual float GetItemWeightModifierPercentage(string id)
	{
		if (itemweightmodifierpercentage.ContainsKey(id))
		{
			switch (state)
			{
				case State.Leadup:
					return Mathf.Lerp(1f, itemweightmodifierpercentage[id], progress);
				case State.Active:
					return itemweightmodifierpercentage[id];
				case State.Falloff:
					return Mathf.Lerp(itemweightmodifierpercentage[id], 1f, progress);
				default:
					return 1f;
			}
		}
		return 1f;
	}

	public virtual int GetItemWeightModifier(string id)
	{
		if (itemweightmodifier.ContainsKey(id))
		{
			switch (state)
			{
				case State.Leadup:
					return (int)Mathf.Lerp(0, itemweightmodifier[id], progress);
				case State.Active:
					return itemweightmodifier[id];
				case State.Falloff:
					return (int)Mathf.Lerp(itemweightmodifier[id], 0, progress);
				default:
					return 0;
			}
		}
		return 0;
	}
	public virtual float GetCategoryWeightModifierPercentage(string category)
	{
		if (categoryweightmodifierpercentage.ContainsKey(category))
		{
			switch (state)
			{
				case State.Leadup:
					return Mathf.Lerp(1f, categoryweightmodifierpercentage[category], progress);
				case State.Active:
					return categoryweightmodifierpercentage[category];
				case State.Falloff:
					return Mathf.Lerp(categoryweightmodifierpercentage[category], 1f, progress);
				default:
					return 1f;
			}
		}
		return 1f;
	}
	public virtual int GetCategoryWeightModifier(string category)
	{
		if (categoryweightmodifier.ContainsKey(category))
		{
			switch (state)
			{
				case State.Leadup:
					return (int)Mathf.Lerp(0, categoryweightmodifier[category], progress);
				case State.Active:
					return categoryweightmodifier[category];
				case State.Falloff:
					return (int)Mathf.Lerp(categoryweightmodifier[category], 0, progress);
				default:
					return 0;
			}
		}
		return 0;
	}

	/// <summary>
	/// Unlike the keyed getters these always apply their value, so with the defaults of 1 and 0
	/// they stay neutral until a Set method changes them.
	/// </summary>
	public virtual float GetCustomerModifierPercentage()
	{
		switch (state)
		{
			case State.Leadup:
				return Mathf.Lerp(1f, customermodifierpercentage, progress);
			case State.Active:
				return customermodifierpercentage;
			case State.Falloff:
				return Mathf.Lerp(customermodifierpercentage, 1f, progress);
			default:
				return 1f;
		}
	}
	public virtual int GetCustomerModifier()
	{
		switch (state)
		{
			case State.Leadup:
				return (int)Mathf.Lerp(0, customermodifier, progress);
			case State.Active:
				return customermodifier;
			case State.Falloff:
				return (int)Mathf.Lerp(customermodifier, 0, progress);
			default:
				return 0;
		}
	}
	public virtual float GetDayLengthModifierPercentage()
	{
		switch (state)
		{
			case State.Leadup:
				return Mathf.Lerp(1f, daylengthmodifierpercentage, progress);
			case State.Active:
				return daylengthmodifierpercentage;
			case State.Falloff:
				return Mathf.Lerp(daylengthmodifierpercentage, 1f, progress);
			default:
				return 1f;
		}
	}
	public virtual int GetDayLengthModifier()
	{
		switch (state)
		{
			case State.Leadup:
				return (int)Mathf.Lerp(0, daylengthmodifier, progress);
			case State.Active:
				return daylengthmodifier;
			case State.Falloff:
				return (int)Mathf.Lerp(daylengthmodifier, 0, progress);
			default:
				return 0;
		}
	}
	public virtual float GetCustomerBudgetModifierPercentage()
	{
		switch (state)
		{
			case State.Leadup:
				return Mathf.Lerp(1f, customerbudgetmodifierpercentage, progress);
			case State.Active:
				return customerbudgetmodifierpercentage;
			case State.Falloff:
				return Mathf.Lerp(customerbudgetmodifierpercentage, 1f, progress);
			default:
				return 1f;
		}
	}
	public virtual int GetCustomerBudgetModifier()
	{
		switch (state)
		{
			case State.Leadup:
				return (int)Mathf.Lerp(0, customerbudgetmodifier, progress);
			case State.Active:
				return customerbudgetmodifier;
			case State.Falloff:
				return (int)Mathf.Lerp(customerbudgetmodifier, 0, progress);
			default:
				return 0;
		}
	}

	public GameEvent AsEvent()
	{
		return this;
	}

	/// <summary>
	/// Each Add or Set overload stores an int in the flat field and a float in the percentage
	/// field, replacing any earlier value for that key.
	/// </summary>
	public void AddItemModifier(string id, int mod)
	{
		itemmodifier[id] = mod;
	}
	public void AddItemModifier(string id, float mod)
	{
		itemmodifierpercentage[id] = mod;
	}
	public void AddCategoryModifier(string id, int mod)
	{
		categorymodifier[id] = mod;
	}
	public void AddCategoryModifier(string id, float mod)
	{
		categorymodifierpercentage[id] = mod;
	}
	public void AddItemWeightModifier(string id, int mod)
	{
		itemweightmodifier[id] = mod;
	}
	public void AddItemWeightModifier(string id, float mod)
	{
		itemweightmodifierpercentage[id] = mod;
	}
	public void AddCategoryWeightModifier(string id, int mod)
	{
		categoryweightmodifier[id] = mod;
	}
	public void AddCategoryWeightModifier(string id, float mod)
	{
		categoryweightmodifierpercentage[id] = mod;
	}

	public void SetCustomerModifier(int i)
	{
		customermodifier = i;
	}
	public void SetCustomerModifier(float f)
	{
		customermodifierpercentage = f;
	}
	public void SetDayLengthModifier(int i)
	{
		daylengthmodifier = i;
	}
	public void SetDayLengthModifier(float f)
	{
		daylengthmodifierpercentage = f;
	}
	public void SetCustomerBudgetModifier(int i)
	{
		customerbudgetmodifier = i;
	}
	public void SetCustomerBudgetModifier(float f)
	{
		customerbudgetmodifierpercentage = f;
	}

	private float Linear(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, value);
	}
}

/// <summary>
/// Raw event row; Init reads every property except script, scenario and disable.
/// </summary>
[System.Serializable]
public class JSONEvent
{
	public JSONEvent() { }
    public string id { get; set; }
    public string description { get; set; }
    public string type { get; set; }
    public int season { get; set; }
    public int day { get; set; }
    public int leadup { get; set; }
    public int duration { get; set; }
    public int falloff { get; set; }
    public int weight { get; set; }
    public string script { get; set; }
    public string startevent { get; set; }
    public string scenario { get; set; }
	public string disable { get; set; }
}
