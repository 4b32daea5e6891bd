/*
 * Keeps a reference to a coin reward panel. Start does nothing.
 */
using UnityEngine;

public class ReplayReward : MonoBehaviour
{

	public RectTransform coinRewardPanel;

	void Start ()
	{
	}

}
