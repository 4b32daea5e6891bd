/*
 * Supplies a car with a networked player's input value, negated before returning it.
 */
using UnityEngine;

public class MultiplayerController : ICarController {

	private Multiplayer player;
	
	public MultiplayerController(Multiplayer player) {
		this.player = player;
	}
	
	public float GetControl() {
		return -player.input;
	}

	public void Destroy() {
	}
}
