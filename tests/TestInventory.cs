/*
 * Edit-mode tests for the shop inventory in GameManager.Shop: they add and remove an item copy and
 * a furniture piece, then check the keyed collections. SetUp loads the TestInteraction scene, and
 * the tests read GameManager.Game data directly and run synchronously.
 */
using NUnit.Framework;
using UnityEngine;

using UnityEngine.SceneManagement;

[TestFixture]
public class TestInventory {
    // Scene is loaded
    [SetUp]
    public void Setup() { SceneManager.LoadScene("TestInteraction"); }
    
    [Test]
    public void AddItem() {
        Debug.Log("AddItem");
        
        Item item = GameManager.Game.items[0];
        GameManager.Shop.AddItem(item.DeepCopy(Shopkeeper.Quality.Normal));
        Assert.IsNotEmpty(GameManager.Shop.inventory[item.id]);
    }

    [Test]
    public void RemoveItem() {
        Debug.Log("RemoveItem");
        
        // Replacing the inventory with an empty dictionary means the list checked below holds only
        // the item added in this test.
        GameManager.Shop.inventory = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Item>>();
        
        // DeepCopy gives a separate item instance, and that same instance is passed to both
        // AddItem and RemoveItem.
        Item item = GameManager.Game.items[0].DeepCopy(Shopkeeper.Quality.Normal);
        GameManager.Shop.AddItem(item);
        GameManager.Shop.RemoveItem(item);
        Assert.IsEmpty(GameManager.Shop.inventory[item.id]);
    }

    [Test]
    public void RemoveFurniture() {
        Debug.Log("RemoveFurniture");
        
        Furniture furniture = null;
        
        foreach (var category in GameManager.Game.Furniture) {
            foreach (var item in category.Value) {
                // break leaves only the inner loop, so furniture ends up as the first entry of the
                // last category iterated, and it stays null if no category has entries.
                furniture = item.Value;
                break;
            }
        }
        
        GameManager.Shop.AddFurniture(furniture);
        GameManager.Shop.RemoveFurniture(furniture);
        // Furniture is keyed first by category and then by id, and the assertion expects the inner
        // collection to remain but be empty.
        Assert.IsEmpty(GameManager.Shop.furniture[furniture.category][furniture.id]);
    }
}
