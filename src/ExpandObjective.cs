/*
 * Counts the bought floor cells in the shop grid, and completes on the "acceptlayout" event once
 * that count reaches the amount.
 */
using UnityEngine;

//One time goal upon initialization
[System.Serializable]
public class ExpandObjective : Objective
{
    public override void ShouldStart() { }
    public override void Start(bool showgui = true)
    {
        base.Start(showgui);
    }

    public override void CheckProgress(string e, int value)
    {
        var nodes = GameManager.Shop.Grid.nodes;

        int expanded = 0;
        for (int x = 0; x < nodes.GetLength(0); x++)
        {
            for (int y = 0; y < nodes.GetLength(1); y++)
            {
                // Only cells that are set, that are FloorNode cells and that are bought add to the
                // count.
                if (nodes[x, y] != null && nodes[x, y] is FloorNode && nodes[x, y].bought)
                    expanded++;

                // The check runs after every cell, so completion returns early once enough cells
                // are counted. On any other event the whole grid is counted and only the progress
                // is shown.
                if (e == "acceptlayout" && expanded >= amount)
                {
                    Done();
                    return;
                }
            }
        }

        float progress = ((float)expanded / (float)amount);
        UpdateProgress(progress);
    }

    public override void Done()
    {
        base.Done();
    }
}
