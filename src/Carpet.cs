/*
 * Once the shop object has started, the player's collider is set to ignore this carpet's collider,
 * so the two never collide.
 */
using UnityEngine;

public class Carpet : ShopObject {
	
	public Carpet() {}

	public override void Start () {
		base.Start ();

		Collider playerCollider = GameManager.Player.GetComponent<Collider> ();
		Collider carpetCollider = GetComponent<Collider> ();

		Physics.IgnoreCollision(playerCollider, carpetCollider);
	}
}
