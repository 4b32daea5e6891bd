using UnityEngine;
using Utils;

public class ShowFlyingCoins : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
}
