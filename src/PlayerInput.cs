/*
 * Wraps an InControl action set behind flat query methods for sticks, buttons, mouse and camera
 * orbit. Construction runs Init, which creates the PlayerActions set, binds keys, mouse and pad
 * controls to its actions, routes Cinemachine's axis lookup to GetAxisCustom, and then applies the
 * keyboard layout saved in options. The device type of the latest input arrives through the
 * OnLastInputTypeChanged event and is cached in inputType for InputType, IsController and IsMouse,
 * while CamOrbit and GetAxisCustom read actions.LastInputType directly. Most public methods
 * forward one property of one action for the current frame.
 */
using UnityEngine;
using InControl;
using Cinemachine;

public class PlayerInput : IPlayerInput
{

    /// <summary>
    /// Action set built in Init; every wrapper reads from it, so Init has to have run before any
    /// query, which the constructor ensures.
    /// </summary>
    PlayerActions actions;

    /// <summary>
    /// Cached device type, written only through SetInputType, which the action set's change event
    /// calls; read by InputType, IsController and IsMouse.
    /// </summary>
    BindingSourceType inputType;

    /// <summary>
    /// While true, CamOrbit returns 0; set through BlockCameraOrbit.
    /// </summary>
    bool blockOrbit = false;

    /// <summary>
    /// Read at the end of GetAxisCustom: false negates the orbit value, true passes it through
    /// unchanged.
    /// </summary>
    public bool invertOrbit = false;

    private float baseOrbitSpeedController = 50f;
    /// <summary>
    /// Effective speed is base * 2 * modifier; with the defaults 50 * 2 * 0.5 = 50, and modifier 1
    /// would give 100.
    /// </summary>
    public float orbitSpeedController
    {
        get
        {
            return baseOrbitSpeedController * 2 * modifier;
        }
    }

    /// <summary>
    /// Scale shared by both orbit speeds; because the getters multiply by 2, the default 0.5 leaves
    /// each speed equal to its base value.
    /// </summary>
    public float modifier = 0.5f;

    private float baseOrbitSpeedMouse = 50f;
    /// <summary>
    /// Same formula as the controller speed but from its own base value, so changing one base
    /// leaves the other device's speed alone.
    /// </summary>
    public float orbitSpeedMouse
    {
        get
        {
            return baseOrbitSpeedMouse * 2 * modifier;
        }
    }

	public PlayerInput()
	{
		Init();
	}

    /// <summary>
    /// Times of the last Alternate press and release, stamped only when Alternate_Down and
    /// Alternate_Up are called; Alternate_Tapped compares them.
    /// </summary>
    float alternateDownTimeStamp = 0;
    float alternateUpTimeStamp = 0;
    /// <summary>
    /// Largest press-to-release gap, in seconds of Time.time, that still counts as a tap.
    /// </summary>
    float tapThreshold = 0.2f;

