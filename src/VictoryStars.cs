/*
 * Plays a star burst coloured for the winning player whenever the scene reports a score that won.
 */
using UnityEngine;

public class VictoryStars : MonoBehaviour {
	public Material blueStarMat;
	public Material redStarMat;
	private ParticleSystem _particleSystem;
	public Renderer _renderer;

	// Use this for initialization
	void Awake () {
		_particleSystem = GetComponent<ParticleSystem>();
		_renderer = _particleSystem.GetComponent<Renderer>();
	}

	void OnEnable () {
		BaseScene.PlayerScored += new BaseScene.PlayerScoredEventHandler(Play);
	}

	void OnDisable () {
		// Removing a new delegate works because delegates with the same target and method compare
		// equal.
		BaseScene.PlayerScored -= new BaseScene.PlayerScoredEventHandler(Play);
	}

	void Play (int player, int score, bool playerWon) {
		if(playerWon) {
			// Player 1 gets the blue material, any other player the red.
			if(player == 1) {
				_renderer.material = blueStarMat;
			}
			else {
				_renderer.material = redStarMat;
			}
			_particleSystem.Play();
		}
	}
}
