/*
 * Keeps this button active only while the server or device date falls in one fixed calendar month.
 * Its handler gets a popup from the MenuHandler on the object named Canvas, initializes it with
 * empty strings and shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SeasonInfoButton : MonoBehaviour
{
    private MenuHandler menuHandler;

    void Start ()
    {
        GameObject mainCanvasObject = GameObject.Find("Canvas");
        menuHandler = mainCanvasObject.GetComponent<MenuHandler>();

        if(SingletonBase<GameManager>.Instance.GetServerOrDeviceTime().Date.Year == 2018 && SingletonBase<GameManager>.Instance.GetServerOrDeviceTime().Date.Month == 3)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void ShowInfoPopup()
    {
        var popup = this.menuHandler.GetPopup(Utils.Popups.SerpentInfoPopup);
        popup.Init("", "", "", "", "");
        menuHandler.ShowPopup(popup, false);
    }
}