    public void Init()
	{
		actions = new PlayerActions();

        // Keeps inputType in step with whichever kind of binding produced the latest input.
        actions.OnLastInputTypeChanged += SetInputType;

        // LS_Left and LS_Up get only arrow and stick bindings here; their letter keys depend on
        // the layout and are added by SetKeyboardLayout at the end of Init.
        actions.LS_Left.AddDefaultBinding(Key.LeftArrow);
        actions.LS_Left.AddDefaultBinding(InputControlType.LeftStickLeft);

        // D and S sit in the same place on QWERTY and AZERTY keyboards, so right and down bind
        // their letters directly.
        actions.LS_Right.AddDefaultBinding(Key.D);
        actions.LS_Right.AddDefaultBinding(Key.RightArrow);
        actions.LS_Right.AddDefaultBinding(InputControlType.LeftStickRight);

        actions.LS_Up.AddDefaultBinding(Key.UpArrow);
        actions.LS_Up.AddDefaultBinding(InputControlType.LeftStickUp);

        actions.LS_Down.AddDefaultBinding(Key.S);
        actions.LS_Down.AddDefaultBinding(Key.DownArrow);
        actions.LS_Down.AddDefaultBinding(InputControlType.LeftStickDown);

        // The right stick has pad bindings only; mouse orbit is read separately in CamOrbit.
        actions.RS_Left.AddDefaultBinding(InputControlType.RightStickLeft);
        actions.RS_Right.AddDefaultBinding(InputControlType.RightStickRight);
        actions.RS_Up.AddDefaultBinding(InputControlType.RightStickUp);
        actions.RS_Down.AddDefaultBinding(InputControlType.RightStickDown);

        actions.LS_Button.AddDefaultBinding(InputControlType.LeftStickButton);
        actions.RS_Button.AddDefaultBinding(InputControlType.RightStickButton);

        // Interact and LeftMouseButton share the left mouse button, and Alternate and
        // RightMouseButton share the right one, so one click sets two actions.
        actions.Interact.AddDefaultBinding(InControl.Mouse.LeftButton);
        actions.Interact.AddDefaultBinding(InputControlType.Action1);
        actions.Cancel.AddDefaultBinding(Key.Escape);
        actions.Cancel.AddDefaultBinding(InputControlType.Action2);
        actions.Alternate.AddDefaultBinding(InControl.Mouse.RightButton);
        actions.Alternate.AddDefaultBinding(InputControlType.Action3);
        // Tab drives both Options and Tab, and Escape drives both Cancel and Menu, so one key
        // press sets two actions.
        actions.Options.AddDefaultBinding(Key.Tab);
        actions.Options.AddDefaultBinding(InputControlType.Action4);
        actions.Tab.AddDefaultBinding(Key.Tab);
        actions.Menu.AddDefaultBinding(Key.Escape);
        actions.Menu.AddDefaultBinding(InputControlType.Command);

        actions.LeftMouseButton.AddDefaultBinding(InControl.Mouse.LeftButton);
        actions.MiddleMouseButton.AddDefaultBinding(InControl.Mouse.MiddleButton);
        actions.RightMouseButton.AddDefaultBinding(InControl.Mouse.RightButton);

        // These feed the Mouse two-axis action built in PlayerActions; positive mouse Y maps to
        // MouseUp.
        actions.MouseLeft.AddDefaultBinding(InControl.Mouse.NegativeX);
        actions.MouseRight.AddDefaultBinding(InControl.Mouse.PositiveX);
        actions.MouseUp.AddDefaultBinding(InControl.Mouse.PositiveY);
        actions.MouseDown.AddDefaultBinding(InControl.Mouse.NegativeY);
        // Scroll bindings feed MouseScroll, with scroll down as its negative side.
        actions.MouseScrollUp.AddDefaultBinding(InControl.Mouse.PositiveScrollWheel);
        actions.MouseScrollDown.AddDefaultBinding(InControl.Mouse.NegativeScrollWheel);

        // Q and E also bind CamOrbitLeft and CamOrbitRight below, so on keyboard one key sets both
        // a bumper and an orbit action; SetKeyboardLayout moves the Q bindings to A for AZERTY.
        actions.LeftBumper.AddDefaultBinding(InputControlType.LeftBumper);
        actions.LeftBumper.AddDefaultBinding(Key.Q);
        actions.RightBumper.AddDefaultBinding(InputControlType.RightBumper);
        actions.RightBumper.AddDefaultBinding(Key.E);
        actions.LeftTrigger.AddDefaultBinding(InputControlType.LeftTrigger);
        actions.RightTrigger.AddDefaultBinding(InputControlType.RightTrigger);
        actions.DPadLeft.AddDefaultBinding(InputControlType.DPadLeft);
        actions.DPadRight.AddDefaultBinding(InputControlType.DPadRight);
        actions.DPadUp.AddDefaultBinding(InputControlType.DPadUp);
        actions.DPadDown.AddDefaultBinding(InputControlType.DPadDown);

        // Snap shares the right bumper and Clone the left bumper with the bumper actions, so a pad
        // bumper press sets both.
        actions.Snap.AddDefaultBinding(Key.LeftControl);
        actions.Snap.AddDefaultBinding(InputControlType.RightBumper);

        actions.Clone.AddDefaultBinding(Key.LeftShift);
        actions.Clone.AddDefaultBinding(InputControlType.LeftBumper);

        actions.CamOrbitLeft.AddDefaultBinding(Key.Q);
        actions.CamOrbitRight.AddDefaultBinding(Key.E);

        // From here on Cinemachine axis reads go through GetAxisCustom on this instance.
        SetCameraOrbitInputAxis();

        // The saved string picks the letter bindings; any value other than "azerty", null
        // included, takes the QWERTY branch.
        string selectedLayout = App.Options.LoadString("keyboard");
        SetKeyboardLayout(selectedLayout);
    }

