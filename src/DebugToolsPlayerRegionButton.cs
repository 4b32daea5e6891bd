/*
 * On click, stores the inspector-chosen country code as the player's region in GameManager, then
 * loads the "Menu" scene.
 */
using QuameLio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugToolsPlayerRegionButton : MonoBehaviour
{
    [SerializeField] CountryCodes _playerRegion;


    void Start()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(() => {
            OnPlayerRegionButtonOnClick();
        });

    }

    private void OnPlayerRegionButtonOnClick()
    {
        SingletonBase<GameManager>.Instance.SetPlayerRegion(_playerRegion);

        SceneManager.LoadScene("Menu");
    }

}
