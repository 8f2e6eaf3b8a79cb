/*
 * Saved form of a pouch lying in the world: its position and its amount.
 */
using System;

[Serializable]
public class CoinPouchSerialized
{
    public Vector3Serialized position;
    public int amount;

    public CoinPouchSerialized(CoinPouch pouch)
    {
        position = new Vector3Serialized(pouch.transform.position);
        amount = pouch.amount;
    }
}
