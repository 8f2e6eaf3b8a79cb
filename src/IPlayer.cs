// Marker of the player (Player : MonoBehaviour, IPlayer)
public interface IPlayer
{
}
