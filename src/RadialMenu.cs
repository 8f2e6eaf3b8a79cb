/*
 * Radial context menu whose buttons RadialLayout arranges around the centre. While it is the
 * active UI, the left stick angle picks a button, and Cancel or Options closes the menu. One
 * button gives a compact centred look, while more buttons give a ring. Nested buttons open a child
 * menu at the parent's position, link parent and child, hide the parent's buttons and shrink each
 * ancestor's background one step further. The menu also shows an experience bar, a crafting
 * progress ring that may roll a quality upgrade, and a RadialPreview, created on first use, that
 * shows furniture prefabs on the Preview layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Events;
using TMPro;

[RequireComponent(typeof(RadialLayout), typeof(GUIOnObject))]
public class RadialMenu : GUIBase
{
	public RadialLayout layout;
	public GUIOnObject followObject;
	public GUIRadialButton buttonPrefab;
	public Canvas canvas;
	public TMP_Text label;

	private int showExperienceHash = Animator.StringToHash("ShowExperience");
	private int showCraftingProgressHash = Animator.StringToHash("ShowCraftingProgress");
	private int luckyCraftSmallID = Animator.StringToHash("ItemUpgradedSmall");
	private int luckyCraftLargeID = Animator.StringToHash("ItemUpgradedLarge");

	public RadialMenu parentRadialMenu;
	public RadialMenu childRadialMenu;

	public List<GUIRadialButton> buttons;
	
	[Header("Background")]
	public Image background;
	public Sprite[] bgGraphics;
	public CircleRaycastMask circleRaycastMask;

	[Header("Nesting Animation")]
	public float nestingScaleFactor;
	public float nestingAnimSpeed;
	public AnimationCurve nestingAnimCurve;
	public Coroutine nestingRoutine;

	/// <summary>
	/// Single centres one button; Multiple places the buttons on a ring.
	/// </summary>
	enum ButtonMode { Single, Multiple };

	private ButtonMode buttonMode;
	/// <summary>
	/// Index into buttons of the stick selection, or -1 after the stick is released.
	/// </summary>
	private int selected = 0;

	[Header("Crafting")]
	public RadialCraftingCost craftingCost;
	public Transform craftingProgressTransform;
	public bool pauseCrafting = false;
	public Image craftingProgress;
	public Image luckyCraft;
	public Coroutine craftRoutine;
	
	[Header("Experience")]
	public GameObject experienceGO;
	public Image experienceBar;
	public float expTransitionDuration = 1;
	public Animator animator;
	public Coroutine expRoutine;
	public AnimationCurve expTransitionCurve;

	private RadialPreview _preview;
	[Header("Preview")]
	public RadialPreview previewPrefab;

	/// <summary>
	/// With no buttons yet, no mode is applied here; Update picks one once buttons exist.
	/// </summary>
	private void Start()
	{
		if(buttons.Count == 1) { SetButtonMode(ButtonMode.Single); }
		else if(buttons.Count > 1) { SetButtonMode(ButtonMode.Multiple); }

        foreach (var button in buttons)
        {
            // Every button writes to this menu's shared label.
            button.label = label;
        }
	}

	public void Update()
	{
		// The mode is checked again every frame because buttons can be added after Start;
		// SwitchButtonMode acts only when the mode changes.
		if(GameManager.GameUI.IsActiveUI(this))
		{
            if (buttons.Count == 1) { SwitchButtonMode(ButtonMode.Single); }
            else if (buttons.Count > 1)
            {
                SwitchButtonMode(ButtonMode.Multiple);

                // Release is checked first, so letting go of the stick clears the selection rather
                // than selecting again.
                if (App.Input.LeftStick_WasReleased())
                {
                    Use(false);
                }
                else if (App.Input.LeftStick_HasChanged())
                {
                    Use(true);
                }
            }

            if (App.Input.Cancel_Up())
            {
                Close();
            }

            if (App.Input.Options_Up())
            {
                Close();
            }
        }
	}

	/// <summary>
	/// Controls what happens if the stick changes direction
	/// </summary>
	private void Use(bool dir)
	{
		if(dir) 
		{
			// Sectors are shifted by half their size. With four buttons the sector is 90: a stick
			// angle of 100 gives (100 - 45) / 90 = 0.61, so index 0, and 200 gives 155 / 90 =
			// 1.72, so index 1.
			float sectorSize = 360f / buttons.Count;
			selected = Mathf.FloorToInt(ProjectUtility.ModuloWrap((App.Input.LeftStick_Angle()) - (sectorSize / 2), 360) / sectorSize);

			EventSystem.current.SetSelectedGameObject(buttons[selected].gameObject);
			layout.CalculateRadial();
		}
		else
		{
			EventSystem.current.SetSelectedGameObject(null);
			selected = -1;
			layout.CalculateRadial();
		}
	}

	private void SwitchButtonMode(ButtonMode mode)
	{
		if(buttonMode != mode) { SetButtonMode(mode); }
	}

	/// <summary>
	/// Single reads buttons[0], and each mode reads bgGraphics[0] or bgGraphics[1], so those
	/// entries must exist.
	/// </summary>
	private void SetButtonMode(ButtonMode mode)
	{
		switch(mode)
		{
			case ButtonMode.Single:				
				circleRaycastMask.radius = 69;
				background.sprite = bgGraphics[0];
				selected = 0;
				// Distance 0 puts the lone button in the centre, and the label moves below it.
				layout.distance = 0;
				label.rectTransform.localPosition = new Vector3(0, -36, 0);
               // Only device (controller) input preselects the button.
               if (App.Input.InputType() == InControl.BindingSourceType.DeviceBindingSource) { EventSystem.current.SetSelectedGameObject(buttons[selected].gameObject); }

               craftingProgressTransform.localScale = new Vector3(0.65f, 0.65f, 1);
               layout.CalculateRadial();
               break;
			case ButtonMode.Multiple:
				circleRaycastMask.radius = 112;
				background.sprite = bgGraphics[1];
				layout.distance = 88;
				label.rectTransform.localPosition = Vector3.zero;

               craftingProgressTransform.localScale = new Vector3(1.02f, 1.02f, 1);
               // Clears any selection and lays the ring out again.
               Use(false);
				break;
		}

		buttonMode = mode;
	}

	/// <summary>
	/// The closing listeners are added after action, so action runs first. Then the menu that owns
	/// the button and each of its parents are closed, and finally this menu.
	/// </summary>
	public GUIRadialButton CreateButton(string buttonLabel, UnityAction action, Sprite sprite = null, int number = 0, Shopkeeper.Quality quality = Shopkeeper.Quality.Normal, bool closeOnClick = true, bool qualityOutline = false)
	{
		var button = Instantiate(buttonPrefab, layout.transform);
		button.description = buttonLabel;
		button.radialMenu = this;
		button.AddSprite(sprite);
		button.AddNumber(number);
		button.AddQuality(quality);
		button.outline.enabled = qualityOutline;
		// The number badge is shown only for positive counts.
		button.number.gameObject.SetActive(number > 0);

		button.onClick.AddListener(action);
		if(closeOnClick)
		{
			button.onClick.AddListener(() => {
				if(button.radialMenu != null)
				{
					var rm = button.radialMenu;
					while(rm != null)
					{
						// The parent is read before Close so the walk carries on up the chain.
						var temp = rm.parentRadialMenu;
						rm.Close();
						rm = temp;
					}
				}
			});			
			button.onClick.AddListener(() => Close());
		}

		buttons.Add(button);

		layout.CalculateRadial();

		return button;
	}

	/// <summary>
	/// Works like CreateButton without the extra visuals, always closes on click, and also stores
	/// action on the button.
	/// </summary>
	public GUIRadialButton CreateSimpleButton(string buttonLabel, UnityAction action)
	{
		var button = Instantiate(buttonPrefab, layout.transform);
		button.description = buttonLabel;
		button.radialMenu = this;
		button.action = action;

		button.onClick.AddListener(action);
		button.onClick.AddListener(() => {
			if(button.radialMenu != null)
			{
				var rm = button.radialMenu;
				while(rm != null)
				{
					var temp = rm.parentRadialMenu;
					rm.Close();
					rm = temp;
				}
			}
		});			
		button.onClick.AddListener(() => Close());

		buttons.Add(button);

		layout.CalculateRadial();

		return button;
	}

	/// <summary>
	/// The child menu is built on click, but topMenu is fixed now as the first RadialMenu in
	/// uiList; First throws if there is none.
	/// </summary>
	public GUIRadialButton NestedRadialButton(string buttonLabel, List<GUIButtonConstructor> guibuttons, Sprite sprite = null)
	{
		var button = Instantiate(buttonPrefab, layout.transform);
		button.description = buttonLabel;
		if(sprite != null) { button.graphic.sprite = sprite; }

		RadialMenu topMenu = GameManager.GameUI.uiList.OfType<RadialMenu>().First();

		UnityAction action = () => {
			RadialMenu menu = GameManager.GameUI.CreateRadial(null);
			// MoveTowards with a maximum distance of 0 returns its start, so the child sits on
			// topMenu's position.
			menu.transform.position = Vector3.MoveTowards(topMenu.transform.position, button.transform.position, 0);

			menu.canvas.overrideSorting = true;
			// The sorting order equals the number of open radial menus, so the new menu draws
			// above the others.
			menu.canvas.sortingOrder = GameManager.GameUI.uiList.OfType<RadialMenu>().Count();

			menu.parentRadialMenu = topMenu;
			topMenu.childRadialMenu = menu;
			foreach(var topButton in topMenu.buttons) 
			{
				topButton.gameObject.SetActive(false);			
			}
			StartAnimateBackground(topMenu);
			topMenu.label.text = string.Empty;

			for(int i = 0; i < guibuttons.Count; i++)
			{
				GUIRadialButton newbutton = null;
				if(guibuttons[i].opensRadial)
				{
					// Nested entries recurse and create buttons that open their own child menus.
					newbutton = menu.NestedRadialButton(guibuttons[i].buttonName, guibuttons[i].guibuttons);
					newbutton.radialMenu = menu;
				}
				else
				{
					newbutton = menu.CreateButton(guibuttons[i].buttonName, guibuttons[i].action, guibuttons[i].sprite, guibuttons[i].number, guibuttons[i].quality, guibuttons[i].closeOnClick, guibuttons[i].qualityOutline);
					newbutton.radialMenu = menu;
				}
				if(guibuttons[i].sprite != null)
				{
					newbutton.graphic.sprite = guibuttons[i].sprite; 
				}

				// Copies i because the lambdas below capture it, and a for loop's counter is
				// shared across iterations.
				int index = i;

				switch (guibuttons[i].mode)
				{
					case RadialPreview.Mode.Floor:
						newbutton.onSelect += () => menu.preview.PreviewObject(guibuttons[index].furniture.prefab);
						newbutton.onDeselect += () => menu.preview.PreviewObject(null);
						break;
					case RadialPreview.Mode.Wall:
						// Pillars use the "wall" entry named by the id's part before its first
						// underscore plus "_support0", so "stone_gate" gives "stone_support0".
						// Entrances space the pillars 2 units apart instead of 1.
						newbutton.onSelect += () => menu.preview.PreviewObject(guibuttons[index].furniture.prefab, RadialPreview.Mode.Wall).AddPillars(GameManager.Game.Furniture["wall"][guibuttons[index].furniture.id.Split('_')[0] + "_support0"].prefab);
						newbutton.onDeselect += () => menu.preview.PreviewObject(null);
						break;
					case RadialPreview.Mode.Entrance:
						newbutton.onSelect += () => menu.preview.PreviewObject(guibuttons[index].furniture.prefab, RadialPreview.Mode.Entrance).AddPillars(GameManager.Game.Furniture["wall"][guibuttons[index].furniture.id.Split('_')[0] + "_support0"].prefab, 2);
						newbutton.onDeselect += () => menu.preview.PreviewObject(null);
						break;
				}
			}
		};

		button.onClick.AddListener(action);

		buttons.Add(button);

		layout.CalculateRadial();

		return button;
	}

	/// <summary>
	/// Walks from menu up its parents, with each one shrinking one step more: with a factor of 0.1,
	/// menu goes from 1 to 0.9 and its parent from 0.9 to 0.8. Each coroutine runs on that ancestor
	/// but uses this menu's curve and speed.
	/// </summary>
	private void StartAnimateBackground(RadialMenu menu)
	{
		RadialMenu rm = menu;
		float from = 1;
		while(rm != null)
		{
			if(rm.nestingRoutine != null) { rm.StopCoroutine(rm.nestingRoutine); }
			rm.nestingRoutine = rm.StartCoroutine(AnimateBackgroud(from, from - nestingScaleFactor, rm.background.transform));

			from = from - nestingScaleFactor;
			rm = rm.parentRadialMenu;
		}
		
	}

	/// <summary>
	/// LerpUnclamped lets the curve overshoot. The loop takes nestingAnimSpeed seconds of scaled
	/// time, then snaps to the target.
	/// </summary>
	private IEnumerator AnimateBackgroud(float source, float target, Transform trans)
	{
		Vector3 from = new Vector3(source, source, 1);
		Vector3 to = new Vector3(target, target, 1);
		float t = 0;
		while(t < 1)
		{
			trans.localScale = Vector3.LerpUnclamped(from, to, nestingAnimCurve.Evaluate(t));
			t += Time.deltaTime / nestingAnimSpeed;
			yield return null;
		}
		trans.localScale = to;
	}

	public override void FocusUI()
	{
		base.FocusUI();

		// Only the first active objective is checked: buttons are shown again unless its id
		// contains "tutorial", and with no objectives they are left as they are.
		foreach(var objective in GameManager.Game.activeobjectives)
		{
			if(((Objective)objective).id.Contains("tutorial")) { break; }

			foreach(var button in buttons)
			{
				button.gameObject.SetActive(true);		
			}
			break;		
		}	
		background.transform.localScale = Vector3.one;


		if(nestingRoutine != null) { StopCoroutine(nestingRoutine); }
		// Its own background returns to 1, while the ancestors, starting from the parent, animate
		// one step smaller.
		StartAnimateBackground(parentRadialMenu);

		// A lone button gets focus; otherwise the menu itself holds it until the stick selects a
		// button.
		EventSystem.current.SetSelectedGameObject(buttons.Count == 1 ? buttons[0].gameObject : gameObject);
	}

	public override void UnFocusUI()
	{
		base.UnFocusUI();

		// Checks the field first so the preview getter does not create a preview just to clear it.
		if(_preview != null) { preview.PreviewObject(null); }
	}

	/// <summary>
	/// Shows the experience bar.
	/// </summary>
	public void ShowExperience(bool dir)
	{
		animator.SetBool(showExperienceHash, dir);
	}

	/// <summary>
	/// Shows the crafting progress.
	/// </summary>
	public void ShowCraftingExperience(bool dir)
	{
		animator.SetBool(showCraftingProgressHash, dir);
	}

	public void SetExperience(float xpBefore, float xpAfter)
	{
		if(expRoutine != null) {StopCoroutine(expRoutine);}
		expRoutine = StartCoroutine(ExperienceTransition(xpBefore, xpAfter, expTransitionDuration));
	}

	private IEnumerator ExperienceTransition(float from, float to, float duration)
	{
		float t = 0;
		while(t < 1f)
		{
			// The integer part is read as a level and the fraction as progress, so the bar wraps:
			// going from 1.8 to 2.3, it fills from 0.8 to nearly 1, then from 0 to 0.3.
			experienceBar.fillAmount = Mathf.LerpUnclamped(from, to, expTransitionCurve.Evaluate(t)) % 1f;
			t += Time.deltaTime / duration;
			yield return null;
		}
		experienceBar.fillAmount = to % 1f;
		
		// The colour index is the integer part of the target, clamped to the highest Quality
		// value, so 2.3 picks quality 2.
		experienceBar.color = ColorPalette.Quality[(Shopkeeper.Quality)(int)Mathf.Clamp(to, 0, (int)System.Enum.GetValues(typeof(Shopkeeper.Quality)).Cast<Shopkeeper.Quality>().Max())];
		expRoutine = null;
	}

	/// <summary>
	/// Both overloads ignore requests while a craft runs, and craftRoutine is cleared when the
	/// coroutine ends.
	/// </summary>
	public void Craft(float duration, string label, UnityAction callback = null)
	{
		if(craftRoutine == null)
		{
			craftRoutine = StartCoroutine(CraftProgress(duration, label, callback));
		}
	}
	public void Craft(float duration = 1, Item item = null, UnityAction callback = null)
	{
		if(craftRoutine == null)
		{
			craftRoutine = StartCoroutine(CraftProgress(duration, item, callback));
		}
	}

	/// <summary>
	/// Fills the ring from 0 to a quarter along the curve over duration seconds of unscaled time; t
	/// stands still while pauseCrafting is set.
	/// </summary>
	private IEnumerator CraftProgress(float duration, Item item = null, UnityAction callback = null)
	{
		craftingProgress.fillAmount = 0;

		float t = 0;
        while (t < 1)
        {
            if(!pauseCrafting)
            {
                craftingProgress.fillAmount = Mathf.Lerp(0, 0.25f, expTransitionCurve.Evaluate(t));
                t += Time.unscaledDeltaTime / duration;
            }
			yield return null;
		}

		craftingProgress.fillAmount = 0;

		Shopkeeper.Quality currentquality = GameManager.Shop.GetCraftableQuality(item);
		if((int)GameManager.Shop.GetCraftableQuality(item) < (int)Shopkeeper.Quality.Perfect)
		{
		    // The chance is in percent, 4 minus half the quality value, so a value of 2 gives 3%.
		    // Perfect never upgrades.
		    float chance = 4 - ((float)currentquality / 2);
			if(Random.Range(0f, 100f) < chance)
			{
				switch (buttonMode)
				{
					case ButtonMode.Single:
						animator.SetTrigger(luckyCraftSmallID);
						break;
					case ButtonMode.Multiple:
						animator.SetTrigger(luckyCraftLargeID);
						break;
				}
				currentquality = currentquality + 1;

				luckyCraft.color = ColorPalette.Quality[currentquality];
				craftingCost.luckyResult.anim.SetTrigger("Pulse");

				GameManager.GameUI.notification.ItemUpgraded(currentquality);
				App.Audio.ItemUpgraded();
				Debug.Log("Crafted a higher quality!");
			}
			else
			{
				craftingCost.normalResult.anim.SetTrigger("Pulse");
			}
		}
		else
		{
			craftingCost.normalResult.anim.SetTrigger("Pulse");
		}

		// Forge items go to the anvil GUI; all other items go straight into the shop at the rolled
		// quality.
		if(item.craftingstation == "forge") { GameManager.GameUI.OpenAnvilGameGUI().itemToCraft = item.DeepCopy(currentquality); }
		else { GameManager.Shop.AddItem(item.DeepCopy(currentquality)); }

		if(callback != null) { callback.Invoke(); }

		craftRoutine = null;
	}
	/// <summary>
	/// The label overload runs the same progress ring with no item or quality roll, then only
	/// invokes the callback.
	/// </summary>
	private IEnumerator CraftProgress(float duration, string labelString, UnityAction callback = null)
	{
		craftingProgress.fillAmount = 0;

		float t = 0;
		while (t < 1)
		{
            if(!pauseCrafting)
            {
                craftingProgress.fillAmount = Mathf.Lerp(0, 0.25f, expTransitionCurve.Evaluate(t));
                t += Time.unscaledDeltaTime / duration;
            }
			yield return null;
		}

		craftingProgress.fillAmount = 0;

		if(callback != null) { callback.Invoke(); }

		craftRoutine = null;
	}

	/// <summary>
	/// The preview is created on first use at sibling index 0, so it draws beneath the menu's other
	/// children.
	/// </summary>
	public RadialPreview preview 
	{ 
		get 
		{ 
			if(_preview == null) 
			{ 
				_preview = Instantiate(previewPrefab, transform, false);
				_preview.transform.SetSiblingIndex(0); // Bottom layer
			}
			return _preview; 
		} 
	}
}

public class RadialPreview : MonoBehaviour
{
	public enum Mode { None, Floor, Wall, Entrance }

	private GameObject obj;
	private GameObject[] pillars = new GameObject[0];

	public GameObject rawImage;
	public Transform floorContainer;
	public Transform wallContainer;
	public Transform entranceContainer;
	private Mode mode;

	/// <summary>
	/// Destroys the previous object and pillars first. A null object hides the raw image and
	/// returns null. Otherwise the prefab is placed in the container for the mode, its renderers
	/// move to the Preview layer, and this is returned so AddPillars can chain.
	/// </summary>
	public RadialPreview PreviewObject(GameObject obj, Mode mode = Mode.Floor)
	{
		rawImage.SetActive(obj != null);

		if(this.obj != null) 
		{ 
			Destroy(this.obj); 
		}
		foreach(var pillar  in pillars)
		{
			if(pillar != null) { Destroy(pillar); }
		}

		if(obj == null) { return null; }

		switch (mode)
		{
			case Mode.Floor:
				this.obj = Instantiate(obj, floorContainer, false);
				break;
            case Mode.Wall:
				this.obj = Instantiate(obj, wallContainer, false);
				break;
            case Mode.Entrance:
				this.obj = Instantiate(obj, entranceContainer, false);
				break;
		}		

		var layer = LayerMask.NameToLayer("Preview");
		var renderer = this.obj.GetComponentsInChildren<Renderer>();
		for(int i = 0; i < renderer.Length; i++)
		{
			renderer[i].gameObject.layer = layer;
		}	

		floorContainer.parent.gameObject.SetActive(true);

		return this;
	}

	/// <summary>
	/// Needs an object placed by PreviewObject. A spacing of 1 uses the wall container and any
	/// other value the entrance container; the first pillar takes the object's position and the
	/// second sits spacing units to its right.
	/// </summary>
	public void AddPillars(GameObject obj, float spacing = 1)
	{
		var parent = spacing == 1 ? wallContainer : entranceContainer;
		pillars = new GameObject[] {

			Instantiate(obj, parent, false),
			Instantiate(obj, parent, false)
		};

		pillars[0].transform.localPosition = this.obj.transform.localPosition;
		pillars[1].transform.localPosition = this.obj.transform.localPosition + (Vector3.right * spacing);

		var layer = LayerMask.NameToLayer("Preview");
		foreach(var pillar in pillars)
		{
			var renderer = pillar.GetComponentsInChildren<Renderer>();
			for(int i = 0; i < renderer.Length; i++)
			{
				renderer[i].gameObject.layer = layer;
			}	
		}
	}
}
