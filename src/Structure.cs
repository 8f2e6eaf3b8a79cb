/// <summary>
/// Structure adds a set id to Furniture; DeepCopy builds a new Structure from id, set and category
/// via the first constructor.
/// </summary>
public class JSONStructure : JSONFurniture
{
}

public class Structure : Furniture
{
    public Structure(string id, string set, string category) : base(id, category)
    {
        _set = set;
    }

    public Structure(JSONFurniture s, string category) : base(s, category)
    {
        _set = s.set;
    }

    public override Furniture DeepCopy()
    {
        return new Structure(id, set, category);
    }
}