    /// <summary>
    /// Each branch adds its layout's keys and removes the other layout's, so calling it again at
    /// runtime swaps layouts rather than leaving both active. Example: "azerty" binds Z to up and Q
    /// to left, moves CamOrbitLeft and LeftBumper from Q to A, and drops W and A from movement.
    /// </summary>
    public void SetKeyboardLayout(string layout)
    {
        switch (layout)
        {
            case "azerty":
                actions.LS_Up.AddDefaultBinding(Key.Z);
                actions.LS_Left.AddDefaultBinding(Key.Q);
                actions.CamOrbitLeft.AddDefaultBinding(Key.A);
                actions.LeftBumper.AddDefaultBinding(Key.A);
                actions.LS_Up.RemoveBinding(new KeyBindingSource(Key.W));
                actions.LS_Left.RemoveBinding(new KeyBindingSource(Key.A));
                actions.CamOrbitLeft.RemoveBinding(new KeyBindingSource(Key.Q));
                actions.LeftBumper.RemoveBinding(new KeyBindingSource(Key.Q));
                break;
            case "qwerty":
            default:
                actions.LS_Up.AddDefaultBinding(Key.W);
                actions.LS_Left.AddDefaultBinding(Key.A);
                actions.CamOrbitLeft.AddDefaultBinding(Key.Q);
                actions.LeftBumper.AddDefaultBinding(Key.Q);
                actions.LS_Up.RemoveBinding(new KeyBindingSource(Key.Z));
                actions.LS_Left.RemoveBinding(new KeyBindingSource(Key.Q));
                actions.CamOrbitLeft.RemoveBinding(new KeyBindingSource(Key.A));
                actions.LeftBumper.RemoveBinding(new KeyBindingSource(Key.A));
                break;
        }
    }

    /// <summary>
    /// Returns the live action set, so binding changes made through it affect every wrapper here.
    /// </summary>
    public PlayerActions GetPlayerAction()
    {
        return actions;
    }

    /// <summary>
    /// Handler for OnLastInputTypeChanged; calling it directly also overwrites the cached type
    /// until the next event.
    /// </summary>
    public void SetInputType(BindingSourceType inputType)
    {
        this.inputType = inputType;
    }

    public BindingSourceType InputType()
    {
        return inputType;
    }

    // WRAPPERS

    public PlayerTwoAxisAction LeftStick()
    {
        return actions.LeftStick;
    }

    /// <summary>
    /// The LeftStick wrappers read the composite of LS_Left, LS_Right, LS_Down and LS_Up, so arrow
    /// and letter keys drive the same values as the pad stick.
    /// </summary>
    public Vector2 LeftStick_Value()
    {
        return actions.LeftStick.Value;
    }

	public bool LeftStick_IsPressed()
    {
        return actions.LeftStick.IsPressed;
    }

    public bool LeftStick_WasPressed()
    {
        return actions.LeftStick.WasPressed;
    }

    public bool LeftStick_WasReleased()
    {
        return actions.LeftStick.WasReleased;
    }

	public bool LeftStick_HasChanged()
    {
        return actions.LeftStick.HasChanged;
    }

    public float LeftStick_Angle()
    {
        return actions.LeftStick.Angle;
    }

    public float LeftStickX()
    {
        return actions.LeftStick.X;
    }

    public float LeftStickY()
    {
        return actions.LeftStick.Y;
    }

	public PlayerTwoAxisAction RightStick()
    {
        return actions.RightStick;
    }

    /// <summary>
    /// Right stick values come from pad bindings only, so they stay at rest under keyboard and
    /// mouse.
    /// </summary>
    public Vector2 RightStick_Value()
    {
        return actions.RightStick.Value;
    }

	public bool RightStick_IsPressed()
    {
        return actions.RightStick.IsPressed;
    }

    public bool RightStick_WasPressed()
    {
        return actions.RightStick.WasPressed;
    }

    public bool RightStick_WasReleased()
    {
        return actions.RightStick.WasReleased;
    }

	public bool RightStick_HasChanged()
    {
        return actions.RightStick.HasChanged;
    }

