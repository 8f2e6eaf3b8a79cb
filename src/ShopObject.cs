using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

// A piece of furniture in the shop: registered with the shop while placed (appeal, uniques), picked up and moved, sold
public class ShopObject : MonoBehaviour
{
    public Interactable interactable;
    public bool paidFor;
    [HideInInspector] public bool isClone;
    public UnityEvent onPaid = new UnityEvent();
    public UnityEvent onSold = new UnityEvent();
    public List<string> collidesWith = new List<string>();
    public List<AccessPoint> accessPoints = new List<AccessPoint>();
    public ParticleSystem[] placementDust = new ParticleSystem[0];

    public Furniture furniture { get; set; }

    public Furniture.Placement placement
    {
        get { return furniture != null ? furniture.placement : Furniture.Placement.Inside; }
    }

    public virtual void Start()
    {
        UpdateAppealLabel();
    }

    // The label shown on selection: the name, and the appeal when it adds any
    public virtual void UpdateAppealLabel()
    {
        if (furniture == null) return;
        interactable.label = Translator.Translate(furniture.id);
        if (furniture.appeal != 0)
        {
            interactable.label += " | " + furniture.appeal + Shopkeeper.InlineGraphic.heart;
        }
    }

    // Wires a bought, cloned or loaded piece: alternate picks it up, placing it registers it with the shop
    public virtual void AddListeners()
    {
        interactable.onAlternate.AddListener(PickUp);
        interactable.onPlaced.AddListener(Placed);
    }

    // Also fit as a persistent onAlternate listener of a prefab: a second call in the same invoke finds the player busy
    public void PickUp()
    {
        if (GameManager.Shop.IsOpen || GameManager.Player.isPlacingAnObject) return;
        GameManager.Player.PlaceObject(this);
    }

    // Persistent onInteract listener of furniture prefabs: the furniture panel (level, appeal, upgrade; slots of a display)
    public void OpenFurnitureMenu()
    {
        GameManager.GameUI.furnitureGUI.SetShopObject(this);
    }

    void Placed()
    {
        foreach (ParticleSystem dust in placementDust)
        {
            dust.Play();
        }
        if (!GameManager.Shop.shopobjects.Contains(this))
        {
            Register();
        }
        // A new piece may block the way to others
        GameManager.self.DelayMethod(() => GameManager.Shop.ValidateAllFurniture());
    }

    protected virtual void Register()
    {
        GameManager.Shop.AddShopObject(this);
        if (furniture != null)
        {
            GameManager.Shop.ModAppeal(furniture.appeal);
            if (furniture.unique) GameManager.Shop.uniques.Add(furniture.type);
        }
    }

    protected virtual void Unregister()
    {
        GameManager.Shop.RemoveShopObject(this);
        GameManager.Shop.ModAppeal(-furniture.appeal);
        if (furniture.unique) GameManager.Shop.uniques.Remove(furniture.type);
    }

    public AccessPoint GetClosestAccessPoint(Vector3 position)
    {
        AccessPoint closest = null;
        foreach (AccessPoint ap in accessPoints)
        {
            if (ap != null && (closest == null || Vector3.Distance(ap._transform.position, position) < Vector3.Distance(closest._transform.position, position)))
            {
                closest = ap;
            }
        }
        return closest;
    }

    // Customers can use it when one of its access points is free and reachable from where they come in; shows red otherwise
    public bool IsAccessible()
    {
        bool accessible = true;
        foreach (AccessPoint ap in accessPoints)
        {
            if (ap == null) continue;
            NavMeshPath path = new NavMeshPath();
            accessible = !ap.IsBlocked(this)
                && NavMesh.CalculatePath(GameManager.AgentManager.spawnpoint, ap._transform.position, NavMesh.AllAreas, path)
                && path.status == NavMeshPathStatus.PathComplete;
            if (accessible) break;
        }
        interactable.AppearInvalid(!accessible, !accessible);
        return accessible;
    }

    // Refunds what was paid, then the piece goes (listeners of onSold give back what it held)
    public void SellFurniture()
    {
        if (paidFor) GameManager.Shop.ModMoney(furniture.buyprice);
        onSold.Invoke();
        Destroy();
    }

    public void Destroy()
    {
        if (GameManager.Shop.shopobjects.Contains(this))
        {
            Unregister();
        }
        interactable.Destroy();
        Destroy(gameObject);
    }

    public virtual void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        foreach (AccessPoint ap in accessPoints)
        {
            if (ap != null) Gizmos.DrawWireSphere(ap._transform.position, 0.1f);
        }
    }
}
