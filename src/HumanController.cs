/*
 * Turns one player's steering into a single signed value. It reads the on-screen virtual axis
 * first, then lets a held left or right keyboard button override it with full deflection.
 */
using UnityEngine;

using UnityStandardAssets.CrossPlatformInput;

public class HumanController : ICarController {

	private int player;
	protected GameManager _gman;	

	public HumanController(int player) {
		this.player = player;
		// only 2 player supported
	}

	public float GetControl() {

		float joyInput = 0f;

		if (player == 1) {
			joyInput = CrossPlatformInputManager.GetAxis (GameUI.P1HorizontalVirtualAxisName);
			
			// Keyboard
			if (Input.GetButton("L1L2P1")) {
				joyInput = -1.0f;
			} else if (Input.GetButton("R1R2P1")) {
				joyInput = 1f;
			}
		} else if (player == 2) {
			joyInput = CrossPlatformInputManager.GetAxis (GameUI.P2HorizontalVirtualAxisName);
	
			// Keyboard
			if (Input.GetButton("L1L2P2")) {
				joyInput = -1.0f;
			} else if (Input.GetButton("R1R2P2")) {
				joyInput = 1f;
			}
		}
		// Negated before returning, so the left button (-1) yields 1 and the right button yields
		// -1. A player number other than 1 or 2 yields 0.
		return -joyInput;		
	}

	public void Destroy() {
	}
}
