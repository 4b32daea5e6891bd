/*
 * Builds and queues an info dialog that lists every car, helmet and arena in the assigned theme
 * template. SeasonInfo converts the template's content IDs to ints and looks up each item's
 * thumbnail and localization key. It then passes the results as parallel arrays to an
 * InfoScrollDialog created from the prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfoButtonActions : MonoBehaviour
{
    public DAThemeTemplate themeTemplate;

    [SerializeField]
    private GameObject dialogPrefab;

    #region info dialogs
    public void SeasonInfo()
    {
        List<Sprite> sprites = new List<Sprite>();
        List<string> titles = new List<string>();
        List<Vector2> spriteSizes = new List<Vector2>();

        // The three ID lists are filled first, so the dialog always lists cars, then helmets, then
        // arenas.
        List<int> carsList = new List<int>();
        for (int i = 0; i < themeTemplate.contentCars.Length; i++)
        {
            carsList.Add((int)themeTemplate.contentCars[i]);
        }

        List<int> helmetsList = new List<int>();
        for (int i = 0; i < themeTemplate.contentHelmets.Length; i++)
        {
            helmetsList.Add((int)themeTemplate.contentHelmets[i]);
        }
        List<int> levelsList = new List<int>();
        for (int i = 0; i < themeTemplate.contentArenas.Length; i++)
        {
            levelsList.Add((int)themeTemplate.contentArenas[i]);
        }

        foreach (int contentID in carsList)
        {
            CarContentInfoScriptable info = ResourceManagerMono.Instance.GetCarContentInfo(contentID);
            sprites.Add(info.Thumb);
            titles.Add(info.LocalizationKey);
            // Car thumbnails get size 2 and helmets and arenas get 2.5. The three arrays stay
            // index-aligned, with one entry per item.
            spriteSizes.Add(new Vector2(2.0f, 2.0f));
        }

        foreach (int contentID in helmetsList)
        {
            HelmetContentInfoScriptable info = ResourceManagerMono.Instance.GetHelmetContentInfo(contentID);
            sprites.Add(info.Thumb);
            titles.Add(info.LocalizationKey);
            spriteSizes.Add(new Vector2(2.5f, 2.5f));
        }

        foreach (int contentID in levelsList)
        {
            ArenaContentInfoScriptable info = ResourceManagerMono.Instance.GetArenaContentInfo(contentID);
            sprites.Add(info.Thumb);
            titles.Add(info.LocalizationKey);
            spriteSizes.Add(new Vector2(2.5f, 2.5f));
        }

        GameObject obj = (GameObject)Instantiate(dialogPrefab.gameObject);
        InfoScrollDialog dialog = obj.GetComponent<InfoScrollDialog>();
        // The fourth argument is a string array as long as the item list, with every entry null.
        dialog.SetUp(sprites.ToArray(), titles.ToArray(), spriteSizes.ToArray(), 
            new string[spriteSizes.Count], "x_chance_to_win_y_items", true, true,
            new string[]{"5", LocalizationManager.Instance.GetString("chinese_new_year")});
        // Passing false for worldPositionStays keeps the prefab's local layout under the dialog
        // manager. The scale is then set to 1 before the dialog is queued.
        dialog.transform.SetParent(DADialogManager.Instance.transform, false);
        dialog.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        DADialogManager.Instance.QueueDialogue(dialog);

    }
    #endregion
}
