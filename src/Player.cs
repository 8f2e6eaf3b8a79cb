using Cinemachine;
using InControl;
using Shopkeeper;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using static Shopkeeper.Store;

[RequireComponent(typeof(Rigidbody))]
public class Player : MonoBehaviour, IPlayer
{
	#region FIELDS

	[Header("Movement")]
	public IPlayerInput input;
	public IPlayerMovement movement;
	public ICameraMovement editCamMovement;
	float movementSpeed = 50;
	[Tooltip("Select Player in Shop Edit Mode to visualize the camera bounds. Camera bounds are only set on startup.")]
	public Rect editCamBounds = new Rect();
	private bool overburdened;

	[Header("References")]
	public CapsuleCollider _collider;
	public Rigidbody rb;
	public Awareness awareness;
	public Animator animator;

	[Header("Camera")]
	public ViewMode viewMode;
	public CinemachineBrain cam;
	public CinemachineVirtualCamera playModeCamera;
	public CinemachineVirtualCamera editModeCamera;
	public CinemachineOrbitalTransposer playModeTransposer;
	float newZoom;

	[Header("Object Placement")]
	public bool isPlacingAnObject;
	public ShopObject objectToPlace;
	public Coroutine objectPlacement;
	public Vector3 previousObjectPosition;
	public Quaternion previousObjectRotation;
	bool snapPosition, snapAngle;

	// Tracking
	Vector3 objPos, posVelocity;
	float angle, snappedAngle, deltaAngle, rotateVelocity; 

	[Header("Grid")]
	public Transform gridPrefab;
	Transform gridCircle;
	Renderer gridCircleRend;
	Coroutine showingGrid;
	static Plane placementPlane = new Plane(Vector3.up, 0);
	Vector2 gridSmoothDampVelocity;

	public bool canAccessRadialMenu = true;
	public bool canEditShopLayout = true;
	public bool canOrderItems = true;
	public bool canOpenShop = true;
	public bool canOpenOverview = true;
	public bool canCancelFurniturePlacement = true;
	public bool canOpenUnlockMenu = true;


	/// <summary>
	/// This value is shared by the placement clamp, the snap distance and the grid diameter.
	/// </summary>
	public float placementRadius = 1.5f;
	float controllerFurnitureMovementSpeed = 60;
	float controllerFurnitureRotationSpeed = 60;
	List<SnapPoint> snappoints = new List<SnapPoint>();
	struct SnapPoint
	{
		public Vector3 position, direction;
		public SnapPoint(Vector3 pos, Vector3 dir)
		{
			position = pos;
			direction = dir;
		}
		public bool IsNull()
		{
			// Snap points built from mounting points always carry a unit direction, so they never
			// read as null. Only the default value from GetClosestWallPoint does.
			return position == Vector3.zero && direction == Vector3.zero;
		}
	}
	int gridCircleMainColorID = Shader.PropertyToID("_MainColor");

	#endregion

	#region UNITY METHODS

	private void Awake()
	{
		// Only the first valid Player registers itself. Later instances do not replace it.
		if (!GameManager.playerIsValid)
		{
			GameManager.Player = this;
		}

		AssignCamera();
		input = App.Input;
		movement = new PlayerMovement(transform, cam.transform, rb, animator, ref input);
		editCamMovement = new CameraMovement(editModeCamera, ref input, editCamBounds);

		EnableMovement();
		App.Input.GetPlayerAction().OnLastInputTypeChanged += SwitchBinding; // Automatically switch bindings

		Physics.IgnoreLayerCollision(14, 22);
	}

	private void Start()
	{
		if (GameManager.GameUI.usePrompts)
		{
			GameManager.GameUI.Prompts.Refresh();
		}

		// This is a 180-degree rotation about Y.
		transform.rotation = new Quaternion(0, 1, 0, 0);
	}

