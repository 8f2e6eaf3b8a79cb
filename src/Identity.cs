using System;

// A customer the shop knows: name and opinion of the shop
[Serializable]
public class Identity
{
    public string firstName;
    public int opinion;
}
