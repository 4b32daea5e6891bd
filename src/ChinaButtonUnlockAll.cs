/*
 * Removes its own GameObject as soon as it starts, so the button never appears.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChinaButtonUnlockAll : MonoBehaviour
{
    private Button _unlockAllButton;
    public Sprite[] sprites;

    private void Start()
    {
        Destroy(gameObject);
    }
}
