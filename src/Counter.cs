/*
 * A shop counter that lays out customer waiting spots along a NavMesh path and runs a static
 * item-delivery flow. Once the counter is placed, GetQueuePath runs through a delayed call; it
 * computes a path from the agent spawnpoint to an access point and then GetWaitingPoints.
 * AddNewTrader stores a pending order in the static items list, and SpawnDelivery turns it into an
 * NPC whose task chain walks to the counter, adds the items to the shop, fires the delivery
 * objective, hides the pouch, walks back and calls CleanUp. The static agent and items are shared
 * by every counter and are reset by CleanUp or Wipe.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;
using System.Linq;

public class Counter : ShopObject
{
  public Vector3[] queuepath;
  public NavMeshPathStatus status;
  public NavMeshPath path;

  public List<Vector3> points = new List<Vector3>();
  public List<Customer> queue = new List<Customer>();
  readonly float DISTANCE_BETWEEN_CUSTOMERS = 0.5f;
  public static Agent agent = null; 
  public static List<Item> items = new List<Item>();

  /// <summary>
  /// True from AddNewTrader until CleanUp or Wipe empties or replaces the list.
  /// </summary>
  public static bool deliveryInProgress
  {
    get
    {
      return items.Count > 0;
    }
  }

  public override void Start()
  {
    base.Start();

    interactable.onPlaced.AddListener( () =>
    {
      GameManager.self.DelayMethod(()=>GetQueuePath());
    });

  }

  public void GetQueuePath()
  {
    Vector3 destination = Vector3.zero;

    // The loop overwrites destination, so the last non-null access point wins.
    foreach (AccessPoint ap in accessPoints)
    {
      if (ap != null)
      {
        destination = ap._transform.position; 
      }
    }

    // A zero destination means no access point was found, so no path is computed.
    if (destination != Vector3.zero)
    {
      NavMeshPath p = new NavMeshPath();  
      if (NavMesh.CalculatePath(GameManager.AgentManager.spawnpoint, destination, NavMesh.AllAreas, p))
      {
        status = p.status;

        if (p.status != NavMeshPathStatus.PathInvalid)
        {
          path = p;  
          GetWaitingPoints();
        }
        else
        {
          path = null;  
        }
        
      }

      status = p.status;

    }
    else 
    {
      Debug.LogError("Counter path could not be generated");
    }
  }

  public void GetWaitingPoints()
  {
    Vector3 p0 = Vector3.zero;
    Vector3 p1 = Vector3.zero;
    int pointCounter = 0;
    float d = 0f;

    points = new List<Vector3>();

    // The corners are reversed so the walk starts at the counter end and moves toward the
    // spawnpoint.
    Vector3[] reversedQueue = new Vector3[path.corners.Length];
    for (int i = (path.corners.Length-1); i >= 0; i--) {
      reversedQueue [(path.corners.Length-1)-i] = path.corners [i];
    }

    int startCounter = 0;
    // Places the counter-end corner first, then up to four more spots 0.5 apart, so at most five
    // points.
    if (path != null && status == NavMeshPathStatus.PathComplete)
    {
      //start from the bounds of the counter
      p0 = reversedQueue[startCounter];
      p1 = reversedQueue[startCounter+1];
      d = Vector3.Distance(p0,p1);
      points.Add(p0);

      while (pointCounter < 4) //4 as customer check-in queu limit 
      {
        // Example: a first segment 1.2 long gives spots at 0.5 and 1.0 from the corner, leaving d
        // at 0.2 before moving to the next segment.
        if (d >= DISTANCE_BETWEEN_CUSTOMERS)
        {
          Vector3 np = p0 + (p1 - p0).normalized *DISTANCE_BETWEEN_CUSTOMERS;
          points.Add(np);
          d -= DISTANCE_BETWEEN_CUSTOMERS;
          p0 = np;
          pointCounter++;
        }
        else
        {
          // Stops early when no further segment exists, leaving fewer than five points.
          if (startCounter + 2 >= reversedQueue.Length) break; // path too short for the whole queue
          startCounter ++;
          p0 = reversedQueue[startCounter];
          p1 = reversedQueue[startCounter+1];
          d += Vector3.Distance(reversedQueue[startCounter],p1);
        }

      }

    }

  }

  public void OpenTradeMenu()
  {

    //player refuses trade/order
    if (GameManager.playerIsValid)
    {
      if (!GameManager.Player.canOrderItems)
      {
        return;
      }
    }

    // The menu only opens when no delivery is pending; each unlocked item goes on the wishlist
    // with 99 as its second argument.
    if (items.Count == 0 && GameManager.Player.canOrderItems)
    {
      List<Wishlist> tmpwishlist = new List<Wishlist>();

      foreach (Item i in GameManager.Game.items)
      {
        if (i.unlocked)
        {
          tmpwishlist.Add( new Wishlist(i.id,99,true));
        }
      }

      // Only the second argument differs, and it is true when the shop is closed.
      if (GameManager.Shop.IsOpen)
      {
        GameManager.GameUI.OpenBuyItemsMenu(tmpwishlist, false, null, true);
      }
      else
      {
        GameManager.GameUI.OpenBuyItemsMenu(tmpwishlist, true, null, true);
      }
    }

  }

  public static void AddNewTrader(List<Item> tobuy){
    // Stores the caller's list itself, so the Clear in CleanUp also empties that list.
    items = tobuy;
  }

  public static void SpawnDelivery ()
  {
    if (items.Count > 0)
    {
      Agent tmpagent = new Agent();

      tmpagent.gameObject = Instantiate(Resources.Load("Prefabs/NPC/Smith_Male"), GameManager.AgentManager.spawnpoint, Quaternion.identity) as GameObject;

      MonoAgent ma = tmpagent.gameObject.GetComponent<MonoAgent>();
      GameObject deliveryPouch = Instantiate(ma.deliveryPouchPrefab, ma.transform, false);

      tmpagent.transform = tmpagent.gameObject.transform;

      Customer customer = new Customer();

      customer.SetMonoAgent(ma);

      customer.identity = new Identity();
      customer.identity.firstName = "Lucas";

      CustomerHUD npcui = GameManager.GameUI.customerUI.AssignUI(customer);
      npcui.label.text = ProjectUtility.Bold(customer.identity.firstName);
      npcui.label.margin = new Vector4(10f, 0f, 0f, 0f);

      ma.agent = tmpagent;
      tmpagent.monoagent = ma;

      tmpagent.Init();

      // The tasks below run in the order added: walk to the counter access point nearest the
      // spawnpoint, then the timed actions, then return.
      tmpagent.tasks.Add(new AITask(tmpagent, GameManager.Shop.counter.GetClosestAccessPoint(GameManager.AgentManager.spawnpoint).transform.position));
      tmpagent.tasks.Add(new AITask(tmpagent, 1f, () =>  //delay in case the player is out of reach
      {
        AddAllItems(items);
      },null));
      tmpagent.tasks.Add(new AITask(tmpagent, 0f, () =>
      {
        ObjectiveManager.HandleTrigger("delivered", 1);
      },null));

      tmpagent.tasks.Add(new AITask(tmpagent, 0f, () =>
      {
        deliveryPouch.SetActive(false);
      },null));

      tmpagent.tasks.Add(new AITask(tmpagent, GameManager.AgentManager.spawnpoint, () =>
      {
        npcui.RetireCustomer();

        CleanUp(tmpagent);
      }));

      // Publishes the NPC so other code can reach the running delivery through the static agent
      // field.
      agent = tmpagent;

    }
  }

  public static void AddAllItems(List<Item> items){

    //add all items from deliveryguy
    foreach (Item item in items){
      GameManager.Shop.AddItem(item);
    }

    // Refreshes whatever UI shows stock: the furniture inventory if open, otherwise the hovered
    // button of a radial whose crafting cost is showing, so its cost display reflects the new
    // items.
    if (GameManager.gameUIIsValid)
    {
      if (GameManager.GameUI.furnitureGUI.isActive && GameManager.GameUI.furnitureGUI.inventoryGUI != null)
      {
        GameManager.GameUI.furnitureGUI.inventoryGUI.UpdateAllItems();
      }
      else if (GameManager.GameUI.uiList.Count > 0)
      {
        if (GameManager.GameUI.uiList[0].GetType() == typeof(RadialMenu))
        {
          RadialMenu rm = (RadialMenu)GameManager.GameUI.uiList[0];

          if (rm.craftingCost.anim.GetBool("Show"))
          {
            if (rm.buttons.FirstOrDefault( b => b.onEnter ) != null){
              rm.buttons.FirstOrDefault( b => b.onEnter ).onSelect.Invoke();
            }
          }
          
        }
      }
    }
  }

  public static void CleanUp(Agent tmpagent){
    //remove our tmp agent
    Destroy(tmpagent.gameObject);
    tmpagent = null;
    agent = null;

    items.Clear();
  }

  public static void Wipe()
  { 
    agent = null;
    // Unlike CleanUp, this swaps in a new list and destroys no GameObject.
    items = new List<Item>();
  }

  public override void OnDrawGizmos()
  {
    base.OnDrawGizmos();
    
    if (path != null)
    {
      // Blue marks a complete path and red a partial or invalid one.
      Gizmos.color = status == NavMeshPathStatus.PathComplete ? Color.blue : Color.red;

      for (int i = 0; i < path.corners.Length - 1; i++)
        Gizmos.DrawLine(path.corners[i], path.corners[i + 1]);
    }

    foreach (Vector3 v3 in points)
    {
      Gizmos.color = Color.black;
      Gizmos.DrawWireSphere(v3, 0.05f);
    }

  }

}