    public float RightStick_Angle()
    {
        return actions.RightStick.Angle;
    }

    public float RightStickX()
    {
        return actions.RightStick.X;
    }

    public float RightStickY()
    {
        return actions.RightStick.Y;
    }

	/// <summary>
	/// Buttons map Value to the action's value, Up to WasReleased, Down to WasPressed and Hold to
	/// WasRepeated, which is InControl's repeat signal rather than IsPressed.
	/// </summary>
	public float Interact_Value()
    {
        return actions.Interact.Value;
    }

	public bool Interact_Up()
    {
        return actions.Interact.WasReleased;
    }

	public bool Interact_Down()
    {
        return actions.Interact.WasPressed;
    }

	public bool Interact_Hold()
    {
        return actions.Interact.WasRepeated;
    }

	public float Cancel_Value()
    {
        return actions.Cancel.Value;
    }

	public bool Cancel_Up()
    {
        return actions.Cancel.WasReleased;
    }

	public bool Cancel_Down()
    {
        return actions.Cancel.WasPressed;
    }

	public bool Cancel_Hold()
    {
        return actions.Cancel.WasRepeated;
    }

	public float Alternate_Value()
    {
        return actions.Alternate.Value;
    }

	/// <summary>
	/// Stamps the release time before returning, so Alternate_Tapped sees this release only if this
	/// method ran earlier in the same frame.
	/// </summary>
	public bool Alternate_Up()
    {
        if (actions.Alternate.WasReleased) { alternateUpTimeStamp = Time.time; }
        return actions.Alternate.WasReleased;
    }

	public bool Alternate_Down()
    {
        // Press time is stamped only on the frame this method is called while the press happens.
        if (actions.Alternate.WasPressed) { alternateDownTimeStamp = Time.time; }
        return actions.Alternate.WasPressed;
    }

    public bool Alternate_Hold()
    {
        return actions.Alternate.WasRepeated;
    }

    /// <summary>
    /// True on the release frame when the stamped gap is under 0.2 s: down at 3.00 and up at 3.15
    /// gives 0.15, a tap; up at 3.30 gives 0.30, not a tap. Alternate_Down and Alternate_Up must be
    /// polled each frame, Up before this call, or the gap comes from older presses.
    /// </summary>
    public bool Alternate_Tapped()
    {
        return (alternateUpTimeStamp - alternateDownTimeStamp) < tapThreshold && actions.Alternate.WasReleased;
    }

	public float Options_Value()
    {
        return actions.Options.Value;
    }

	public bool Options_Up()
    {
        return actions.Options.WasReleased;
    }

	public bool Options_Down()
    {
        return actions.Options.WasPressed;
    }

	public bool Options_Hold()
    {
        return actions.Options.WasRepeated;
    }

	/// <summary>
	/// Tab and Menu expose only press and release edges.
	/// </summary>
	public bool Tab_Up()
    {
        return actions.Tab.WasReleased;
    }

	public bool Tab_Down()
    {
        return actions.Tab.WasPressed;
    }

	public bool Menu_Up()
    {
        return actions.Menu.WasReleased;
    }

	public bool Menu_Down()
    {
        return actions.Menu.WasPressed;
    }

	/// <summary>
	/// Mouse button actions carry only mouse bindings, so pad buttons never set them.
	/// </summary>
	public bool LeftMouseButton_Up()
    {
        return actions.LeftMouseButton.WasReleased;
    }

	public bool LeftMouseButton_Down()
    {
        return actions.LeftMouseButton.WasPressed;
    }

	public bool LeftMouseButton_Hold()
    {
        return actions.LeftMouseButton.WasRepeated;
    }

	public bool MiddleMouseButton_Up()
    {
        return actions.MiddleMouseButton.WasReleased;
    }

	public bool MiddleMouseButton_Down()
    {
        return actions.MiddleMouseButton.WasPressed;
    }

	public bool MiddleMouseButton_Hold()
    {
        return actions.MiddleMouseButton.WasRepeated;
    }

	public bool RightMouseButton_Up()
    {
        return actions.RightMouseButton.WasReleased;
    }

	public bool RightMouseButton_Down()
    {
        return actions.RightMouseButton.WasPressed;
    }

	public bool RightMouseButton_Hold()
    {
        return actions.RightMouseButton.WasRepeated;
    }

