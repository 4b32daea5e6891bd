/*
 * Shows the player's level counted from one at start, so a PlayerLevel of 0 displays as 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelInfoPopup : MonoBehaviour
{
    public Text levelText;
    
    private void Start()
    {
        levelText.text = string.Empty + (GameManager.Instance.PlayerLevel + 1);
    }
}