	private void OnEnable()
	{
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	private void OnDisable()
	{
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{
		// Movement objects are rebuilt on every scene load so that they use the current App.Input
		// and camera.
		input = App.Input;
		movement = new PlayerMovement(transform, cam.transform, rb, animator, ref input);
		editCamMovement = new CameraMovement(editModeCamera, ref input, editCamBounds);

		// While any active objective id contains "tutorial", the overburden state is not reapplied
		// after a scene load.
		if (GameManager.gameIsValid)
		{
			foreach (IObjective o in GameManager.Game.activeobjectives)
			{
				Objective objective = (Objective)o;
				if (objective.id.Contains("tutorial"))
				{
					return;
				}
			}
		}

		// The new PlayerMovement does not carry the old speed, so the stored overburden state is
		// applied again.
		Overburdened(overburdened);
	}

	void HideWalls()
	{
		Vector3 pos = transform.position;
		Vector3 camPos = GameManager.Camera.transform.position;
		camPos.y = pos.y;
		Vector3 dir = (camPos - pos).normalized;
	}

	public void Update()
	{
		// During a camera blend the whole Update is skipped, movement.Update included.
		if (cam.IsBlending)
		{
			return;
		}

		// Universal input:
		// Menu
		if (input.Menu_Up())
		{
			if ((!GameManager.GameUI.IsActive || GameManager.GameUI.IsActiveUI(GameManager.GameUI.gameMenu)) && !isPlacingAnObject && !GameManager.GameUI.furnitureGUI.isActive)
			{
				GameManager.GameUI.OpenGameMenu();
				Analytics.ScreenVisit("menu");
			}
			else if (GameManager.GameUI.furnitureGUI.isActive)
			{
				GameManager.GameUI.furnitureGUI.Disable();
			}
		}

		// View mode dependent input
		switch (viewMode)
		{
			case ViewMode.Play:
				// Play mode input
				if (input.Interact_Up())
				{
					if (awareness.cursor != null)
					{
						// Return if pointer is over an event system object (UI)
						if (GameManager.GameUI.eventSystem.IsPointerOverGameObject())
						{
							// This return exits Update, so movement.Update is also skipped for
							// this frame.
							return;
						}

						awareness.cursor.Interact();
					}
					else if (awareness.preferred != null)
					{
						awareness.preferred.Interact();
					}
				}

				if (input.Alternate_Down())
				{

				}

				if (input.Alternate_Up())
				{
					if (GameManager.GameUI.furnitureGUI.isActive)
					{
						// This also exits Update, skipping movement.Update for this frame.
						return;
					}

					if (awareness.cursor != null)
					{
						awareness.cursor.Alternate();
					}
					else if (awareness.preferred != null)
					{
						awareness.preferred.Alternate();
					}
				}

				if (!overburdened)
				{
					if (input.Clone() && !objectToPlace) // Dash
					{
						// The dash speed is 1.4 * 50 = 70. Max speed is left alone while
						// overburdened, so the 0.5 * 50 = 25 set in Overburdened stays in effect.
						movement.SetMaxSpeed(movementSpeed * 1.4f);
					}
					else // Return to default speed
					{
						movement.SetMaxSpeed(movementSpeed);
					}
				}

				if (input.Options_Up() && !GameManager.GameUI.IsActive && GameManager.GameUI.furnitureGUI.isActive == false && objectPlacement == null)
				{
					if (canAccessRadialMenu)
					{
						GameManager.GameUI.OpenOptionsRadial();
					}
					else if (GameManager.GameUI.hint.enabled)
					{
						GameManager.GameUI.hint.DrawAttention();
					}
				}

				// Play mode input
				// Height offset (zoom) of transposer
				// Y Offset for Selectionlabel
				if (GameManager.gameUIIsValid && !GameManager.GameUI.IsActive && GameManager.GameUI.furnitureGUI.isActive == false && objectToPlace == null && input.MouseScroll())
				{
					float heightOffset = playModeTransposer.m_HeightOffset;
					// Each scroll unit moves the height by 20. The result is clamped to 3.5..7.5
					// and then eased in at a rate of deltaTime * 5.
					heightOffset -= input.MouseScroll().Value * 20; // Current scroll value * sensitivity
					heightOffset = Mathf.Clamp(heightOffset, 3.5f, 7.5f);
					newZoom = heightOffset;
				}

				playModeTransposer.m_HeightOffset = Mathf.Lerp(playModeTransposer.m_HeightOffset, newZoom, Time.deltaTime * 5);
				// Height is remapped to the orbit radius. For example, a height of 5.5 gives a
				// radius of 4.25 and a label offset of 0.5.
				playModeTransposer.m_Radius = ProjectUtility.Remap(playModeTransposer.m_HeightOffset, 3.5f, 7.5f, 3.5f, 5f);
				GameManager.GameUI.selectionInfo.UpdateLabelOffset(ProjectUtility.Remap(playModeTransposer.m_HeightOffset, 3.5f, 7.5f, 0f, 1f));
				break;
			case ViewMode.Edit:

				// Editmode input
				// Clear / Reset
				if (input.Cancel_Up())
				{

				}

				// Height offset (zoom) of camera
				if (input.Alternate_Up())
				{

				}

				// Check input only if other ui elements dont have focus
				if (!GameManager.GameUI.IsActive && !cam.IsBlending)
				{
					switch (input.InputType())
					{
						case BindingSourceType.DeviceBindingSource: // Controller Input

							// XY Movement
							if (input.Interact_Up()) // Click on pixels
							{
								// Even while using the controller, calling these anounce that user has input and allows for nodes to show
								GameManager.Shop.Grid.SetMouseDownState();
								GameManager.Shop.Grid.HandleInteract();
								GameManager.Shop.Grid.ResetMouseState();
							}

							// Walls = DPad Hold + DPad, Floor plane = Just DPad
							if (GameManager.GameUI.usePrompts)
							{
								if (input.Alternate_Down()) // Hold to toggle highlight for walls
								{
									GameManager.Shop.Grid.downstate = Layout.DownState.Wall;
									GameManager.GameUI.Prompts.Display("dpad", Translator.Translate("selectWall"));
								}
								else if (input.Alternate_Up()) // Refresh
								{
									GameManager.GameUI.Prompts.Refresh();
								}
							}

							if (input.DPadRight_Down())
							{
								// A value of 1 means Alternate is fully held. Otherwise the D-pad
								// moves the selector instead of toggling a wall.
								if (input.Alternate_Value() == 1) // Holding alternate, toggle wall
								{
									GameManager.Shop.Grid.ToggleWall(GameManager.Shop.Grid.Selector.nodeposition.Right);
								}
								else // Not holding alternate keep dpad selection movement
								{
									MoveCamDPad(GameManager.Shop.Grid.Selector.position.Right);
								}
							}
							else if (input.DPadLeft_Down())
							{
								if (input.Alternate_Value() == 1)
								{
									GameManager.Shop.Grid.ToggleWall(GameManager.Shop.Grid.Selector.nodeposition.Left);
								}
								else
								{
									MoveCamDPad(GameManager.Shop.Grid.Selector.position.Left);
								}
							}
							else if (input.DPadUp_Down())
							{
								if (input.Alternate_Value() == 1)
								{
									GameManager.Shop.Grid.ToggleWall(GameManager.Shop.Grid.Selector.nodeposition.Up);
								}
								else
								{
									MoveCamDPad(GameManager.Shop.Grid.Selector.position.Up);
								}
							}
							else if (input.DPadDown_Down())
							{
								if (input.Alternate_Value() == 1)
								{
									GameManager.Shop.Grid.ToggleWall(GameManager.Shop.Grid.Selector.nodeposition.Down);
								}
								else
								{
									MoveCamDPad(GameManager.Shop.Grid.Selector.position.Down);
								}
							}
							else if (input.LeftStick_HasChanged())
							{

								GameManager.Shop.Grid.Selector.ControllerMove();
							}
							break;
						case BindingSourceType.MouseBindingSource: // Mouse input
						case BindingSourceType.KeyBindingSource: // Keyboard input
							GameManager.Shop.Grid.Selector.Move(Input.mousePosition);

							// Return based on if pointer is over an event system object (UI)
							if (GameManager.GameUI.eventSystem.IsPointerOverGameObject())
							{
								GameManager.Shop.Grid.ResetMouseState();
							}
							else
							{
								if (input.Interact_Down())
								{
									GameManager.Shop.Grid.SetMouseDownState();

									// Floor nodes react on press and then drag every frame. Walls
									// react only on release, further down.
									if (GameManager.Shop.Grid.downstate == Layout.DownState.Floor) // If we are hitting a floor node, do the same as we would on a floor click
									{
										GameManager.Shop.Grid.HandleInteract();
									}
								}

								// Drag
								if (GameManager.Shop.Grid.downstate == Layout.DownState.Floor)
								{
									GameManager.Shop.Grid.DragFloor();
								}

								// Click
								if (input.Interact_Up())
								{
									if (GameManager.Shop.Grid.downstate == Layout.DownState.Wall)
									{
										GameManager.Shop.Grid.HandleInteract();
									}

									GameManager.Shop.Grid.ResetMouseState();
								}

								break;
							}
							break;
					}

					// Panning
					editCamMovement.Update();
				}

				if (input.Options_Up() && !GameManager.GameUI.IsActive)
				{
					GameManager.GameUI.OpenShopBuilderRadial();
				}
				break;
		}

		movement.Update();
	}

	public void FixedUpdate()
	{
		movement.FixedUpdate();
	}

	public void MoveCamDPad(Position pos)
	{
		// For DPad input
		if (GameManager.Shop.Grid.InBounds(new Position((pos.x * 2) + 1, (pos.y * 2) + 1))) // Only move when in bounds
		{
			GameManager.Shop.Grid.Selector.DPadMove(pos);
		}
	}

	#endregion

	#region CAMERA / INPUT HANDLING

	/// <summary>
	/// Assigns the camera brain and creates the play and edit mode virtual cameras.
	/// </summary>
	/// <param name="cam">The cinemachine brain component. (i.e. Main Camera)</param>
	public void AssignCamera(CinemachineBrain cam = null)
	{
		if (cam != null)
		{
			this.cam = cam;
			awareness.mouseSelection.mute = false;
		}
		else if (cam == null) // In cases where the user does not assign a camera, just use a default one.
		{
			this.cam = GameManager.Camera;
		}

		if (playModeCamera == null)
		{
			playModeCamera = CreatePlayModeVirtualCamera();
			playModeTransposer = playModeCamera.GetCinemachineComponent<CinemachineOrbitalTransposer>();
			newZoom = playModeTransposer.m_HeightOffset;
		}

		if (editModeCamera == null)
		{
			editModeCamera = CreateEditModeVirtualCamera();
		}
	}

	public ViewMode GetCameraMode()
	{
		return viewMode;
	}

	/// <summary>
	/// viewMode changes only after the cameras and movement have been switched.
	/// </summary>
	public void SetCameraMode(ViewMode mode)
	{
		SetActiveCamera(mode);
		SetActiveMovement(mode);
		viewMode = mode;
	}

	public void SetActiveCamera(ViewMode mode)
	{
		playModeCamera.gameObject.SetActive(mode == ViewMode.Play);
		editModeCamera.gameObject.SetActive(mode == ViewMode.Edit);
	}

	public void SetActiveMovement(ViewMode mode)
	{
		movement.SetActive(mode == ViewMode.Play);
		editCamMovement.SetActive(mode == ViewMode.Edit);
	}

	public CinemachineVirtualCamera CreatePlayModeVirtualCamera()
	{
		CinemachineVirtualCamera camera = Instantiate(Resources.Load<CinemachineVirtualCamera>("Prefabs/VC_PlayMode"));
		camera.LookAt = transform;
		camera.Follow = transform;
		camera.gameObject.SetActive(true);
		return camera;
	}

	public CinemachineVirtualCamera CreateEditModeVirtualCamera()
	{
		CinemachineVirtualCamera camera = Instantiate(Resources.Load<CinemachineVirtualCamera>("Prefabs/VC_EditMode"));
        camera.gameObject.SetActive(false);
		return camera;
	}

	/// <summary>
	/// apply is captured when the action is created. The Edit-to-Play path reverts the layout
	/// unless apply was true.
	/// </summary>
	public UnityAction SwitchViewMode(bool apply = false)
	{
		return () =>
		{
			if (viewMode == ViewMode.Play)
			{
				SetCameraMode(ViewMode.Edit);

				// Allign
				editCamMovement.AllignWith(transform.position);

				// Movement
				movement.SetActive(false);
				editCamMovement.SetActive(true);

				// Game State
				GameManager.Game.SwitchState(ViewMode.Edit);

				// Grid setup for shop editing
				GameManager.Shop.Grid.StartBuying();
				GameManager.Shop.Grid.Selector.Toggle(true);

				// We generally want this Prompts call close to the beginning of the game state transition,
				// so prompts gets active faster
				if (GameManager.GameUI.usePrompts)
				{
					GameManager.GameUI.Prompts.Refresh();
					GameManager.GameUI.swatch.ShowSwatch(true);

				}
				GameManager.GameUI.swatch.floorLabel.text = Translator.Translate("floor") + ": " + GameManager.Shop.Grid.selectedfloor.cost.ToString() + InlineGraphic.coin;
				GameManager.GameUI.swatch.wallLabel.text = Translator.Translate("wall") + ": " + GameManager.Shop.Grid.selectedwall.cost.ToString() + InlineGraphic.coin;
			}
			else
			{
				SetCameraMode(ViewMode.Play);
				editCamMovement.Orthographic(false);

				// Movement
				movement.SetActive(true);
				editCamMovement.SetActive(false);

				// GameState
				GameManager.Game.SwitchState(ViewMode.Play);

				// Revert or accept the layout changes
				if (!apply)
				{
					GameManager.Shop.Grid.Revert();
				}
				else
				{
					GameManager.Shop.Grid.Accept();
				}

				// Grid
				GameManager.Shop.Grid.Selector.Toggle(false);

				// We generally want this Prompts call close to the beginning of the game state transition,
				// so prompts gets active faster
				if (GameManager.GameUI.usePrompts)
				{
					GameManager.GameUI.Prompts.Refresh();
					GameManager.GameUI.swatch.ShowSwatch(false);
				}

				// Unmute
				foreach (Interactable interactable in GameManager.Shop.interactables)
				{
					interactable.Mute = false;
				}

			}
		};
	}

	public void DisableMovement()
	{
		if (movement != null)
		{
			movement.SetActive(false);
		}

		if (editCamMovement != null)
		{
			editCamMovement.SetActive(false);
		}
	}

	public void EnableMovement()
	{
		movement.SetActive(viewMode == ViewMode.Play);
		editCamMovement.SetActive(viewMode == ViewMode.Edit);
	}

	public void Overburdened(bool dir)
	{
		// The flag is stored even when movement is still null, so OnLevelFinishedLoading can apply
		// it later.
		overburdened = dir;
		if (movement == null)
		{
			return;
		}

		movement.SetMaxSpeed(dir ? movementSpeed * 0.5f : movementSpeed);
		GameManager.GameUI.hint.SetText(dir ? Translator.Translate("youAreOverburdened") : string.Empty, GameManager.Player.transform, Vector3.down);
	}

	#endregion

	#region OBJECT PLACEMENT

	public void PlaceObject(ShopObject shopOpbject)
	{
		isPlacingAnObject = true;
		objectPlacement = StartCoroutine(ObjectPlacement(shopOpbject));
		ObjectiveManager.HandleTrigger("pickup", 1);
	}

	public void OnDrawGizmos()
	{
		foreach(SnapPoint p in snappoints)
		{
			Gizmos.color = Color.red;
			Color col = Gizmos.color;
			col.a = 1;
			Gizmos.color = col;
			Gizmos.DrawWireSphere(p.position, 0.1f);
		}
	}
	IEnumerator ObjectPlacement(ShopObject obj)
	{
        #region SETUP

        obj.interactable.onPickup.Invoke();

		objectToPlace = obj;

		// Used to refuse all input when trying to place an item for the first time and the user doesn't have enough money
		bool invalidateInput = false;

		// Remove object being placed from awareness of the player. Stops obvioius bug where it highlights.
		awareness.Remove(objectToPlace.interactable);

		// Reset any cursor for good measure
		awareness.cursor = null;

		// Mute all interactables that aren't the object being placed
		foreach (Interactable ia in GameManager.Shop.interactables)
		{
			ia.Mute = true;
		}

		// Need trigger on to avoid collisions setting the object off-kilter!
		objectToPlace.interactable.isTrigger = true;

		// Validity checking on this object
		objectToPlace.interactable.checkCollision = objectToPlace.interactable.gameObject.AddComponent<PlacementValidation>();

		// If the the object is a piece of furniture instead of generic shop object, determine placement type
		if (objectToPlace.furniture != null)
		{
			objectToPlace.interactable.checkCollision.placement = objectToPlace.placement; // Inherit placement type
		}

		// Add specific collision tags for checking
		if (objectToPlace.collidesWith.Count > 0)
		{
			objectToPlace.interactable.checkCollision.tags = objectToPlace.collidesWith;
		}

		// Track original position. Required for items the user has already paid for
		// Spawn the item in front of the player.
		if (objectToPlace.paidFor)
		{
			previousObjectPosition = objectToPlace.transform.position;
			previousObjectRotation = objectToPlace.transform.rotation;
			objPos = previousObjectPosition;
		}
		else
		{
			// New objects start one forward step from the player at ground height.
			float _x = transform.position.x + transform.forward.x;
			float _y = 0;
			float _z = transform.position.z + transform.forward.z;
			objPos = new Vector3(_x, _y, _z);
		}

		// New objects face backwards when they are picked up
		if (!objectToPlace.paidFor && !objectToPlace.isClone)
		{
			objectToPlace.transform.forward = Vector3.back;
		}

		// Start rotating from the object's current angle
		angle = objectToPlace.transform.rotation.eulerAngles.y;

		ShowGrid(true);
		GameManager.GameUI.selectionInfo.Disable();

		// If we want to use prompts, we should refresh prompts to say to place the object
		if (GameManager.GameUI.usePrompts)
		{
			GameManager.GameUI.Prompts.Refresh();
		}
		#endregion

		#region SPECIFIC LOGIC FOR WALL FURNITURE
		// Snapping
		bool iswallfurniture = false; // Used to control the greater smoothing on the fence item
		if (obj.furniture != null && obj.furniture.type == "wall") // Special case for wall items, we need to go deeper to find the raycast endpoints
		{
			iswallfurniture = true;

			// Find ever mounting point
			GameObject[] mountingObjects = GameObject.FindGameObjectsWithTag("MountingPoint");

			// Collect every snap point
			snappoints = new List<SnapPoint>();

			for (int i = 0; i < mountingObjects.Length; i++)
			{
				Transform mountingObject = mountingObjects[i].transform;

				bool activateChildren = false;

				// Front
				if (Physics.Raycast(new Ray(mountingObject.position + mountingObject.forward * 0.25f, -mountingObject.up), out RaycastHit hit, 2, (1 << 12)))
				{
					if (hit.collider.CompareTag("Floor"))
					{
						// The snap point sits 0.025 out from the mounting point, facing the side
						// the floor was found on.
						snappoints.Add(new SnapPoint(mountingObject.position + (mountingObject.forward * 0.025f), mountingObject.forward));
						activateChildren = true;
					}
				}

				// Back
				if (Physics.Raycast(new Ray(mountingObject.position - mountingObject.forward * 0.25f, -mountingObject.up), out hit, 2, (1 << 12)))
				{
					if (hit.collider.CompareTag("Floor"))
					{
						snappoints.Add(new SnapPoint(mountingObject.position + (-mountingObject.forward * 0.025f), -mountingObject.forward));
						activateChildren = true;
					}
				}

				// Very important that we do this AFTER finding the raycasts
				if (activateChildren)
				{
					foreach (Transform t in mountingObject)
					{
						t.gameObject.SetActive(true);
					}
				}
			}

			// Important otherwise we'll be colliding with the children of the parent wall item - The mounting points!
			var tags = objectToPlace.interactable.checkCollision.tags;
			tags.Remove("Wall");
			objectToPlace.interactable.checkCollision.tags = tags;
		}
		#endregion

        #region LOOP

        // The loop first runs one frame later, so it never reads the input state of the frame that
        // started placement.
        yield return null;

		yield return new WaitUntil(() =>
		{
			// CONTROLLER INPUT
			switch (input.InputType())
			{
				case BindingSourceType.DeviceBindingSource:
					// The orbit block set here is only released in CancelObjectPlacement, which
					// the end of ObjectPlacement always calls.
					input.BlockCameraOrbit(true);
					Vector3 movementInput = RelativeStickPosition() * Time.deltaTime * controllerFurnitureMovementSpeed;
					// Stick input moves the target at 1/15 of the raw rate, so it drifts instead
					// of jumping.
					objPos += movementInput / 15; // Fake drag

					// Clamp object position around the player
					Vector3 dif = new Vector3(objPos.x - transform.position.x, 0, objPos.z - transform.position.z);
					float magnitude = dif.magnitude;
					Vector3 dir = dif / magnitude;

					// Walking speed depends on the relative velocity position
					movement.SetSpeedFactor(Mathf.Clamp01(Mathf.Clamp01(dif.magnitude / placementRadius - 0.95f)) * 10);
					movement.MoveTowards(dir);
					transform.rotation = Quaternion.LookRotation(dir, Vector3.up);
					break;
				case BindingSourceType.MouseBindingSource: // Mouse input
				case BindingSourceType.KeyBindingSource: // KBM input
					movement.SetSpeedFactor(1);
					Vector3 mousePos = transform.position + RelativeCursorPosition();
					objPos = new Vector3(mousePos.x, objPos.y, mousePos.z);
					break;
			}

			// Clamp position to a radius around the player (has to be done after objPos updating)
			objPos = ProjectUtility.ClampToRadius(objPos, transform.position, placementRadius);

			// Position wall furniture
			bool floorplacement = true;
			if (iswallfurniture && snappoints.Count > 0)
			{
				Vector3 pos = objPos;
				SnapPoint closest = GetClosestWallPoint(pos, snappoints);

				if (!closest.IsNull())
				{
					Vector2 targetpos = new Vector2(closest.position.x, closest.position.z);
					Vector2 startpos = new Vector2(transform.position.x, transform.position.z);

					// Inside of the placement radius
					if (Vector2.Distance(targetpos, startpos) < placementRadius)
					{
						// The snap is accepted only if the point lies within placementRadius of
						// the player in XZ. Otherwise the item follows the cursor at wall height
						// and is shown invalid.
						objectToPlace.transform.rotation = Quaternion.LookRotation(closest.direction, Vector3.up);
						objectToPlace.transform.position = closest.position;
					}
					else
					{
						objectToPlace.transform.position = Vector3.SmoothDamp(objectToPlace.transform.position, PositionObject(objPos, true), ref posVelocity, 0.01f);
						floorplacement = false;
					}
				}
				else // If the fence furniture is outside the snap points, just mimic the floor placement
				{
					objectToPlace.transform.position = Vector3.SmoothDamp(objectToPlace.transform.position, PositionObject(objPos, true), ref posVelocity, 0.01f);
					floorplacement = false;
				}
			}
			else // Normal floor furniture
			{
				objectToPlace.transform.position = Vector3.SmoothDamp(objectToPlace.transform.position, PositionObject(objPos), ref posVelocity, 0.01f);
			}

			// Rotate floor furniture
			if (!iswallfurniture)
			{
				RotateObject(objectToPlace.transform);
			}

			// Keep the grid under the player
			if (gridCircle != null && gridCircle.gameObject.activeSelf)
			{
				// The grid follows the player at a height just above y = 0.
				gridCircle.position = new Vector3(transform.position.x, 0.01f, transform.position.z);
			}

			// Check for validity
			bool isInvalid = (objectToPlace.interactable.checkCollision.IsValid == false);
			// Wall items that are not on a snap point look invalid, but only checkCollision blocks
			// the click. Wall items also need interactable.isValid further down.
			objectToPlace.interactable.AppearInvalid(isInvalid || !floorplacement);

			// We do want to seperate this from the escape case, because we want the
			// user to be able to cancel placement of their first item
			if (input.Interact_Down() && isInvalid)
			{
				objectToPlace.interactable.PulseInvalid();
				invalidateInput = true;
				App.Audio.Invalid();
				return false;
			}
			else if (invalidateInput && input.Interact_Up()) // Need both of these cases to properly wait out input
			{
				invalidateInput = false;
				return false;
			}

			if (!objectToPlace.paidFor) // Decide which action to perform depending on if the user has paid for the object.
			{
				if (input.Interact_Up()) // Purchase
				{
					if (isInvalid) return false;
					else if (iswallfurniture)
					{
						if (!objectToPlace.interactable.isValid)
						{
							objectToPlace.interactable.PulseInvalid();
							return false;
						}
					}

					// Only clones are checked against the current balance here. Once the check
					// passes, buyprice is charged on either path below.
					if (objectToPlace.isClone && objectToPlace.furniture.buyprice > GameManager.Shop.money)
					{
						GameManager.GameUI.costIndicator.PulseRed();
						objectToPlace.interactable.PulseInvalid();
						App.Audio.Invalid();
						return false;
					}

					if (GameManager.coinManagerIsValid)
					{
						GameManager.Coins.Spawn(transform.position, -objectToPlace.furniture.buyprice, objectToPlace.transform);
					}
					else
					{
						GameManager.Shop.ModMoney(-objectToPlace.furniture.buyprice);
					}
					objectToPlace.paidFor = true;
					objectToPlace.onPaid.Invoke();
					objectToPlace.interactable.onPlaced.Invoke();

					movement.Reset();
					return true;
				}
				else if (input.Cancel_Up()) // Cancel
				{
					if (canCancelFurniturePlacement)
					{
						CancelObjectPlacement();
						movement.Reset();
						return true;
					}
					else if (GameManager.GameUI.hint.enabled)
					{
						GameManager.GameUI.hint.DrawAttention();
					}
				}

				if (input.Alternate_Tapped() && canCancelFurniturePlacement)
				{
					CancelObjectPlacement();
					movement.Reset();
					return true;
				}
				return false; // Stay in placement mode
			}
			else // Re-Placing this items
			{
				if (input.Interact_Up()) // Place
				{
					if (isInvalid) return false;
					else if (iswallfurniture)
					{
						if (!objectToPlace.interactable.isValid)
						{
							objectToPlace.interactable.PulseInvalid();
							return false;
						}
					}

					objectToPlace.interactable.onPlaced.Invoke();

					movement.Reset();
					return true;
				}
				else if (input.Cancel_Up()) // Revert
				{
					// Return to previous position
					objectToPlace.interactable.onPlaced.Invoke();
					objectToPlace.transform.position = previousObjectPosition;
					objectToPlace.transform.rotation = previousObjectRotation;
					App.Audio.CancelPlaceFurniture();

					movement.Reset();
					return true;
				}
				else if (input.Alternate_Tapped())
				{
					if (canCancelFurniturePlacement)
					{
						CancelObjectPlacement();
						movement.Reset();
						return true;
					}
					else if (GameManager.GameUI.hint.enabled)
					{
						GameManager.GameUI.hint.DrawAttention();
					}
				}

				// The object goes back to its previous pose before the loop ends. Any copy made
				// afterwards therefore appears at that original position and rotation.
				if (input.Clone())
				{
					// Return to previous position
					objectToPlace.interactable.onPlaced.Invoke();
					objectToPlace.transform.position = previousObjectPosition;
					objectToPlace.transform.rotation = previousObjectRotation;

					movement.Reset();
					return true;
				}

				return false; // Stay in placement mode
			}
		});
		#endregion
		#region END
		// Remove mounting points
		if (objectToPlace.furniture != null && objectToPlace.furniture.type.Equals("wall"))
		{
			// Find ever mounting point
			GameObject[] mountingObjects = GameObject.FindGameObjectsWithTag("MountingPoint");
			foreach (GameObject mo in mountingObjects)
			{
				foreach (Transform t in mo.transform)
				{
					t.gameObject.SetActive(false);
				}
			}
		}

		// Unmute everything
		foreach (Interactable ia in GameManager.Shop.interactables)
		{
			ia.Mute = false;
		}

		// Prevent furniture from instantiating the circumference display whilst hovering over it.
		awareness.Consider(objectToPlace.interactable);

		// Return collider to normal
		objectToPlace.interactable.isTrigger = false;

		// Turn off all collision checking
		Destroy(objectToPlace.interactable.checkCollision);

		// Continue with duplication routine
		objectToPlace.isClone = false;

		// Keep track
		Furniture clone = objectToPlace.furniture;
		Vector3 clonePosition = objectToPlace.transform.position;
		Quaternion cloneRotation = objectToPlace.transform.rotation;

		// This must be cleared before CancelObjectPlacement, otherwise that call would treat the
		// placed object as cancelled, destroy it, and refund it if it was paid for.
		objectToPlace = null;

		// Important! Otherwise the placement routine would keep running and clone multiple times
		CancelObjectPlacement();

		// Continue cloning
		if (input.Clone() && !clone.unique)
		{
			GameManager.self.DelayMethod(() =>
			{
				GameObject prefab = Instantiate(GameManager.Game.Furniture[clone.category][clone.id].prefab);
				ShopObject shopObject = prefab.GetComponent<ShopObject>();
				shopObject.isClone = true;
				shopObject.furniture = clone.DeepCopy(); // Breaking link between prefab and objects
				shopObject.interactable.label = Translator.Translate(clone.id);

				shopObject.transform.position = clonePosition;
				shopObject.transform.rotation = cloneRotation;

				GameManager.GameUI.CostIndicator(shopObject.transform, clone.buyprice);
				shopObject.AddListeners();
				GameManager.Player.PlaceObject(shopObject); // Call Player that we are trying to reposition an ShopObject
			});
		}
        #endregion
    }

	SnapPoint GetClosestWallPoint(Vector3 pos, List<SnapPoint> points)
	{
		float closestDist = 999;
		SnapPoint closestSnapPoint = new SnapPoint(Vector3.zero, Vector3.zero);
		for (int i = 0; i < points.Count; i++)
		{
			float dist = Vector3.Distance(points[i].position, pos);
			// Only points closer than twice the radius count, for example 3 units when the radius
			// is 1.5. If none qualify, the all-zero SnapPoint is returned and IsNull reports it as
			// absent.
			if (dist < closestDist && dist < placementRadius * 2)
			{
				closestSnapPoint = points[i];
				closestDist = dist;
			}
		}
		return closestSnapPoint;
	}

	public void CancelObjectPlacement()
	{
		ShowGrid(false);

		isPlacingAnObject = false;
		movement.SetSpeedFactor(1);
		input.BlockCameraOrbit(false);

		if (objectPlacement != null)
		{

			StopCoroutine(objectPlacement);
			objectPlacement = null;
		}

		if (objectToPlace != null)
		{
			// This is an exact type match, so subclasses of Display do not return their items
			// here.
			if (objectToPlace.GetType() == typeof(Display))
			{
				Display display = (Display)objectToPlace;
				display.ReturnItemsToInventory();
			}

			// Cancelling an object that was already paid for refunds its full buyprice and raises
			// onSold before the object is destroyed. Alternate_Tapped on an already placed item
			// therefore sells it back.
			if (objectToPlace.paidFor)
			{ // We have already paid for the item, send it back to where it was.
				objectToPlace.onSold.Invoke();
				if (objectToPlace.furniture != null) GameManager.Shop.ModMoney(objectToPlace.furniture.buyprice);
			}

			// Remove mounting points
			if (objectToPlace.furniture != null && objectToPlace.furniture.type.Equals("wall"))
			{
				// Find ever mounting point
				GameObject[] mountingObjects = GameObject.FindGameObjectsWithTag("MountingPoint");
				foreach (GameObject mo in mountingObjects)
				{
					foreach (Transform t in mo.transform)
					{
						t.gameObject.SetActive(false);
					}
				}
			}

			// Destroy the object!
			objectToPlace.Destroy();
			objectToPlace = null;
			App.Audio.CancelPlaceFurniture();
		}

		// Unmute everything
		foreach (Interactable ia in GameManager.Shop.interactables)
		{
			ia.Mute = false;
		}

		// Deactivate cost indicator
		GameManager.GameUI.CostIndicator(false);
	}

	Vector3 RelativeCursorPosition()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (placementPlane.Raycast(ray, out float enter))
		{
			Vector3 objPosition = ray.GetPoint(enter);
			// The player's height is dropped so the offset lies along the ground plane at y = 0.
			Vector3 currentPosition = new Vector3(transform.position.x, 0, transform.position.z);
			Vector3 targetDifference = objPosition - currentPosition;
			return targetDifference;
		}
		// When the ray misses the plane, the offset is zero and the object is pulled to the
		// player's position.
		return Vector3.zero;
	}

	Vector3 RelativeStickPosition()
	{
		float x = input.LeftStickX();
		float y = input.LeftStickY();

		// Stick axes are turned into camera-relative horizontal directions, and the Y components
		// are discarded.
		Vector3 c_x = Vector3.Cross(-Camera.main.transform.up, transform.up).normalized * x;
		Vector3 c_y = Vector3.Cross(Vector3.Cross(
			-Camera.main.transform.up,
			transform.up), transform.up).normalized * y;

		return new Vector3(c_x.x + c_y.x, 0, c_x.z + c_y.z);
	}

	Vector3 PositionObject(Vector3 pos, bool wallMounted = false)
	{
		if (wallMounted)
		{
			// Wall-mounted items are held at a fixed height of 1.25 while they are not snapped.
			pos = new Vector3(pos.x, 1.25f, pos.z);
		}

		if (input.Snap() || App.Options.snapposition)
		{
			float gridsize = 0.125f;
			// Positions snap to a 0.125 grid on X and Z only. For example, x = 1.30 gives
			// round(10.4) = 10, which is 1.25.
			float x = Mathf.Round(pos.x / gridsize) * gridsize;
			float z = Mathf.Round(pos.z / gridsize) * gridsize;
			pos = new Vector3(x, pos.y, z);
		}

		return pos;
	}

	#region ROTATION

	void RotateObject(Transform objTransform)
	{
		switch (input.InputType())
		{
			case BindingSourceType.DeviceBindingSource:
				if (input.RightStickX() != 0)
				{
					// Controllers move linearly
					float angleChange = input.RightStickX() * Time.deltaTime * controllerFurnitureRotationSpeed;
					// At full stick, rotation runs at 60 * 2 = 120 degrees per second.
					float scalar = 2f;

					angle += angleChange * scalar;
					// Snapped angles round to 15 degrees. For example, 37 gives round(2.47) = 2,
					// which is 30.
					snappedAngle = Mathf.Round(angle / 15) * 15;

					if (input.Snap() || App.Options.snaprotation)
					{
						objTransform.rotation = Quaternion.Euler(0, snappedAngle, 0);
					}
					else
					{
						objTransform.Rotate(Vector3.up, angleChange * scalar);
					}
				}
				break;
			case BindingSourceType.MouseBindingSource: // Mouse input
			case BindingSourceType.KeyBindingSource: // KBM input

				// Rotation Snapping
				if (input.Snap() || App.Options.snaprotation)
				{
					// Increment angle
					if (input.MouseScroll().Value > 0 || Input.GetKeyDown(KeyCode.Comma))
					{
						angle += 15;
					}
					else if (input.MouseScroll().Value < 0 || Input.GetKeyDown(KeyCode.Period))
					{
						angle -= 15;
					}
					snappedAngle = Mathf.Round(angle / 15) * 15;

					objTransform.rotation = Quaternion.Euler(0, snappedAngle, 0);
				}
				else
				{
					// Mouse movement is due to scroll wheel position (delta), 
					// let object travel in the direction the scroll wheel moves at a constant speed.
					// The dampening is to avoid abrupt stops in next controller input
					deltaAngle = Mathf.SmoothDamp(deltaAngle, input.MouseScroll().Value * 120, ref rotateVelocity, .1f);
					objectToPlace.transform.Rotate(Vector3.up, deltaAngle);
					// angle is re-read from the transform so that switching to snap mode continues
					// from the current heading.
					angle = objTransform.rotation.eulerAngles.y;

					// Keyboard
					if (Input.GetKey(KeyCode.Comma))
					{
						deltaAngle = Mathf.SmoothDamp(deltaAngle, 2.5f, ref rotateVelocity, .1f);
						objectToPlace.transform.Rotate(Vector3.up, deltaAngle);
						angle = objTransform.rotation.eulerAngles.y;
					}
					else if (Input.GetKey(KeyCode.Period))
					{
						deltaAngle = Mathf.SmoothDamp(deltaAngle, -2.5f, ref rotateVelocity, .1f);
						objectToPlace.transform.Rotate(Vector3.up, deltaAngle);
						angle = objTransform.rotation.eulerAngles.y;
					}
				}
				break;
		}
	}

	#endregion
	#endregion

	#region GRID
	public void ShowGrid(bool dir)
	{
		if (gridCircle == null)
		{
			// The grid is created on first use and then reused.
			gridCircle = Instantiate(gridPrefab);
			gridCircleRend = gridCircle.GetComponent<Renderer>();
		}

		// The previous fade is stopped so that show and hide never run together. The newer call
		// decides the final renderer state.
		if (showingGrid != null)
			StopCoroutine(showingGrid);
		showingGrid = StartCoroutine(GridExpand(dir));
	}

	IEnumerator GridExpand(bool dir)
	{
		gridCircleRend.enabled = true;

		// Both diameters are 0 or 2 * placementRadius, for example 3 when the radius is 1.5. The
		// scale jumps straight to the larger one, so only opacity animates.
		float startDiameter = (dir == false) ? placementRadius * 2 : 0;
		float targetDiameter = (dir == true) ? placementRadius * 2 : 0;

		Vector3 target = new Vector3(targetDiameter, targetDiameter, 1);
		float max = Math.Max(startDiameter, targetDiameter);
		gridCircle.transform.localScale = new Vector3(max, max, 1);

		yield return new WaitUntil(GridLerp(target));

		gridCircleRend.enabled = dir;
		showingGrid = null;
	}

	Func<bool> GridLerp(Vector3 target, float smoothTime = .1f)
	{
		float time = 0;
		// Colour changes go to sharedMaterial, so every renderer using this material changes with
		// it.
		Color col = gridCircleRend.sharedMaterial.GetColor(gridCircleMainColorID); // Adjust opacity
		return () =>
		{
			if (time < smoothTime)
			{
				gridCircleRend.sharedMaterial.SetColor(gridCircleMainColorID,
					Color.Lerp(col, ProjectUtility.ColorAlpha(col, (target.x > 1) ? 1 : 0),
					time / smoothTime));

				time += Time.deltaTime;
				return false;
			}

			gridCircleRend.sharedMaterial.SetColor(gridCircleMainColorID,
				ProjectUtility.ColorAlpha(col, (target.x > 1) ? 1 : 0));
			return true;
		};
	}
	#endregion

	#region DEBUG
	public void SwitchBinding(BindingSourceType binding)
	{
		if (GameManager.shopIsValid)
		{
			switch (binding)
			{
				case BindingSourceType.DeviceBindingSource: // Controller Input
					// Switching to a controller ends any mouse hover on the current cursor target.
					if (awareness.cursor != null && awareness.cursor.onCursorExit != null)
					{
						awareness.cursor.onCursorExit.Invoke();
					}
					break;
				case BindingSourceType.MouseBindingSource:
				case BindingSourceType.KeyBindingSource: // Keyboard input
					break;
			}
		}
	}

	private void OnDrawGizmosSelected()
	{
		switch (viewMode)
		{
			case ViewMode.Play:
				if (movement != null)
				{
					movement.OnDrawGizmosSelected();
				}
				break;
			case ViewMode.Edit:
				if (editCamMovement != null)
				{
					editCamMovement.OnDrawGizmosSelected();
				}
				break;
		}
	}
	#endregion
}
