/*
 * The two view modes, play and edit.
 */
namespace Shopkeeper
{
    public enum ViewMode
    {
        Play,
        Edit
    }
}
