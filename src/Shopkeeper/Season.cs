/*
 * The four seasons, numbered 0 to 3 from Spring to Winter.
 */
namespace Shopkeeper
{
    public enum Season
    {
        Spring = 0,
        Summer = 1,
        Fall = 2,
        Winter = 3
    }
}
