/*
 * On each enable shows the reward as "+" and value times the game's reward multiplier, e.g. "+100"
 * for 50 with multiplier 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckGoldHelmet : MonoBehaviour {

    [SerializeField]
    private int value = 50;

    private void OnEnable() {
        GetComponent<Text>().text = "+" + value * SingletonBase<GameManager>.Instance.GetRewardMultiplier();
    }
}
