/*
 * Eight quality grades, numbered from Terrible at -1 up to Perfect at 6.
 */
namespace Shopkeeper
{
    public enum Quality
    {
        Terrible = -1,
        Poor = 0,
        Normal = 1,
        Decent = 2,
        Superior = 3,
        Excellent = 4,
        Magnificent = 5,
        Perfect = 6
    }
}
