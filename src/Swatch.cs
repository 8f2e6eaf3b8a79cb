using UnityEngine;

// The brush of the shop builder: a floor or wall structure (supports and entrances live in the wall table) with its price and prefab
public class Swatch
{
    public string id;
    public string set;
    public int cost;
    public GameObject obj;

    public Swatch(string id, string set)
    {
        this.id = id;
        this.set = set;
        foreach (string table in new string[] { "floor", "wall" })
        {
            if (GameManager.Game.Furniture.ContainsKey(table) && GameManager.Game.Furniture[table].ContainsKey(id))
            {
                Furniture structure = GameManager.Game.Furniture[table][id];
                cost = structure.buyprice;
                obj = structure.prefab;
                return;
            }
        }
    }
}