	/// <summary>
	/// Returns the composite built from MouseLeft, MouseRight, MouseDown and MouseUp.
	/// </summary>
	public PlayerTwoAxisAction Mouse()
    {
        return actions.Mouse;
    }

	public PlayerOneAxisAction MouseScroll()
    {
        return actions.MouseScroll;
    }

	/// <summary>
	/// On keyboard the bumpers also respond to Q and E (A instead of Q on AZERTY), the same keys
	/// that orbit the camera.
	/// </summary>
	public bool LeftBumper_Up()
    {
        return actions.LeftBumper.WasReleased;
    }

	public bool LeftBumper_Down()
    {
        return actions.LeftBumper.WasPressed;
    }

	public bool LeftBumper_Hold()
    {
        return actions.LeftBumper.WasRepeated;
    }

	/// <summary>
	/// Triggers, D-pad and stick clicks have pad bindings only.
	/// </summary>
	public bool LeftTrigger_Up()
    {
        return actions.LeftTrigger.WasReleased;
    }

	public bool LeftTrigger_Down()
    {
        return actions.LeftTrigger.WasPressed;
    }

	public bool LeftTrigger_Hold()
    {
        return actions.LeftTrigger.WasRepeated;
    }

	public bool RightBumper_Up()
    {
        return actions.RightBumper.WasReleased;
    }

	public bool RightBumper_Down()
    {
        return actions.RightBumper.WasPressed;
    }

	public bool RightBumper_Hold()
    {
        return actions.RightBumper.WasRepeated;
    }

	public bool RightTrigger_Up()
    {
        return actions.RightTrigger.WasReleased;
    }

	public bool RightTrigger_Down()
    {
        return actions.RightTrigger.WasPressed;
    }

	public bool RightTrigger_Hold()
    {
        return actions.RightTrigger.WasRepeated;
    }

	public bool DPadLeft_Up()
    {
        return actions.DPadLeft.WasReleased;
    }

	public bool DPadLeft_Down()
    {
        return actions.DPadLeft.WasPressed;
    }

	public bool DPadLeft_Hold()
    {
        return actions.DPadLeft.WasRepeated;
    }

	public bool DPadRight_Up()
    {
        return actions.DPadRight.WasReleased;
    }

	public bool DPadRight_Down()
    {
        return actions.DPadRight.WasPressed;
    }

	public bool DPadRight_Hold()
    {
        return actions.DPadRight.WasRepeated;
    }

	public bool DPadUp_Up()
    {
        return actions.DPadUp.WasReleased;
    }

	public bool DPadUp_Down()
    {
        return actions.DPadUp.WasPressed;
    }

	public bool DPadUp_Hold()
    {
        return actions.DPadUp.WasRepeated;
    }

	public bool DPadDown_Up()
    {
        return actions.DPadDown.WasReleased;
    }

	public bool DPadDown_Down()
    {
        return actions.DPadDown.WasPressed;
    }

	public bool DPadDown_Hold()
    {
        return actions.DPadDown.WasRepeated;
    }

	public bool LSButton_Up()
    {
        return actions.LS_Button.WasReleased;
    }

	public bool LSButton_Down()
    {
        return actions.LS_Button.WasPressed;
    }

	public bool LSButton_Hold()
    {
        return actions.LS_Button.WasRepeated;
    }

	public bool RSButton_Up()
    {
        return actions.RS_Button.WasReleased;
    }

	public bool RSButton_Down()
    {
        return actions.RS_Button.WasPressed;
    }

	public bool RSButton_Hold()
    {
        return actions.RS_Button.WasRepeated;
    }

    /// <summary>
    /// Returns a per-frame orbit amount by device: with default speeds a right stick at X 0.5 gives
    /// 0.5 * 50 * 30 = 750, and a mouse x axis of 0.1 gives 0.1 * 50 * 30 = 150. None is treated as
    /// a controller, and any other type gives 0.
    /// </summary>
    public float CamOrbit()
    {
        if (blockOrbit) return 0.0f;

        switch (actions.LastInputType)
        {
            case BindingSourceType.None:
            case BindingSourceType.DeviceBindingSource:
                return (actions.RightStick.X * orbitSpeedController) * 30;

            case BindingSourceType.KeyBindingSource:
            case BindingSourceType.MouseBindingSource:
                // Reads Unity's legacy Input axis "mouse x" rather than the InControl Mouse
                // action.
                return Input.GetAxis("mouse x") * orbitSpeedMouse * 30;

            default:
                return 0;
        }
    }

