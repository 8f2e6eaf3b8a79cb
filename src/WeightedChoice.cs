// Demand history entry: an item category with its weight and the running total up to it
public class WeightedChoice
{
    public string id;
    public int weight;
    public int calculatedweight;

    public WeightedChoice(string id, int weight)
    {
        this.id = id;
        this.weight = weight;
    }
}
