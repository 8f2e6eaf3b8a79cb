namespace Shopkeeper
{
    // Imported with `using static` by Player.cs; holds nothing
    public static class Store
    {
    }
}