    /// <summary>
    /// CinemachineCore.GetInputAxis is static, so this routes axis reads for all Cinemachine
    /// cameras, and the last instance to call it wins.
    /// </summary>
    public void SetCameraOrbitInputAxis()
    {
        CinemachineCore.GetInputAxis = GetAxisCustom;
    }

    /// <summary>
    /// Cinemachine calls this with an axis name; only "orbit" can return nonzero, every other name
    /// gives 0.
    /// </summary>
    public float GetAxisCustom(string axisName)
    {
        float value = 0;

        if (axisName == "orbit")
        {
            // There is no None case, so before any input is seen the orbit value stays 0 even
            // though CamOrbit treats None as a controller.
            switch (actions.LastInputType)
            {
                case BindingSourceType.DeviceBindingSource:
                    value = CamOrbit();
                    break;
                case BindingSourceType.KeyBindingSource:
                case BindingSourceType.MouseBindingSource:
                    // Later checks overwrite earlier ones: E beats Q, and holding the right mouse
                    // button replaces both with CamOrbit. blockOrbit only zeroes CamOrbit, so the
                    // Q and E values of 1 and -1 still pass.
                    if (CamOrbitLeft()) value = 1;
                    if (CamOrbitRight()) value = -1;
                    if (Input.GetMouseButton(1)) value = CamOrbit();
                    break;
            }


            // Outside test scenes, every frame with nonzero orbit reports the "cameramovement"
            // objective trigger.
            if (!GameManager.testScene)
            {
                if (value != 0)
                {
                    ObjectiveManager.HandleTrigger("cameramovement");
                }
            }

            // Default output flips the sign: holding Q gives 1 above and returns -1 unless
            // invertOrbit is set.
            return invertOrbit ? value : value * -1;
        }

        return 0;
    }

	/// <summary>
	/// Turning off Raw makes the left stick apply the given lower and upper dead zones; the
	/// defaults 0 and 1 leave the whole range active.
	/// </summary>
	public void SetDeadzoneLS(float lowerDeadzone = 0f, float upperDeadzone = 1f)
    {
        actions.LeftStick.Raw = false;
        actions.LeftStick.LowerDeadZone = lowerDeadzone;
        actions.LeftStick.UpperDeadZone = upperDeadzone;
    }

    public bool Snap()
    {
        // Snap, Clone and the orbit keys count as on only at a value of exactly 1, so a partly
        // pressed analog input reads false while held digital keys read true.
        return actions.Snap.Value == 1f;
    }

    public bool Clone()
    {
        return actions.Clone.Value == 1f;
    }

    public bool CamOrbitLeft()
    {
        return actions.CamOrbitLeft.Value == 1f;
    }

    public bool CamOrbitRight()
    {
        return actions.CamOrbitRight.Value == 1f;
    }

    public void BlockCameraOrbit(bool dir)
    {
        // The argument is the new blocked state: true makes CamOrbit return 0, false restores it.
        blockOrbit = dir;
    }

    public bool IsController()
    {
        // IsController and IsMouse read the cached inputType from the change event, not
        // actions.LastInputType.
        return inputType == BindingSourceType.DeviceBindingSource;
    }

    public bool IsMouse()
    {
        return inputType == BindingSourceType.KeyBindingSource || inputType == BindingSourceType.MouseBindingSource;
    }
}

