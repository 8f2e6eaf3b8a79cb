/*
 * Manages a shop's buildable floor plan as one grid of nodes: slots with both indices odd hold
 * floor tiles, slots with one odd and one even index hold walls, and slots with both even hold
 * pillars. The Setup constructor allocates an empty grid that InitialSetup fills, while the
 * SaveHolder constructor rebuilds the grid from saved slot data. Editing runs as a session.
 * StartBuying snapshots the grid, then the mouse handlers buy, sell or replace tiles and place or
 * remove walls, pillars are recomputed around each change, and CalculateDifference prices the net
 * tile change against the snapshot. AcceptChanges then charges the cost, after which Accept sells
 * furniture left invalid, or Revert restores the snapshot.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using System.Linq;

public class Layout {
    /// <summary>
    /// Flat overlay centred on the shop area and created inactive; it is handed to the Selector,
    /// which supplies the grid positions the edit handlers act on.
    /// </summary>
    public GameObject grid;
    public GameObject floortile;
    /// <summary>
    /// Prefab for floor slots not yet bought; LoadSet loads it and every unbought FloorNode with
    /// the id buyable uses it.
    /// </summary>
    public GameObject buyabletile;
    public GameObject wall;
    public GameObject entrance;
    public GameObject pillar, pillar2, pillar3, pillar4;
    public GameObject[] variations;
    public Setup setup;
    /// <summary>
    /// Slot grid in node coordinates. Wall and pillar slots are null where nothing stands.
    /// GetFloorCount and the floor edit code read every interior odd-odd slot, so those slots are
    /// expected to hold a node. An entrance stores one EntranceNode in two slots two apart.
    /// </summary>
    public Node[,] nodes;
    /// <summary>
    /// Shallow copy of nodes taken by StartBuying. Edits replace slots with new Node objects rather
    /// than changing the old ones, so these references still carry the pre-session id, prefab,
    /// bought flag and rotation for pricing, change detection and Revert.
    /// </summary>
    Node[,] prenodes;
    public Selector Selector;
    /// <summary>
    /// Net coin cost of the current session against the snapshot, recomputed in full by
    /// CalculateDifference; it is negative when more tiles were sold than bought.
    /// </summary>
    public int totalCost = 0;
    public NavMeshSurface navmeshsurface;
    private Swatch _selectedfloor, _selectedwall;
    public string selectedentrance;
    /// <summary>
    /// Pillar swatches derived from the wall set whenever selectedwall is assigned. UpdatePillar
    /// uses the first for end and straight-run pillars, the second for corners, the third for
    /// three-way joints and the fourth for four-way joints.
    /// </summary>
    private Swatch selectedpillar, selectedpillar2, selectedpillar3, selectedpillar4;
    /// <summary>
    /// The entrance object; both of its slots point to this one instance.
    /// </summary>
    private EntranceNode entrancenode;

    /// <summary>
    /// Set on each press to whether it started on a floor slot or a wall slot, and reset by
    /// ResetMouseState.
    /// </summary>
    public DownState downstate = DownState.None;
    /// <summary>
    /// Chosen once per press by SetMouseDownState and kept for the whole drag, so a drag either
    /// buys and replaces tiles or sells them throughout.
    /// </summary>
    public EditState editstate = EditState.None;

    /// <summary>
    /// Last slot handled by a press or drag. The -999 sentinel lies outside any grid, so the first
    /// drag step never matches it.
    /// </summary>
    Position currentnode = new Position(-999, -999);
    /// <summary>
    /// Maps a border wall slot to the visible child of its fence instance; UpdateFence hides or
    /// shows these children as walls come and go. The bottom-edge entrance slots have no entry.
    /// </summary>
    Dictionary<Position, GameObject> fences = new Dictionary<Position, GameObject>();
    /// <summary>
    /// Furniture marked invalid during the session. Being in the list is itself the mark, so each
    /// object is added or removed at most once. Accept sells everything in it, and within this
    /// class only StartBuying empties it.
    /// </summary>
    List<ShopObject> toremove = new List<ShopObject>();
    /// <summary>
    /// Assigning a floor swatch also rewrites the floor price label when the game UI exists. The
    /// label shows the swatch's own cost, not the tile price from GetCurrentTilePrice.
    /// </summary>
    public Swatch selectedfloor {
        get { return _selectedfloor; }
        set {
            _selectedfloor = value;
            if (GameManager.gameUIIsValid)
                GameManager.GameUI.swatch.floorLabel.text = Translator.Translate("floor") + ": " + selectedfloor.cost + Shopkeeper.InlineGraphic.coin;
        }
    }
    /// <summary>
    /// Assigning a wall swatch also rebuilds the four pillar swatches from the wall's set name, so
    /// pillars placed afterwards belong to the same set as the chosen wall.
    /// </summary>
    public Swatch selectedwall {
        get { return _selectedwall; }
        set {
            _selectedwall = value;
            selectedpillar = new Swatch(_selectedwall.set + "_support0", string.Empty);
            selectedpillar2 = new Swatch(_selectedwall.set + "_support1", string.Empty);
            selectedpillar3 = new Swatch(_selectedwall.set + "_support2", string.Empty);
            selectedpillar4 = new Swatch(_selectedwall.set + "_support3", string.Empty);
            if (GameManager.gameUIIsValid) {
                GameManager.GameUI.swatch.wallLabel.text = Translator.Translate("wall") + ": " + selectedwall.cost + Shopkeeper.InlineGraphic.coin;
            }
        }
    }
    /// <summary>
    /// Builds a fresh, empty layout. LoadSet runs first so the selected swatches exist before
    /// InitialSetup uses them. The overlay is centred at half the width and height, laid flat by
    /// the 90-degree X rotation and scaled to cover width by height world units.
    /// </summary>
    public Layout(Setup setup) {
        LoadSet(setup.startingset);
        this.setup = setup;
        nodes = new Node[setup.actualwidth, setup.actualheight];
        GameObject obj = Resources.Load("Prefabs/Grid") as GameObject;
        grid = GameObject.Instantiate(obj,
            new Vector3(this.setup.width / 2f, 0.1f, this.setup.height / 2f),
            Quaternion.Euler(90, 0, 0));
        grid.transform.localScale = new Vector3(this.setup.width, this.setup.height, 1f);
        grid.SetActive(false);
        SetupNavmesh();

        Selector = new Selector(grid);
    }
    /// <summary>
    /// Rebuilds a layout from a save. GenerateFence runs only after LoadSetup, because the fences
    /// need to see which border slots already hold walls or the entrance.
    /// </summary>
    public Layout(SaveHolder save) {
        setup = save.setup;
        nodes = new Node[setup.actualwidth, setup.actualheight];
        GameObject obj = Resources.Load("Prefabs/Grid") as GameObject;
        grid = GameObject.Instantiate(obj,
            new Vector3(setup.width / 2f, 0.1f, setup.height / 2f),
            Quaternion.Euler(90, 0, 0));
        grid.transform.localScale = new Vector3(setup.width, setup.height, 1f);
        grid.SetActive(false);
        
        SetupNavmesh();

        Selector = new Selector(grid);
        LoadSet(setup.startingset);

        LoadSetup(save);
        GenerateFence();
    }
    /// <summary>
    /// Looks up a NavMeshSurface on an object named NavMeshHolder. When none is found,
    /// navmeshsurface stays null and each nav mesh rebuild in this class is skipped.
    /// </summary>
    void SetupNavmesh() {
        if (GameObject.Find("NavMeshHolder")) {
            navmeshsurface = GameObject.Find("NavMeshHolder").GetComponent<NavMeshSurface>();
        }

    }
    /// <summary>
    /// Only border slots (row or column 0, or the last row or column) have fences. A wall there, or
    /// a caller flagging a freshly instantiated node, hides that fence. Otherwise an empty wall
    /// slot that is not the entrance and has a fence shows it again. DestroyNode calls this after
    /// clearing a slot, which is how removing a border wall brings its fence back.
    /// </summary>
    public void UpdateFence(Position pos, bool newlyinstantiated = false) {
        if (pos.x == 0 || pos.x == setup.actualwidth - 1 || pos.y == 0 || pos.y == setup.actualheight - 1) {
            if (nodes[pos.x, pos.y] is WallNode || newlyinstantiated) {
                if (fences.ContainsKey(pos)) {
                    fences[pos].SetActive(false);
                    return;
                }
            }
            if (!(nodes[pos.x, pos.y] is WallNode) && IsWall(pos) && fences.ContainsKey(pos) && !(nodes[pos.x, pos.y] is EntranceNode)) {
                fences[pos].SetActive(true);
            }
        }
    }
    /// <summary>
    /// Selects the first floor and first wall of a named set and loads that set's entrance prefab
    /// from a path built with the set name's first letter upper-cased. It also loads the
    /// buyable-tile prefab used by the buy, sell and revert code.
    /// </summary>
    public void LoadSet(string setname) {
        selectedfloor = new Swatch(setname + "_floor0", string.Empty);
        selectedwall = new Swatch(setname + "_wall0", setname);
        entrance = Resources.Load("Prefabs/SpreadsheetObjects/Structure/Wall/" + ProjectUtility.FirstLetterToUpper(setname) + "_Entrance0") as GameObject;
        buyabletile = Resources.Load("Prefabs/BuyableTile") as GameObject;
    }
    /// <summary>
    /// Selects a wall by catalogue key. The cast requires the catalogue entry to be a Structure,
    /// whose set then drives the pillar swatches through selectedwall.
    /// </summary>
    public void SetWallSwatch(string key) {
        Structure structure = (Structure)GameManager.Game.Furniture["wall"][key];
        selectedwall = new Swatch(key, structure.set);
        if (GameManager.gameUIIsValid)
            GameManager.GameUI.swatch.wallPreview.PreviewObject(GameManager.Game.Furniture["wall"][selectedwall.id].prefab, RadialPreview.Mode.Wall);
    }
    /// <summary>
    /// Selects a floor by key and shows its prefab in the floor preview when the UI exists.
    /// </summary>
    public void SetFloorSwatch(string key) {
        selectedfloor = new Swatch(key, string.Empty);
        if (GameManager.gameUIIsValid)
            GameManager.GameUI.swatch.floorPreview.PreviewObject(GameManager.Game.Furniture["floor"][selectedfloor.id].prefab, RadialPreview.Mode.Floor);
    }
    /// <summary>
    /// Swaps the entrance for another catalogue entry at the same position and does nothing when
    /// the key already matches. Only the slot at pos is destroyed, because pos.x + 2 holds the same
    /// object; the new node is then written into both slots. entrancenode must already be set.
    /// </summary>
    public void SetEntrance(string key) {
        if (entrancenode.id != key) {

            Position pos = entrancenode.position;
            DestroyNode(pos);
            entrancenode = new EntranceNode(key, pos.x, pos.y, GameManager.Game.Furniture["wall"][key].prefab, this);
            nodes[pos.x, pos.y] = entrancenode;
            nodes[pos.x + 2, pos.y] = entrancenode;
        }
    }
    /// <summary>
    /// Fills a new grid. Every interior floor slot becomes either a bought starting tile or an
    /// unbought buyable tile. Then walls are refreshed, the entrance and any window walls are
    /// placed, and all pillars are computed with random straight-run pillars. Finally the player is
    /// moved onto the starting area and the fences, world offset and nav mesh follow.
    /// </summary>
    public void InitialSetup() {
        // widthoffset centres the starting area: it is half the spare tile count, doubled to turn
        // tiles into node indices. For example, width 10 and startingwidth 4 give (10 - 4) / 2 =
        // 3, then 6.
        int widthoffset = (setup.width - setup.startingwidth) / 2;
        widthoffset *= 2;
        for (int x = 1; x < setup.actualwidth - 1; x++) {
            for (int y = 1; y < setup.actualheight - 1; y++) {
                // Skips wall and pillar slots, so only odd-odd floor slots are filled here.
                if (x % 2 == 0 || y % 2 == 0) {
                    continue;
                }
                // Tests the starting rectangle in node indices. With startingwidth 4 and offset 6,
                // odd x from 6 up to but not including 15 gives 7, 9, 11 and 13, which is four
                // tiles. With startingheight 3, odd y below 7 gives rows 1, 3 and 5 from the
                // bottom edge.
                if (x < setup.startingwidth * 2 + (1 + widthoffset) && y < (setup.startingheight * 2 + 1) && x >= widthoffset) {
                    nodes[x, y] = new FloorNode(selectedfloor.id, x, y, selectedfloor.obj, true, true);
                } else {
                    nodes[x, y] = new FloorNode("buyable", x, y, buyabletile, false, true);
                }
            }
        }
        // For the kit0 wall set, three fixed starting tiles are swapped for the kit0_floor1 floor,
        // at positions measured from the starting area's offset.
        Swatch wornfloor = new Swatch("kit0_floor1", string.Empty);
        Position[] worntiles = new Position[3];
        worntiles[0] = new Position((1) + widthoffset, 1);
        worntiles[1] = new Position((3) + widthoffset, 5);
        worntiles[2] = new Position((5) + widthoffset, 5);
        if (selectedwall.set == "kit0") {
            for (int i = 0; i < 3; i++) {
                DestroyNode(worntiles[i]);
                nodes[worntiles[i].x, worntiles[i].y] = new FloorNode(wornfloor.id, worntiles[i].x, worntiles[i].y, wornfloor.obj, true, true);
            }
        }

        //update normal walls when placed
        for (int x = 1; x < setup.actualwidth - 1; x++) {
            for (int y = 1; y < setup.actualheight - 1; y++) {
                if (nodes[x, y] != null) {
                    if (nodes[x, y] is FloorNode) {
                        FloorNode floor = (FloorNode)nodes[x, y];
                        floor.UpdateWalls();
                    }
                }
            }
        }

        // center is the odd node index of the wall slot under tile floor(width / 2) - 1. For width
        // 10 it is 5 * 2 - 1 = 9, so the entrance fills bottom-row wall slots 9 and 11, under
        // tiles 4 and 5.
        int center = Mathf.FloorToInt(setup.width / 2f) * 2 - 1;
        // DestroyNode dereferences the slot, so both entrance slots must already hold a node here.
        // The second slot is then aliased to the first, so one EntranceNode covers both.
        DestroyNode(center, 0);
        nodes[center, 0] = new EntranceNode(selectedwall.set + "_entrance", center, 0, entrance, this);
        DestroyNode(center + 2, 0);
        nodes[center + 2, 0] = nodes[center, 0];
        entrancenode = (EntranceNode)nodes[center, 0];

        //window wall in kit0
        if (GameManager.Game.Furniture["wall"].ContainsKey(selectedwall.set + "_wallwindow")) {
            // The window walls go into the bottom-row slots at node offsets 1 and 7 from the
            // starting area, and only when the current set has a wallwindow catalogue entry.
            DestroyNode(1 + widthoffset, 0);
            nodes[1 + widthoffset, 0] = new WallNode(selectedwall.set + "_wallwindow", 1 + widthoffset, 0, GameManager.Game.Furniture["wall"][selectedwall.set + "_wallwindow"].prefab);
            DestroyNode(7 + widthoffset, 0);
            nodes[7 + widthoffset, 0] = new WallNode(selectedwall.set + "_wallwindow", 7 + widthoffset, 0, GameManager.Game.Furniture["wall"][selectedwall.set + "_wallwindow"].prefab);
        }

        //keeps the tiles in front of the entrance from being destroyed
        nodes[3 + widthoffset, 1].candestroy = false;
        nodes[5 + widthoffset, 1].candestroy = false;

        //pillar specific for kit0
        if (nodes[4 + widthoffset, 0] is PillarNode) {
            DestroyNode(4 + widthoffset, 0);
        }

        // Every even-even pillar slot is recomputed, including the border corners. With dorandom
        // true, straight wall runs get a pillar about half the time instead of only where wall
        // sets differ.
        for (int x = 0; x < setup.actualwidth; x += 2) {
            for (int y = 0; y < setup.actualheight; y += 2) {
                UpdatePillar(x, y, true);
            }
        }
        // The player is placed over the starting tile at node (5 + offset, 3), half a unit further
        // along z, keeping its current height.
        Vector3 posForPlayer = GameManager.Player.gameObject.transform.position;
        posForPlayer.x = nodes[5 + widthoffset, 3].instantiated.transform.position.x;
        posForPlayer.z = nodes[5 + widthoffset, 3].instantiated.transform.position.z + 0.5f;
        GameManager.Player.gameObject.transform.position = posForPlayer;
        // Fences are generated after the entrance exists, so the entrance slots get none.
        GenerateFence();
        MoveWorld();

        // The nav mesh rebuild is deferred through DelayMethod instead of running inline, and it
        // is skipped when no surface was found.
        if (navmeshsurface != null) {
            GameManager.self.DelayMethod(() => {
                navmeshsurface.BuildNavMesh();
            });
        }

    }
    /// <summary>
    /// Recreates nodes from saved slot data by type name. Slots with no data, no type or an empty
    /// id stay null, as do slots with unknown types. Pillars come from the save with their stored
    /// rotation rather than from UpdatePillar, so the saved shapes return exactly. The first
    /// EntranceNode entry builds the entrance and each later entry reuses it, restoring the shared
    /// pair.
    /// </summary>
    public void LoadSetup(SaveHolder save) {
        for (int x = 0; x < save.nodes.GetLength(0); x++) {
            for (int y = 0; y < save.nodes.GetLength(1); y++) {
                if (save.nodes[x, y] == null || save.nodes[x, y].type == null || save.nodes[x, y].id == "" || save.nodes[x, y].id == string.Empty) {
                    continue;
                }
                switch (save.nodes[x, y].type) {
                    case "FloorNode":
                        // Buyable tiles use the generic prefab. Other floors look up their prefab
                        // in the floor catalogue, whose indexer throws for an id it does not
                        // contain.
                        if (save.nodes[x, y].id == "buyable")
                            nodes[x, y] = new FloorNode("buyable", x, y, buyabletile, save.nodes[x, y].bought, true);
                        else
                            nodes[x, y] = new FloorNode(save.nodes[x, y].id, x, y, GameManager.Game.Furniture["floor"][save.nodes[x, y].id].prefab, save.nodes[x, y].bought, true);
                        nodes[x, y].candestroy = save.nodes[x, y].candestroy;
                        break;
                    case "WallNode":
                        nodes[x, y] = new WallNode(save.nodes[x, y].id, x, y, GameManager.Game.Furniture["wall"][save.nodes[x, y].id].prefab);
                        // Wall pieces whose object sits on layer 9 get their Interactable's
                        // onPlaced event invoked after being rebuilt.
                        if (nodes[x, y].instantiated.layer == 9) {
                            Interactable interactable = nodes[x, y].instantiated.GetComponent<Interactable>();
                            interactable.onPlaced.Invoke();
                        }
                        break;
                    case "PillarNode":
                        nodes[x, y] = new PillarNode(save.nodes[x, y].id, x, y, GameManager.Game.Furniture["wall"][save.nodes[x, y].id].prefab, Quaternion.Euler(save.nodes[x, y].rotation.x, save.nodes[x, y].rotation.y, save.nodes[x, y].rotation.z));
                        break;
                    case "EntranceNode":
                        if (entrancenode == null) {
                            entrancenode = new EntranceNode(save.nodes[x, y].id, x, y, GameManager.Game.Furniture["wall"][save.nodes[x, y].id].prefab, this);
                            nodes[x, y] = entrancenode;
                        } else {
                            nodes[x, y] = entrancenode;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        // MoveWorld runs here for saved layouts; InitialSetup runs it for new ones.
        MoveWorld();

        if (navmeshsurface != null) {
            GameManager.self.DelayMethod(() => {
                navmeshsurface.BuildNavMesh();
            });
        }

    }
    /// <summary>
    /// Shifts the scene objects named Lighting &amp; Environment and Plane along x when floor(width
    /// / 2) falls outside 5 to 10. The shift is 5 minus that value, subtracted from x: width 24
    /// gives 12 and moves them by +7, and width 6 gives 3 and moves them by -2. Positions are
    /// adjusted relative to where the objects already are, so each call shifts them again.
    /// </summary>
    void MoveWorld() {
        int widthDif = Mathf.FloorToInt(setup.width / 2f);
        int moveInter = 0;
        if (widthDif < 5 || widthDif > 10) {
            moveInter = 5 - widthDif;
            GameObject lighting = GameObject.Find("Lighting & Environment");
            GameObject plane = GameObject.Find("Plane");
            if (lighting != null) {
                Vector3 lightingNewPos = lighting.transform.position;
                lightingNewPos.x -= moveInter;
                lighting.transform.position = lightingNewPos;
            }
            if (plane != null) {
                Vector3 planeNewPos = plane.transform.position;
                planeNewPos.x -= moveInter;
                plane.transform.position = planeNewPos;
            }
        }
    }
    /// <summary>
    /// Places one fence per border tile edge plus four corner posts, and records each fence's first
    /// child in fences under the node slot it guards. World tile i maps to node index 2i + 1.
    /// Bottom fences sit at z 0 and top fences at z height; left and right fences are turned 90
    /// degrees and placed at z i + 1. Fences over existing walls start hidden.
    /// </summary>
    public void GenerateFence() {
        GameObject obj = Resources.Load("Prefabs/Fence") as GameObject;
        GameObject post = Resources.Load("Prefabs/FencePost") as GameObject;

        // start and end are both 0, so the loops cover tiles 0 to width - 1 and 0 to height - 1
        // and the far edges land exactly at width and height.
        int start = 0;
        int end = 0;

        for (int i = start; i < setup.width + end; i++) {
            GameObject fence = null;
            // Here y holds the node index 2i + 1, used as the x of the bottom and top slots; for
            // tile 4 it is 9.
            int y = i * 2 + 1;
            if (!(nodes[y, start] is EntranceNode)) {
                fence = GameObject.Instantiate(obj, new Vector3(i, 0, start), Quaternion.Euler(0, 0, 0));
                fences[new Position(y, start)] = fence.transform.GetChild(0).gameObject;
            }
            if (nodes[y, start] is WallNode) {
                fences[new Position(y, start)].SetActive(false);
            }
            fence = GameObject.Instantiate(obj, new Vector3(i, 0, setup.height + end), Quaternion.Euler(0, 0, 0));
            // The top-edge key uses the last row, actualheight - 1, while the fence itself sits at
            // z height in world units.
            fences[new Position(y, (setup.actualheight + end - 1))] = fence.transform.GetChild(0).gameObject;
            if (nodes[y, setup.actualheight + end - 1] is WallNode) {
                fences[new Position(y, (setup.actualheight + end - 1))].SetActive(false);
            }
        }
        for (int i = start; i < setup.height + end; i++) {
            // For the side edges, the same 2i + 1 index is the row of the slot.
            int y = i * 2 + 1;
            GameObject fence = null;
            fence = GameObject.Instantiate(obj, new Vector3(start, 0, i + 1), Quaternion.Euler(0, 90, 0));
            fences[new Position(start, y)] = fence.transform.GetChild(0).gameObject;
            if (nodes[start, y] is WallNode) {
                fences[new Position(start, y)].SetActive(false);
            }
            fence = GameObject.Instantiate(obj, new Vector3(setup.width + end, 0, i + 1), Quaternion.Euler(0, 90, 0));
            fences[new Position((setup.actualwidth + end - 1), y)] = fence.transform.GetChild(0).gameObject;
            if (nodes[(setup.actualwidth + end - 1), y] is WallNode) {
                fences[new Position((setup.actualwidth + end - 1), y)].SetActive(false);
            }
        }
        // Corner posts go at the four outer corners, in world units.
        GameObject.Instantiate(post, new Vector3(start, 0, start), Quaternion.identity);
        GameObject.Instantiate(post, new Vector3(start, 0, setup.height + end), Quaternion.identity);
        GameObject.Instantiate(post, new Vector3(setup.width + end, 0, start), Quaternion.identity);
        GameObject.Instantiate(post, new Vector3(setup.width + end, 0, setup.height + end), Quaternion.identity);
    }
    /// <summary>
    /// Removes the node at a slot and schedules furniture checks for the space it occupied. The
    /// collider bounds are copied before Destroy; Bounds is a value type, so the copy survives
    /// after the object is gone. A wall's collider is read unconditionally, a floor's only when one
    /// exists, and pillar and entrance slots get no check. The slot must be non-null, and its fence
    /// is refreshed afterwards.
    /// </summary>
    public void DestroyNode(int x, int y) {
        Bounds structurebounds = new Bounds();
        DestroyType type = DestroyType.None;
        if (nodes[x, y] is WallNode) {
            Collider collider = nodes[x, y].instantiated.GetComponent<Collider>();
            structurebounds = collider.bounds;
            type = DestroyType.Wall;
        } else if (nodes[x, y] is FloorNode) {
            Collider collider = nodes[x, y].instantiated.GetComponent<Collider>();
            if (collider != null) {
                structurebounds = collider.bounds;
                type = DestroyType.Floor;
            }
        }
        switch (type) {
            case DestroyType.Floor:
                GameManager.self.DelayMethod(() => {
                    // Furniture that overlapped the removed floor is rechecked later; anything
                    // without a Floor collider beneath it gets marked for removal.
                    ValidateFurniture(structurebounds, false);
                });
                break;
            case DestroyType.Wall:
                // The wall node is captured so that its own shelf check can still run after the
                // slot is cleared.
                WallNode wallnode = (WallNode)nodes[x, y];
                GameManager.self.DelayMethod(() => {
                    ValidateFurniture(structurebounds, false);
                    wallnode.ValidateShelves(false);
                });
                break;
        }
        nodes[x, y].Destroy();
        nodes[x, y] = null;
        // The fence refresh goes through GameManager.Shop.Grid. With newlyinstantiated false, an
        // emptied border wall slot shows its fence again.
        GameManager.Shop.Grid.UpdateFence(new Position(x, y), false);
    }
    public void DestroyNode(Position pos) {
        DestroyNode(pos.x, pos.y);
    }
    public void UpdateTile(Position pos) {
        UpdateTile(pos.x, pos.y);
    }
    /// <summary>
    /// Refreshes a floor tile after it changes. Non-floor slots are skipped; otherwise the
    /// FloorNode updates its walls and the four diagonal pillar slots are recomputed without random
    /// pillars. The loops step by 2 from x - 1 and y - 1, so they visit only (x ± 1, y ± 1).
    /// </summary>
    public void UpdateTile(int x, int y) {
        if (!(nodes[x, y] is FloorNode)) {
            return;
        }
        FloorNode floor = (FloorNode)nodes[x, y];
        floor.UpdateWalls();
        for (int i = x - 1; i < x + 2; i += 2) {
            for (int j = y - 1; j < y + 2; j += 2) {
                UpdatePillar(i, j, false);
            }
        }
    }
    /// <summary>
    /// The same diagonal pillar pass as UpdateTile, without touching the floor's walls.
    /// UpdatePillar indexes the slot directly, so callers pass interior floor coordinates.
    /// </summary>
    public void UpdatePillarsOnTile(int x, int y) {
        for (int i = x - 1; i < x + 2; i += 2) {
            for (int j = y - 1; j < y + 2; j += 2) {
                UpdatePillar(i, j, false);
            }
        }
    }
    /// <summary>
    /// Recomputes the two pillar slots at the ends of a wall segment. A segment with even x is
    /// vertical, so its ends are above and below it; otherwise it is horizontal and its ends are
    /// left and right. For (4, 3) the ends are (4, 4) and (4, 2).
    /// </summary>
    void UpdateWallPillars(Position pos, bool dorandom = true) {
        if (pos.x % 2 == 0) {
            UpdatePillar(pos.x, pos.y + 1, dorandom);
            UpdatePillar(pos.x, pos.y - 1, dorandom);
        } else {
            UpdatePillar(pos.x + 1, pos.y, dorandom);
            UpdatePillar(pos.x - 1, pos.y, dorandom);
        }
    }
    /// <summary>
    /// Adds or removes one wall; the entrance is never toggled. Removal re-runs the end pillars
    /// with dorandom left at its default of true, while placement passes false. A wall is placed
    /// only when a floor tile on either side of it is bought.
    /// </summary>
    public void ToggleWall(Position pos, bool calculatedifference = true) {
        if (nodes[pos.x, pos.y] is EntranceNode) {
            return;
        }
        if (nodes[pos.x, pos.y] is WallNode) {
            DestroyNode(pos.x, pos.y);
            UpdateWallPillars(pos);
        } else {
            if (pos.x % 2 == 0) {
                // Passes when either in-bounds floor neighbour on the left or right is bought.
                if (((!InBounds(pos.Left) && GetNode(pos.Right).bought) || (!InBounds(pos.Right) && GetNode(pos.Left).bought)) || ((InBounds(pos.Left) && GetNode(pos.Left).bought) || (InBounds(pos.Right) && GetNode(pos.Right).bought))) {
                    nodes[pos.x, pos.y] = new WallNode(selectedwall.id, pos.x, pos.y, selectedwall.obj);
                    UpdateWallPillars(pos, false);
                } else {
                    Debug.Log("You have not bought the adjacent floor tile");
                }
            } else {
                if (((!InBounds(pos.Down) && GetNode(pos.Up).bought) || (!InBounds(pos.Up) && GetNode(pos.Down).bought)) || ((InBounds(pos.Up) && GetNode(pos.Up).bought) || (InBounds(pos.Down) && GetNode(pos.Down).bought))) {
                    nodes[pos.x, pos.y] = new WallNode(selectedwall.id, pos.x, pos.y, selectedwall.obj);
                    UpdateWallPillars(pos, false);
                } else {
                    Debug.Log("You have not bought the adjacent floor tile");
                }
            }
        }
        // Pricing is skipped when calculatedifference is false; the placement sound plays either
        // way.
        if (calculatedifference) {
            CalculateDifference();
        }
        App.Audio.ShopLayoutPlace();
    }
    /// <summary>
    /// Rebuilds one pillar slot from its four wall neighbours. Any old pillar is removed first, so
    /// the result depends only on the walls now present. A straight run gets a plain pillar only
    /// where the two walls come from different sets, or at random when dorandom is set. Every other
    /// shape picks a pillar by how many sides have walls, and entrance edges then get a plain
    /// pillar if the slot is still empty.
    /// </summary>
    public void UpdatePillar(int x, int y, bool dorandom = true) {
        if (nodes[x, y] is PillarNode) {
            nodes[x, y].Destroy();
            nodes[x, y] = null;
        }
        bool spawned = false;
        // Straight horizontal run: walls to the left and right, none above or below.
        if ((InBounds(x + 1, y) && nodes[x + 1, y] is WallNode) && (InBounds(x - 1, y) && nodes[x - 1, y] is WallNode)) {
            if (!(InBounds(x, y + 1)) || (InBounds(x, y + 1) && !(nodes[x, y + 1] is WallNode))) {
                if (!(InBounds(x, y - 1)) || (InBounds(x, y - 1) && !(nodes[x, y - 1] is WallNode))) {
                    // Without randomness, a pillar marks where two wall sets meet, comparing the
                    // set of each wall's catalogue entry.
                    if (!dorandom) {
                        if (GameManager.Game.Furniture["wall"][nodes[x - 1, y].id].set != GameManager.Game.Furniture["wall"][nodes[x + 1, y].id].set) { nodes[x, y] = new PillarNode(selectedpillar.id, x, y, selectedpillar.obj); }
                    } else {
                        // Integer Random.Range excludes its upper bound, so it yields 1 to 99, and
                        // values below 50 place a pillar in 49 of 99 cases.
                        if (UnityEngine.Random.Range(1, 100) < 50) { nodes[x, y] = new PillarNode(selectedpillar.id, x, y, selectedpillar.obj); }
                    }
                    // spawned is set even when no pillar was placed, so a straight run never falls
                    // through to the shapes counted below.
                    spawned = true;
                }
            }
        }
        // Straight vertical run, following the same rules as the horizontal case.
        if (!spawned && (InBounds(x, y + 1) && nodes[x, y + 1] is WallNode) && (InBounds(x, y - 1) && nodes[x, y - 1] is WallNode)) {
            if (!(InBounds(x + 1, y)) || (InBounds(x + 1, y) && !(nodes[x + 1, y] is WallNode))) {
                if (!(InBounds(x - 1, y)) || (InBounds(x - 1, y) && !(nodes[x - 1, y] is WallNode))) {
                    if (!dorandom) {
                        if (GameManager.Game.Furniture["wall"][nodes[x, y - 1].id].set != GameManager.Game.Furniture["wall"][nodes[x, y + 1].id].set) { nodes[x, y] = new PillarNode(selectedpillar.id, x, y, selectedpillar.obj); }
                    } else {
                        if (UnityEngine.Random.Range(1, 100) < 50) { nodes[x, y] = new PillarNode(selectedpillar.id, x, y, selectedpillar.obj); }
                    }
                    spawned = true;
                }
            }
        }
        // Neighbours are appended in the fixed order top, right, bottom, left, so each shape has
        // exactly one spelling; walls to the right and below give rb.
        if (!spawned) {
            string outputdata = string.Empty;
            if (InBounds(x, y + 1) && nodes[x, y + 1] is WallNode) {
                outputdata += "t";
            }
            if (InBounds(x + 1, y) && nodes[x + 1, y] is WallNode) {
                outputdata += "r";
            }
            if (InBounds(x, y - 1) && nodes[x, y - 1] is WallNode) {
                outputdata += "b";
            }
            if (InBounds(x - 1, y) && nodes[x - 1, y] is WallNode) {
                outputdata += "l";
            }
            // One wall gives a plain end pillar and four give a cross piece. Two-wall keys
            // reaching here are always corners, since straight pairs were handled above: tr keeps
            // 0 degrees, and rb, bl and tl turn 90, 180 and 270. Three-wall keys trb, rbl and tbl
            // turn 90, 180 and 270, with trl at 0. No walls leaves the slot empty.
            switch (outputdata.Length) {
                case 1:
                    nodes[x, y] = new PillarNode(selectedpillar.id, x, y, selectedpillar.obj);
                    break;
                case 2:
                    Quaternion angles = Quaternion.Euler(0, 0, 0);
                    switch (outputdata) {
                        case "rb":
                            angles = Quaternion.Euler(0, 90, 0);
                            break;
                        case "bl":
                            angles = Quaternion.Euler(0, 180, 0);
                            break;
                        case "tl":
                            angles = Quaternion.Euler(0, 270, 0);
                            break;
                        default:
                            break;
                    }
                    nodes[x, y] = new PillarNode(selectedpillar2.id, x, y, selectedpillar2.obj, angles);
                    break;
                case 3:
                    angles = Quaternion.Euler(0, 0, 0);
                    switch (outputdata) {
                        case "trb":
                            angles = Quaternion.Euler(0, 90, 0);
                            break;
                        case "rbl":
                            angles = Quaternion.Euler(0, 180, 0);
                            break;
                        case "tbl":
                            angles = Quaternion.Euler(0, 270, 0);
                            break;
                        default:
                            break;
                    }
                    nodes[x, y] = new PillarNode(selectedpillar3.id, x, y, selectedpillar3.obj, angles, Vector3.zero);
                    break;
                case 4:
                    nodes[x, y] = new PillarNode(selectedpillar4.id, x, y, selectedpillar4.obj, Vector3.zero);
                    break;
                default:
                    break;
            }
        }
        // A slot with an entrance on only one side gets a plain pillar if it is still empty, which
        // caps the outer ends of the entrance. The slot between the entrance's two halves has the
        // entrance on both sides and is not forced.
        if ((InBounds(x + 1, y) && nodes[x + 1, y] is EntranceNode) || (InBounds(x - 1, y) && nodes[x - 1, y] is EntranceNode)) {
            if (!(nodes[x + 1, y] is EntranceNode) || !(nodes[x - 1, y] is EntranceNode)) {
                if (nodes[x, y] == null) {
                    nodes[x, y] = new PillarNode(selectedpillar.id, x, y, selectedpillar.obj);
                }
            }
        }
    }
    /// <summary>
    /// Opens an editing session: it zeroes the running cost, snapshots the grid for pricing, change
    /// detection and Revert, and drops furniture marked in an earlier session. CalculateDifference
    /// and AcceptChanges read prenodes, so this must run first.
    /// </summary>
    public void StartBuying() {
        totalCost = 0;
        prenodes = nodes.Clone() as Node[,];
        toremove.Clear();
    }
    public void ResetMouseState() {
        downstate = DownState.None;
    }
    /// <summary>
    /// On press, records whether the slot is floor or wall and, for a floor, whether this drag
    /// sells or buys. A bought tile already showing the selected floor starts a sell; anything else
    /// starts a buy. Presses outside the grid change nothing.
    /// </summary>
    public void SetMouseDownState() {
        Position pos = Selector.GetGridPosition();
        if (!InBounds(pos)) {
            return;
        }
        if (IsFloor(pos)) {
            downstate = DownState.Floor;
            editstate = (nodes[pos.x, pos.y].bought && nodes[pos.x, pos.y].id == selectedfloor.id) ? EditState.Sell : EditState.Buy;
        } else {
            downstate = DownState.Wall;
        }
        currentnode = pos;
    }
    /// <summary>
    /// Handles each drag step after a press. Each new floor slot under the cursor is handled once,
    /// using the edit state chosen at the press; staying on the same slot or moving onto a wall or
    /// pillar slot does nothing.
    /// </summary>
    public void DragFloor() {
        Position posit = Selector.GetGridPosition();
        if (!InBounds(posit) || posit.Equals(currentnode) || !(nodes[posit.x, posit.y] is FloorNode)) {
            return;
        }
        currentnode = posit;
        HandleInteract();
    }
    /// <summary>
    /// Applies one click to the slot under the cursor. Empty slots get the selected wall if a
    /// neighbouring floor is bought; floors are bought, replaced or sold according to editstate;
    /// walls are removed or swapped. Changes that get past the guards play the placement sound,
    /// reprice the session and raise objective triggers.
    /// </summary>
    public void HandleInteract() {
        //On Click on a layout tile
        Position posit = Selector.GetGridPosition();
        if (!InBounds(posit)) {
            return;
        }
        // Only wall and pillar slots can be empty, so an empty slot means placing a wall. This
        // branch returns early, so the shared sound and pricing at the end do not run a second
        // time.
        if (nodes[posit.x, posit.y] == null) {
            if (posit.x % 2 == 0) {
                if (((!InBounds(posit.Left) && GetNode(posit.Right).bought) || (!InBounds(posit.Right) && GetNode(posit.Left).bought)) || ((InBounds(posit.Left) && GetNode(posit.Left).bought) || (InBounds(posit.Right) && GetNode(posit.Right).bought))) {
                    nodes[posit.x, posit.y] = new WallNode(selectedwall.id, posit.x, posit.y, selectedwall.obj);
                    UpdateWallPillars(posit, false);
                    App.Audio.ShopLayoutPlace();
                    CalculateDifference();
                    ObjectiveManager.HandleTrigger("wallchanged", 1);
                } else {
                    Debug.Log("You have not bought the adjacent floor tile");
                }
            } else {
                if (((!InBounds(posit.Down) && GetNode(posit.Up).bought) || (!InBounds(posit.Up) && GetNode(posit.Down).bought)) || ((InBounds(posit.Up) && GetNode(posit.Up).bought) || (InBounds(posit.Down) && GetNode(posit.Down).bought))) {
                    nodes[posit.x, posit.y] = new WallNode(selectedwall.id, posit.x, posit.y, selectedwall.obj);
                    UpdateWallPillars(posit, false);
                    App.Audio.ShopLayoutPlace();
                    CalculateDifference();
                    ObjectiveManager.HandleTrigger("wallchanged", 1);
                } else {
                    Debug.Log("You have not bought the adjacent floor tile");
                }
            }
            return;
        }
        // Tiles whose candestroy is false, such as the two in front of the entrance, refuse
        // selling.
        if (editstate == EditState.Sell && nodes[posit.x, posit.y].candestroy == false) {
            Debug.LogWarning("This tile cannot be sold as it's attached to the entrance");
            return;
        }
        if (nodes[posit.x, posit.y] is FloorNode) {
            if (nodes[posit.x, posit.y].bought == false && editstate == EditState.Buy) {
                DestroyNode(posit.x, posit.y);
                nodes[posit.x, posit.y] = new FloorNode(selectedfloor.id, posit.x, posit.y, selectedfloor.obj, true, true);
                UpdateTile(posit);

                ObjectiveManager.HandleTrigger("tilebought", 1);
                ObjectiveManager.HandleTrigger("tilechanged", 1);


            } else {
                //sell tile
                if (nodes[posit.x, posit.y].candestroy == true) {
                    // Replacing keeps the tile bought, so the bought-tile count and the price do
                    // not change.
                    if (nodes[posit.x, posit.y].id != selectedfloor.id && editstate == EditState.Buy) {//replacing
                        DestroyNode(posit.x, posit.y);
                        nodes[posit.x, posit.y] = new FloorNode(selectedfloor.id, posit.x, posit.y, selectedfloor.obj, true, true);
                    } else {//selling
                        // Selling restores a buyable tile, reactivates its object and refreshes
                        // the walls and pillars around it; the drop in bought tiles becomes a
                        // refund in CalculateDifference.
                        if (editstate == EditState.Sell) {
                            DestroyNode(posit.x, posit.y);
                            nodes[posit.x, posit.y] = new FloorNode("buyable", posit.x, posit.y, buyabletile, false, true);
                            nodes[posit.x, posit.y].instantiated.SetActive(true);
                            UpdateTile(posit.x, posit.y);
                        }

                    }
                } else { //trying to destroy node that can't be destroyed
                    // A protected tile may still change its floor in buy mode; the new node keeps
                    // candestroy false, so it stays unsellable.
                    if (nodes[posit.x, posit.y].candestroy == false && nodes[posit.x, posit.y].id != selectedfloor.id && editstate == EditState.Buy) { //trying to transform
                        DestroyNode(posit.x, posit.y);
                        nodes[posit.x, posit.y] = new FloorNode(selectedfloor.id, posit.x, posit.y, selectedfloor.obj, true, true);
                        nodes[posit.x, posit.y].candestroy = false;
                    } else {
                        if (nodes[posit.x, posit.y].candestroy == true) {
                            Debug.LogError("This should never trigger.");
                        }
                        return;
                    }
                }
            }
            ObjectiveManager.HandleTrigger("tilechanged", 1);
        } else {
            if (nodes[posit.x, posit.y] is EntranceNode) {
                Debug.Log("You can't remove the entrance");
                return;
            }

            // Clicking a wall removes it. If it differed from the selected wall, the selected wall
            // takes its place, so clicking a wall of the selected type deletes it and clicking any
            // other type swaps it. Pillars are recomputed after the removal and again after the
            // placement.
            string oldID = nodes[posit.x, posit.y].id;
            DestroyNode(posit.x, posit.y);
            UpdateWallPillars(posit, false);
            if (oldID != selectedwall.id) {
                nodes[posit.x, posit.y] = new WallNode(selectedwall.id, posit.x, posit.y, selectedwall.obj);
                UpdateWallPillars(posit, false);
            }
            ObjectiveManager.HandleTrigger("wallchanged", 1);

        }
        App.Audio.ShopLayoutPlace();
        CalculateDifference();

    }
    /// <summary>
    /// Decides whether furniture has lost its floor. Objects placeable Outside or Anywhere never
    /// count as outside. Otherwise a ray is cast straight down for 1 unit from
    /// CARPET_HEIGHT_RAYCAST at the object's x and z. The mask -513 sets every layer bit except
    /// 512, the mask ValidateFurniture searches for furniture, so the object is not hit. Hitting
    /// nothing, or a collider not tagged Floor, means outside.
    /// </summary>
    private bool IsFurnitureOutside(ShopObject obj) {
        if (obj.placement == Furniture.Placement.Outside || obj.placement == Furniture.Placement.Anywhere) {
            return false;
        }
        RaycastHit hit;
        Physics.Raycast(
            new Ray(new Vector3(obj.transform.position.x, PlacementValidation.CARPET_HEIGHT_RAYCAST, obj.transform.position.z), Vector3.down),
            out hit, 1f, -513);
        if (hit.collider != null && !hit.collider.CompareTag("Floor") || hit.collider == null) {
            return true;
        } else if (hit.collider != null && hit.collider.CompareTag("Floor")) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Runs the furniture check over another object's collider bounds; objects without a collider
    /// are ignored.
    /// </summary>
    public void CheckFurnitureCollision(GameObject obj, bool dir) {
        Collider collider = obj.GetComponent<Collider>();
        if (collider != null) {
            ValidateFurniture(collider.bounds, dir);
        }
    }
    /// <summary>
    /// Finds furniture colliders on mask 512 that overlap the given bounds. Each ShopObject found
    /// is marked invalid if it has no floor beneath it, or if its own box overlaps a collider on
    /// mask 2048 whose name lacks Support. Otherwise it is marked valid again, which can clear an
    /// earlier mark.
    /// </summary>
    private void ValidateFurniture(Bounds structurebounds, bool dir) { //need for buying and selling walls  
        Collider[] results = new Collider[10]; //Only checks 10 max
        Physics.OverlapBoxNonAlloc(structurebounds.center, structurebounds.extents, results, Quaternion.identity, 512);
        foreach (Collider result in results) {
            if (result != null) {
                ShopObject shopobject = result.gameObject.GetComponent<ShopObject>();
                if (shopobject == null) {
                    continue;
                }
                if (IsFurnitureOutside(shopobject)) {
                    MarkObjectAsInvalid(shopobject);
                    continue;
                }
                Collider[] objresults = new Collider[10];
                Bounds objectbounds = result.bounds;
                // Objects under 0.2 units tall are given 0.5 of height around the same centre, so
                // the overlap box reaches the structures beside them.
                if (objectbounds.size.y < 0.2f) {
                    objectbounds.size = new Vector3(objectbounds.size.x, 0.5f, objectbounds.size.z);
                }
                Physics.OverlapBoxNonAlloc(objectbounds.center, objectbounds.extents, objresults, Quaternion.identity, 2048);
                bool valid = true;
                foreach (Collider objresult in objresults) {
                    if (objresult != null) {
                        // Colliders whose name contains Support do not invalidate the object; any
                        // other hit does, and the loop stops at the first such hit.
                        if (!objresult.name.Contains("Support")) {
                            MarkObjectAsInvalid(shopobject);
                            valid = false;
                            break;
                        }
                    }
                }
                if (valid) {
                    MarkObjectAsValid(shopobject);
                }
            }
        }
    }
    /// <summary>
    /// Looks for wall-type furniture within 0.2 units on either side of a wall mount point, along z
    /// for an unrotated wall and along x for a rotated one. A dir of true marks such furniture
    /// valid; false marks it invalid.
    /// </summary>
    public void ValidateShelves(Vector3 wallmount, bool rotated, bool dir) {
        Vector3[] directions;
        if (!rotated) {
            directions = new Vector3[] { Vector3.forward, Vector3.back };
        } else {
            directions = new Vector3[] { Vector3.left, Vector3.right };
        }
        for (int i = 0; i < 2; i++) {
            RaycastHit hit;
            if (Physics.Raycast(new Ray(wallmount, directions[i]), out hit, 0.2f, 512)) {
                ShopObject shopobject = hit.collider.GetComponent<ShopObject>();
                if (shopobject != null) {
                    if (shopobject.furniture != null) {
                        if (shopobject.furniture.type == "wall") {
                            if (dir) {
                                MarkObjectAsValid(shopobject);
                            } else {
                                MarkObjectAsInvalid(shopobject);
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Clears the mark only from furniture that currently has one, and restores its normal look.
    /// </summary>
    private void MarkObjectAsValid(ShopObject shopobject) {
        if (toremove.Contains(shopobject)) {
            toremove.Remove(shopobject);
            shopobject.interactable.AppearInvalid(false, false);
        }
    }
    /// <summary>
    /// Adds each object once; the invalid look is applied only on the first mark.
    /// </summary>
    private void MarkObjectAsInvalid(ShopObject shopobject) {
        if (!toremove.Contains(shopobject)) {
            toremove.Add(shopobject);
            shopobject.interactable.AppearInvalid(true, false);
        }
    }
    /// <summary>
    /// Counts bought floor tiles in the given grid by visiting only odd-odd interior slots, each of
    /// which must hold a node.
    /// </summary>
    int GetFloorCount(Node[,] allnodes) {
        int count = 0;
        for (int x = 1; x < setup.actualwidth - 1; x += 2) {
            for (int y = 1; y < setup.actualheight - 1; y += 2) {
                if (allnodes[x, y].bought) {
                    count++;
                }
            }
        }
        return count;
    }
    /// <summary>
    /// Same count over the live grid; Accept reports it to the tiles_bought achievement.
    /// </summary>
    public int GetFloorCount() {
        int count = 0;
        for (int x = 1; x < setup.actualwidth - 1; x += 2) {
            for (int y = 1; y < setup.actualheight - 1; y += 2) {
                if (nodes[x, y].bought) {
                    count++;
                }
            }
        }
        return count;
    }
    /// <summary>
    /// Price of the next tile when count tiles are owned: floor(count * (count - 1) / 8 + 5). The
    /// product is an integer and the division is float. A count of 0 or 1 costs 5, count 12 costs
    /// floor(16.5 + 5) = 21, and count 20 costs floor(52.5) = 52.
    /// </summary>
    private int GetCurrentTilePrice(int count) {
        return Mathf.FloorToInt(count * (count - 1) / 8f + 5);
    }
    /// <summary>
    /// Recomputes the whole session's net tile cost from the snapshot instead of accumulating it
    /// per click. Buying walks up the price curve from the old count, and selling refunds the
    /// prices of the last tiles owned, so selling undoes buying exactly. From 12 tiles, 14 now
    /// costs price(12) + price(13) = 21 + 24 = 45, and 10 now gives -(price(11) + price(10)) = -(18
    /// + 16) = -34. Walls and floor swaps cost nothing here.
    /// </summary>
    private void CalculateDifference() {
        if (!GameManager.GameUI.money.subtotal.gameObject.activeSelf) GameManager.GameUI.money.subtotal.gameObject.SetActive(true);
        int difference = 0;
        int previousTiles = GetFloorCount(prenodes);
        int currentTiles = GetFloorCount(nodes);
        if (previousTiles > currentTiles) { //selling
            for (int i = 0; i < Mathf.Abs(currentTiles - previousTiles); i++) {
                difference -= GetCurrentTilePrice(previousTiles - i - 1);
            }
        } else {
            for (int i = 0; i < currentTiles - previousTiles; i++) {
                difference += GetCurrentTilePrice(previousTiles + i);
            }
        }
        // When the total changes, the popup at the selector shows old minus new, so buying shows a
        // negative amount. The subtotal receives old and new before totalCost is overwritten.
        if (totalCost != difference) {
            GameManager.GameUI.CostIndicator(Selector.transform.position, totalCost - difference);
            GameManager.GameUI.money.subtotal.SetCost(totalCost, difference);
            totalCost = difference;
        }
    }
    /// <summary>
    /// Ends the session. Accepting charges totalCost if the shop can afford it, asking for
    /// confirmation first when furniture is marked for removal; a negative total is a refund and
    /// always passes the money check. Cancelling asks before reverting only when some slot differs
    /// from the snapshot. Either way, the outcome is handed to SwitchViewMode.
    /// </summary>
    public void AcceptChanges(bool accept) {
        bool changesdetected = false;
        for (int x = 0; x < nodes.GetLength(0); x++) {
            for (int y = 0; y < nodes.GetLength(1); y++) {
                // Slots are compared by null-ness and then by id, and the scan stops at the first
                // difference, so a node rebuilt with the same id counts as unchanged.
                if ((nodes[x, y] == null && prenodes[x, y] != null) ||
                    (nodes[x, y] != null && prenodes[x, y] == null) ||
                    ((nodes[x, y] != null && prenodes[x, y] != null) && nodes[x, y].id != prenodes[x, y].id)) {
                    changesdetected = true;
                    break;
                }
            }
            if (changesdetected) break;
        }
        if (accept) {
            if (totalCost <= GameManager.Shop.money) {
                if (toremove.Count > 0) {
                    GameManager.GameUI.Confirmation(Translator.Translate("confirm") + "\n\n" + Translator.Translate("confirmLayout"), false).Choice(() => {
                        GameManager.Shop.ModMoney(-totalCost);
                        GameManager.GameUI.money.subtotal.gameObject.SetActive(false);
                        GameManager.Player.SwitchViewMode(true).Invoke();
                        ObjectiveManager.HandleTrigger("acceptlayout", 1);
                    }, "okay", "no");
                } else {
                    GameManager.Shop.ModMoney(-totalCost);
                    GameManager.GameUI.money.subtotal.gameObject.SetActive(false);
                    GameManager.Player.SwitchViewMode(true).Invoke();
                    ObjectiveManager.HandleTrigger("acceptlayout", 1);
                }
            } else {
                GameManager.GameUI.Confirmation(Translator.Translate("notEnoughMoney"), false);
            }
        } else {
            if (changesdetected) {
                GameManager.GameUI.Confirmation(Translator.Translate("confirmRevert"), false).Choice(() => {
                    SwitchToPlayMode();
                }, "okay", "no");
            } else {
                SwitchToPlayMode();
            }
        }
    }
    /// <summary>
    /// Leaves edit mode without charging: it hides the subtotal, switches the view mode with false
    /// and raises the cancel trigger.
    /// </summary>
    public void SwitchToPlayMode() {
        GameManager.GameUI.money.subtotal.gameObject.SetActive(false);
        GameManager.Player.SwitchViewMode(false).Invoke();
        ObjectiveManager.HandleTrigger("cancellayout", 1);
    }
    /// <summary>
    /// Commits removal of marked furniture. Displays return their items, and storages give back
    /// their capacity and leave the shop's storage list, before each object is sold. The type
    /// checks are exact, so subclasses of Display or Storage get only SellFurniture. Afterwards
    /// overburdening is rechecked as total item count against capacity, all furniture is
    /// revalidated later, the nav mesh is rebuilt at once and the bought-tile count goes to the
    /// achievement.
    /// </summary>
    public void Accept() {
        foreach (ShopObject shopobject in toremove) {
            if (shopobject.GetType() == typeof(Display)) {
                Display display = (Display)shopobject;
                display.ReturnItemsToInventory();
            } else if (shopobject.GetType() == typeof(Storage)) {
                Storage storage = (Storage)shopobject;
                GameManager.Shop.ModCapacity(-storage.furniture.capacity);
                GameManager.Shop.storages.Remove(storage);
            }
            shopobject.SellFurniture();
        }
        GameManager.Player.Overburdened(GameManager.Shop.inventory.Values.Sum(items => items.Count) > GameManager.Shop.capacity);
        GameManager.self.DelayMethod(() => {
            GameManager.Shop.ValidateAllFurniture();
        });
        if (navmeshsurface != null) {
            navmeshsurface.BuildNavMesh();
        }

        AchievementManager.CheckAchievement("tiles_bought", GetFloorCount());
    }
    /// <summary>
    /// Rolls the grid back to the snapshot slot by slot. Added pieces are destroyed, removed ones
    /// are rebuilt, and pieces whose id changed are rebuilt from the snapshot's id and prefab.
    /// Pillars return with their saved rotation instead of being recomputed, so random straight-run
    /// pillars come back exactly. Floors are restored by bought state, replaced floors keep their
    /// old candestroy flag, and a changed entrance goes through SetEntrance. Finally, marked
    /// furniture loses its invalid look and the cost resets.
    /// </summary>
    public void Revert() {
        List<FloorNode> bought = new List<FloorNode>();
        for (int x = 0; x < setup.actualwidth; x++) {
            for (int y = 0; y < setup.actualheight; y++) {
                if (nodes[x, y] is PillarNode && prenodes[x, y] == null) {
                    DestroyNode(x, y);
                    continue;
                } else if (nodes[x, y] is PillarNode && prenodes[x, y] is PillarNode) {
                    if (prenodes[x, y].id != nodes[x, y].id) {
                        DestroyNode(x, y);
                        PillarNode pre = (PillarNode)prenodes[x, y];
                        nodes[x, y] = new PillarNode(prenodes[x, y].id, x, y, prenodes[x, y].prefab, pre.rotation);
                    }
                    continue;
                } else if (nodes[x, y] == null && prenodes[x, y] is PillarNode) {
                    PillarNode pre = (PillarNode)prenodes[x, y];
                    nodes[x, y] = new PillarNode(prenodes[x, y].id, x, y, prenodes[x, y].prefab, pre.rotation);
                } else if (prenodes[x, y] is WallNode && nodes[x, y] == null) {
                    nodes[x, y] = new WallNode(prenodes[x, y].id, x, y, prenodes[x, y].prefab);
                } else if (nodes[x, y] is WallNode && prenodes[x, y] == null) {
                    DestroyNode(x, y);
                } else if (nodes[x, y] is WallNode && prenodes[x, y] is WallNode) {
                    if (prenodes[x, y].id != nodes[x, y].id) {
                        DestroyNode(x, y);
                        nodes[x, y] = new WallNode(prenodes[x, y].id, x, y, prenodes[x, y].prefab);
                    }
                    continue;
                } else if (prenodes[x, y] is FloorNode && !(nodes[x, y].bought) && prenodes[x, y].bought) {
                    DestroyNode(x, y);
                    nodes[x, y] = new FloorNode(prenodes[x, y].id, x, y, prenodes[x, y].prefab, true, true);
                    bought.Add((FloorNode)nodes[x, y]);
                } else if (nodes[x, y] is FloorNode && !(prenodes[x, y].bought) && nodes[x, y].bought) { //unbuy
                    DestroyNode(x, y);
                    nodes[x, y] = new FloorNode("buyable", x, y, buyabletile, false, true);
                    bought.Add((FloorNode)nodes[x, y]);
                } else if (nodes[x, y] is FloorNode && prenodes[x, y] is FloorNode && nodes[x, y].id != prenodes[x, y].id && nodes[x, y].bought && prenodes[x, y].bought) { //replaced
                    DestroyNode(x, y);
                    nodes[x, y] = new FloorNode(prenodes[x, y].id, x, y, prenodes[x, y].prefab, true, prenodes[x, y].candestroy);
                } else if (prenodes[x, y] is EntranceNode && prenodes[x, y].id != nodes[x, y].id) {
                    SetEntrance(prenodes[x, y].id);
                }
            }
        }
        foreach (ShopObject shopobject in toremove) {
            shopobject.interactable.AppearInvalid(false, false);
        }
        totalCost = 0;
    }
    /// <summary>
    /// Swaps every wall piece for one with the given id, using the WallNode constructor that takes
    /// no prefab. Pillars are not recomputed, and each destroyed wall schedules its furniture
    /// checks.
    /// </summary>
    public void ReplaceAllWalls(string id) {
        for (int x = 0; x < setup.actualwidth; x++) {
            for (int y = 0; y < setup.actualheight; y++) {
                if (nodes[x, y] is WallNode) {
                    DestroyNode(x, y);
                    nodes[x, y] = new WallNode(id, x, y);
                }
            }
        }
    }
    /// <summary>
    /// Returns null outside the grid, so callers that read bought on the result must stay in
    /// bounds.
    /// </summary>
    public Node GetNode(Position pos) {
        if (InBounds(pos)) {
            return nodes[pos.x, pos.y];
        }
        return null;
    }
    /// <summary>
    /// Bounds check in node coordinates, matching the Position overload.
    /// </summary>
    public bool InBounds(int x, int y) {
        if (x >= 0 && x < setup.actualwidth && y >= 0 && y < setup.actualheight) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Unlike the other overloads, this checks world units: x against width and z against height,
    /// not node indices.
    /// </summary>
    public bool InBounds(Vector3 pos) {
        if (pos.x >= 0 && pos.x < setup.width && pos.z >= 0 && pos.z < setup.height) {
            return true;
        }
        return false;
    }
    public bool InBounds(Position pos) {
        if (pos.x < 0 || pos.x >= setup.actualwidth || pos.y < 0 || pos.y >= setup.actualheight) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Parity tests on node indices: exactly one odd index means a wall slot, both odd a floor and
    /// both even a pillar. For example, (4, 3) is a wall and (3, 3) is a floor.
    /// </summary>
    public bool IsWall(Position pos) {
        return ((pos.x % 2 == 0 && pos.y % 2 != 0) ||
            (pos.x % 2 != 0 && pos.y % 2 == 0));
    }
    public bool IsWall(int x, int y) {
        return ((x % 2 == 0 && y % 2 != 0) ||
            (x % 2 != 0 && y % 2 == 0));
    }
    public bool IsFloor(Position pos) {
        return (pos.x % 2 != 0 && pos.y % 2 != 0);
    }
    public bool IsFloor(int x, int y) {
        return (x % 2 != 0 && y % 2 != 0);
    }
    public bool IsPillar(Position pos) {
        return (pos.x % 2 == 0 && pos.y % 2 == 0);
    }
    public bool IsPillar(int x, int y) {
        return (x % 2 == 0 && y % 2 == 0);
    }
    /// <summary>
    /// Which kind of slot the current press started on; None between presses.
    /// </summary>
    public enum DownState {
        Wall,
        Floor,
        None
    }
    /// <summary>
    /// Whether the current drag buys and replaces floor tiles or sells them.
    /// </summary>
    public enum EditState {
        Sell,
        Buy,
        None
    }
    /// <summary>
    /// Chooses which deferred furniture check DestroyNode schedules for the node it removes.
    /// </summary>
    private enum DestroyType {
        None,
        Wall,
        Floor
    }
}