/// <summary>
/// Declares every named action and builds the composite stick, mouse and scroll axes from them;
/// PlayerInput attaches the bindings afterwards.
/// </summary>
public class PlayerActions : PlayerActionSet
{
    public BindingSourceType InputType;
    public PlayerAction LS_Left;
    public PlayerAction LS_Right;
    public PlayerAction LS_Up;
    public PlayerAction LS_Down;
    public PlayerTwoAxisAction LeftStick;
    public PlayerAction LS_Button;
    public PlayerAction RS_Left;
    public PlayerAction RS_Right;
    public PlayerAction RS_Up;
    public PlayerAction RS_Down;
    public PlayerTwoAxisAction RightStick;
    public PlayerAction RS_Button;
    public PlayerAction LeftBumper;
    public PlayerAction RightBumper;
    public PlayerAction LeftTrigger;
    public PlayerAction RightTrigger;
    public PlayerAction DPadLeft;
    public PlayerAction DPadRight;
    public PlayerAction DPadUp;
    public PlayerAction DPadDown;
    public PlayerAction Interact;
    public PlayerAction Cancel;
    public PlayerAction Alternate;
    public PlayerAction Options;
	public PlayerAction Tab;
	public PlayerAction Menu;
	public PlayerAction LeftMouseButton;
    public PlayerAction MiddleMouseButton;
    public PlayerAction RightMouseButton;
    public PlayerAction MouseLeft;
    public PlayerAction MouseRight;
    public PlayerAction MouseUp;
    public PlayerAction MouseDown;
    public PlayerTwoAxisAction Mouse;
    public PlayerAction MouseScrollUp;
    public PlayerAction MouseScrollDown;
    public PlayerOneAxisAction MouseScroll;

    public PlayerAction Snap;
    public PlayerAction Clone;
    public PlayerAction CamOrbitLeft;
    public PlayerAction CamOrbitRight;

    public PlayerActions()
	{
        InputType = BindingSourceType.DeviceBindingSource;

        // Component actions are created before the composite that takes them; two-axis composites
        // take negative X, positive X, negative Y, positive Y, which is why Down precedes Up.
        LS_Left = CreatePlayerAction("Left");
		LS_Right = CreatePlayerAction("Right");
		LS_Up = CreatePlayerAction("Up");
		LS_Down = CreatePlayerAction("Down");
		LeftStick = CreateTwoAxisPlayerAction(LS_Left, LS_Right, LS_Down, LS_Up);
		LS_Button = CreatePlayerAction("LS_Button");
		RS_Left = CreatePlayerAction("RS_Left");
		RS_Right = CreatePlayerAction("RS_Right");
		RS_Up = CreatePlayerAction("RS_Up");
		RS_Down = CreatePlayerAction("RS_Down");
		RightStick = CreateTwoAxisPlayerAction(RS_Left, RS_Right, RS_Down, RS_Up);
		RS_Button = CreatePlayerAction("RS_Button");
		LeftBumper = CreatePlayerAction("Left Bumper");
		RightBumper = CreatePlayerAction("Right Bumper");
		LeftTrigger = CreatePlayerAction("Left Trigger");
		RightTrigger = CreatePlayerAction("Right Trigger");
		DPadLeft = CreatePlayerAction("Dpad Left");
		DPadRight = CreatePlayerAction("Dpad Right");
		DPadUp = CreatePlayerAction("Dpad Up");
		DPadDown = CreatePlayerAction("Dpad Down");
		Interact = CreatePlayerAction("Interact");
		Cancel = CreatePlayerAction("Cancel");
		Alternate = CreatePlayerAction("Alternate");
		Options = CreatePlayerAction("Options");
		Tab = CreatePlayerAction("Tab");
		Menu = CreatePlayerAction("Menu");
		LeftMouseButton = CreatePlayerAction("Left Mouse Button");
        MiddleMouseButton = CreatePlayerAction("Middle Mouse Button");
        RightMouseButton = CreatePlayerAction("Right Mouse Button");
        MouseLeft = CreatePlayerAction("Mouse Left");
        MouseRight = CreatePlayerAction("Mouse Right");
        MouseUp = CreatePlayerAction("Mouse Up");
        MouseDown = CreatePlayerAction("Mouse Down");
        Mouse = CreateTwoAxisPlayerAction(MouseLeft, MouseRight, MouseDown, MouseUp);
        MouseScrollUp = CreatePlayerAction("Mouse Scroll Up");
        MouseScrollDown = CreatePlayerAction("Mouse Scroll Down");
        // One-axis composite takes negative then positive, so scrolling down gives negative
        // values.
        MouseScroll = CreateOneAxisPlayerAction(MouseScrollDown, MouseScrollUp);

        Snap = CreatePlayerAction("Snap");
        Clone = CreatePlayerAction("Clone");
        CamOrbitLeft = CreatePlayerAction("CamOrbitLeft");
        CamOrbitRight = CreatePlayerAction("CamOrbitRight");
    }
}
