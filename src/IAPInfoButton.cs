/*
 * Opens item preview dialogs for in-app purchase packs. ShowInfo uses arrays set on the component
 * and adjusts two of them in place first. Every other method builds its own parallel arrays of
 * thumbnail, text and image scale from fixed car, helmet and arena IDs, looked up through
 * ResourceManagerMono. In each case the arrays go to an InfoScrollDialog made by
 * DADialogManager.CreateDialog and then to QueueDialogue, so the dialog opens at once when nothing
 * else is showing and otherwise waits its turn. Slot i of each array describes the same item, and
 * every generated pack uses an image scale of 2.
 */
using UnityEngine;

public partial class IAPInfoButton : MonoBehaviour
{
    /// <summary>
    /// Thumbnails for ShowInfo, in the same order as SpriteNames. ShowInfo reads index 1 for
    /// players in the CN region and may replace it.
    /// </summary>
    public Sprite[] ContentSprites;
    /// <summary>
    /// Texts passed with ContentSprites to the dialog. ShowInfo writes index 3 on every call and
    /// may rewrite index 1, so the array needs at least four entries, and these edits stay on the
    /// component.
    /// </summary>
    public string[] SpriteNames;
    [Tooltip("Scale of each image in the info dialog, one per entry of ContentSprites.")]
    public Vector2[] ImageScales;

    [Tooltip("Needs to have the same amounts of fields as SpriteNames - leave empty for the names that do not need replacements.")]
    public string[] ReplacementStrings;

    /// <summary>
    /// Passed as the fifth SetUp argument by ShowInfo only; the generated packs pass the fixed
    /// string package_contains there instead.
    /// </summary>
    public string BubbleDescription;

    /// <summary>
    /// Read only by ShowInfo, which uses this sprite and the name below for slot 1 when the
    /// player's region is CN.
    /// </summary>
    public Sprite chinaAlternativeSprite;
    public string chinaAlternativeSpriteName;

    public void ShowInfo()
    {
        // The && chain short-circuits, so ContentSprites[1] is read only for CN players. Both name
        // checks must match, so once the swap below has run, the arrays no longer match and later
        // calls leave them as they are.
        if (SingletonBase<GameManager>.Instance.PlayerRegion == CountryCodes.CN && ContentSprites[1].name == "monster_blue_built" && SpriteNames[1] == "monster_truck")
        {
            ContentSprites[1] = chinaAlternativeSprite;
            SpriteNames[1] = chinaAlternativeSpriteName;
        }

        // Rebuilt on every call, so slot 3 always ends up as a {0} placeholder, a space and the
        // localized coins text, whatever the Inspector held there.
        SpriteNames[3] = "{0} " + SingletonBase<LocalizationManager>.Instance.GetString("coins");
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);
        // ImageScales gives one scale per sprite. ReplacementStrings must have as many entries as
        // SpriteNames.
        dialog.SetUp(ContentSprites, SpriteNames, ImageScales, ReplacementStrings, BubbleDescription, true, true);
        DADialogManager.Instance.QueueDialogue(dialog);
    }

    /// <summary>
    /// Builds the dialog from three arenas alone, in slots 0, 1 and 2 in the order of arenaIDs.
    /// </summary>
    public void ShowInfoSpectacleArenas()
    {
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);

        int[] arenaIDs = { 152, 153, 151 };

        Sprite[] contentSprites = new Sprite[arenaIDs.Length];
        string[] contentText = new string[arenaIDs.Length];
        Vector2[] imageScales = new Vector2[arenaIDs.Length];

        for (int i = 0; i < arenaIDs.Length; i++)
        {
            ArenaContentInfoScriptable ci = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(arenaIDs[i]);

            contentSprites[i] = ci.Thumb;
            // The text here is the arena's LocalizationKey as stored, with no LocalizationManager
            // lookup, while the other packs in this class pass localized strings.
            contentText[i] = ci.LocalizationKey;
            imageScales[i] = new Vector2(2f, 2f);
        }

        // The fourth argument is a fresh array of nulls, sized so every array passed has three
        // entries.
        dialog.SetUp(contentSprites, contentText, imageScales, new string[arenaIDs.Length], "package_contains", true, true);

        DADialogManager.Instance.QueueDialogue(dialog);
    }

    public void ShowInfoSnowballFight()
    {
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);

        int[] carIDs = { 185, 86, 179 };
        int helmetID = 160;

        // The + 1 leaves the final slot for the helmet: cars fill slots 0 to 2 and helmet 160
        // takes slot 3.
        Sprite[] contentSprites = new Sprite[carIDs.Length + 1];
        string[] contentText = new string[carIDs.Length + 1];
        Vector2[] imageScales = new Vector2[carIDs.Length + 1];

        for (int i = 0; i < carIDs.Length; i++)
        {
            CarContentInfoScriptable ci = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIDs[i]);
            // Writes each car's NameKey to the console; the shown text still comes from
            // LocalizationKey on the next lines.
            Debug.Log(ci.NameKey);
            contentSprites[i] = ci.Thumb;
            contentText[i] = SingletonBase<LocalizationManager>.Instance.GetString(ci.LocalizationKey);
            imageScales[i] = new Vector2(2f, 2f);
        }

        HelmetContentInfoScriptable hmci = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetID);

        // Length - 1 points at the reserved last slot, index 3, in all three arrays.
        contentSprites[contentSprites.Length - 1] = hmci.Thumb;
        contentText[contentText.Length - 1] = SingletonBase<LocalizationManager>.Instance.GetString(hmci.LocalizationKey);
        imageScales[imageScales.Length - 1] = new Vector2(2f, 2f);

        dialog.SetUp(contentSprites, contentText, imageScales, new string[carIDs.Length + 1], "package_contains", true, true);

        DADialogManager.Instance.QueueDialogue(dialog);
    }

    public void ShowInfoStayFrosty()
    {
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);

        // One item of each kind at fixed slots: helmet in 0, car in 1 and arena in 2, in the order
        // the code fills them.
        int helmetID = 117;
        int carID = 180;
        int arenaID = 160;

        // The sizes are written as 3 rather than computed, so they must change by hand if an item
        // is added.
        Sprite[] contentSprites = new Sprite[3];
        string[] contentText = new string[3];
        Vector2[] imageScales = new Vector2[3];

        HelmetContentInfoScriptable hmci = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetID);
        contentSprites[0] = hmci.Thumb;
        contentText[0] = SingletonBase<LocalizationManager>.Instance.GetString(hmci.LocalizationKey);
        imageScales[0] = new Vector2(2f, 2f);

        CarContentInfoScriptable ci = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carID);
        contentSprites[1] = ci.Thumb;
        contentText[1] = SingletonBase<LocalizationManager>.Instance.GetString(ci.LocalizationKey);
        imageScales[1] = new Vector2(2f, 2f);

        ArenaContentInfoScriptable aci = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(arenaID);
        contentSprites[2] = aci.Thumb;
        contentText[2] = SingletonBase<LocalizationManager>.Instance.GetString(aci.LocalizationKey);
        imageScales[2] = new Vector2(2f, 2f);

        dialog.SetUp(contentSprites, contentText, imageScales, new string[3], "package_contains", true, true);

        DADialogManager.Instance.QueueDialogue(dialog);
    }

    public void ShowInfoTheRevolution()
    {
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);

        int[] carIDs = { 178, 177, 188 };
        int arenaID = 154;
        int[] helmetIDs = { 157, 61, 155 };

        // Three cars, one arena and three helmets: 3 + 3 + 1 = 7 slots, with the + 1 standing for
        // the single arena.
        int length = carIDs.Length + helmetIDs.Length + 1;

        Sprite[] contentSprites = new Sprite[length];
        string[] contentText = new string[length];
        Vector2[] imageScales = new Vector2[length];


        for (int i = 0; i < carIDs.Length; i++)
        {
            CarContentInfoScriptable ci = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIDs[i]);

            contentSprites[i] = ci.Thumb;
            contentText[i] = SingletonBase<LocalizationManager>.Instance.GetString(ci.LocalizationKey);
            imageScales[i] = new Vector2(2f, 2f);
        }

        // The single arena takes index carIDs.Length, which is 3, between the cars and the
        // helmets.
        ArenaContentInfoScriptable ari = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(arenaID);
        contentSprites[carIDs.Length] = ari.Thumb;
        contentText[carIDs.Length] = SingletonBase<LocalizationManager>.Instance.GetString(ari.LocalizationKey);
        imageScales[carIDs.Length] = new Vector2(2f, 2f);

        // index walks helmetIDs while i starts after the arena, so helmet 157 goes to slot 4 and
        // helmet 155 to slot 6.
        int index = 0;
        for (int i = carIDs.Length + 1; i < length; i++)
        {
            HelmetContentInfoScriptable hi = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetIDs[index]);

            contentSprites[i] = hi.Thumb;
            contentText[i] = SingletonBase<LocalizationManager>.Instance.GetString(hi.LocalizationKey);
            imageScales[i] = new Vector2(2f, 2f);
            index++;
        }

        dialog.SetUp(contentSprites, contentText, imageScales, new string[length], "package_contains", true, true);

        DADialogManager.Instance.QueueDialogue(dialog);
    }

    public void ShowInfoDinoPack()
    {
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);

        int[] carIDs = { 110, 108, 113 };
        int[] helmetIDs = { 85, 83 };

        // Three cars, arena 84 and two helmets: 3 + 2 + 1 = 6, with the arena at slot 3 and the
        // helmets at 4 and 5.
        int length = carIDs.Length + helmetIDs.Length + 1;

        Sprite[] contentSprites = new Sprite[length];
        string[] contentText = new string[length];
        Vector2[] imageScales = new Vector2[length];


        for (int i = 0; i < carIDs.Length; i++)
        {
            ContentInfoScriptable ci = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIDs[i]);

            contentSprites[i] = ci.Thumb;
            contentText[i] = SingletonBase<LocalizationManager>.Instance.GetString(ci.LocalizationKey);
            imageScales[i] = new Vector2(2f, 2f);
        }

        // The arena ID is written inline here instead of in an array, which is why length adds a
        // literal 1.
        ContentInfoScriptable ari = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(84);
        contentSprites[carIDs.Length] = ari.Thumb;
        contentText[carIDs.Length] = SingletonBase<LocalizationManager>.Instance.GetString(ari.LocalizationKey);
        imageScales[carIDs.Length] = new Vector2(2f, 2f);

        int index = 0;
        // The loop runs up to length, so it ends exactly at the last slot; length comes from
        // helmetIDs.Length, so adding a helmet ID needs no other change.
        for (int i = carIDs.Length + 1; i < length; i++)
        {
            ContentInfoScriptable hi = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetIDs[index]);

            contentSprites[i] = hi.Thumb;
            contentText[i] = SingletonBase<LocalizationManager>.Instance.GetString(hi.LocalizationKey);
            imageScales[i] = new Vector2(2f, 2f);
            index++;
        }

        dialog.SetUp(contentSprites, contentText, imageScales, new string[length], "package_contains", true, true);

        DADialogManager.Instance.QueueDialogue(dialog);
    }

    public void ShowInfoRobotsPack()
    {
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);

        int[] carIDs = { 125, 116, 124 };
        int[] helmetIDs = { 19, 104, 112 };

        // 3 + 3 + 1 = 7: cars in 0 to 2, arena 104 at 3, and helmets 19, 104 and 112 in 4 to 6.
        int length = carIDs.Length + helmetIDs.Length + 1;

        Sprite[] contentSprites = new Sprite[length];
        string[] contentText = new string[length];
        Vector2[] imageScales = new Vector2[length];


        for (int i = 0; i < carIDs.Length; i++)
        {
            ContentInfoScriptable ci = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIDs[i]);

            contentSprites[i] = ci.Thumb;
            contentText[i] = SingletonBase<LocalizationManager>.Instance.GetString(ci.LocalizationKey);
            imageScales[i] = new Vector2(2f, 2f);
        }

        // Arena 104 sits at index 3, the slot the car loop stops short of and the helmet loop
        // starts after.
        ContentInfoScriptable ari = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(104);
        contentSprites[carIDs.Length] = ari.Thumb;
        contentText[carIDs.Length] = SingletonBase<LocalizationManager>.Instance.GetString(ari.LocalizationKey);
        imageScales[carIDs.Length] = new Vector2(2f, 2f);

        int index = 0;
        for (int i = carIDs.Length + 1; i < length; i++)
        {
            ContentInfoScriptable hi = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetIDs[index]);

            contentSprites[i] = hi.Thumb;
            contentText[i] = SingletonBase<LocalizationManager>.Instance.GetString(hi.LocalizationKey);
            imageScales[i] = new Vector2(2f, 2f);
            index++;
        }

        dialog.SetUp(contentSprites, contentText, imageScales, new string[length], "package_contains", true, true);

        DADialogManager.Instance.QueueDialogue(dialog);
    }

    public void ShowInfoWarfarePack()
    {
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);

        int[] carIDs = { 4, 54, 57, 53, 60 };
        int[] helmetIDs = { 42, 10 };

        // 5 + 2 + 1 = 8: cars in 0 to 4, arena 45 at 5, and helmets 42 and 10 at 6 and 7.
        int length = carIDs.Length + helmetIDs.Length + 1;

        Sprite[] contentSprites = new Sprite[length];
        string[] contentText = new string[length];
        Vector2[] imageScales = new Vector2[length];


        for (int i = 0; i < carIDs.Length; i++)
        {
            ContentInfoScriptable ci = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIDs[i]);

            contentSprites[i] = ci.Thumb;
            contentText[i] = SingletonBase<LocalizationManager>.Instance.GetString(ci.LocalizationKey);
            imageScales[i] = new Vector2(2f, 2f);
        }

        ContentInfoScriptable ari = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(45);
        contentSprites[carIDs.Length] = ari.Thumb;
        contentText[carIDs.Length] = SingletonBase<LocalizationManager>.Instance.GetString(ari.LocalizationKey);
        imageScales[carIDs.Length] = new Vector2(2f, 2f);

        int index = 0;
        // i starts at 6, one past the arena slot, and index reads helmetIDs from its first entry.
        for (int i = carIDs.Length + 1; i < length; i++)
        {
            ContentInfoScriptable hi = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetIDs[index]);

            contentSprites[i] = hi.Thumb;
            contentText[i] = SingletonBase<LocalizationManager>.Instance.GetString(hi.LocalizationKey);
            imageScales[i] = new Vector2(2f, 2f);
            index++;
        }

        dialog.SetUp(contentSprites, contentText, imageScales, new string[length], "package_contains", true, true);

        DADialogManager.Instance.QueueDialogue(dialog);
    }

    public void ShowInfoGuardiansPack()
    {
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);

        int[] carIDs = { 195, 144, 145 };
        int[] helmetIDs = { 126, 127, 129 };
        int[] arenaIDs = { 117 };

        // Every kind comes from an array here, so length is a plain sum, 3 + 3 + 1 = 7, with no
        // slot set aside by hand.
        int length = carIDs.Length + helmetIDs.Length + arenaIDs.Length;

        Sprite[] contentSprites = new Sprite[length];
        string[] contentText = new string[length];
        Vector2[] imageScales = new Vector2[length];

        // One running index is shared by all three loops, so each kind starts where the previous
        // one stopped: cars in 0 to 2, helmets in 3 to 5, and the arena at 6.
        int index = 0;
        for (int i = 0; i < carIDs.Length; i++)
        {
            ContentInfoScriptable ci = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIDs[i]);

            contentSprites[index] = ci.Thumb;
            contentText[index] = SingletonBase<LocalizationManager>.Instance.GetString(ci.LocalizationKey);
            imageScales[index] = new Vector2(2f, 2f);
            index++;
        }

        // The order of these loops sets the order of groups in the dialog; swapping them moves
        // whole groups without needing new index arithmetic.
        for (int i = 0; i < helmetIDs.Length; i++)
        {
            ContentInfoScriptable hi = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetIDs[i]);

            contentSprites[index] = hi.Thumb;
            contentText[index] = SingletonBase<LocalizationManager>.Instance.GetString(hi.LocalizationKey);
            imageScales[index] = new Vector2(2f, 2f);
            index++;
        }

        for (int i = 0; i < arenaIDs.Length; i++)
        {
            ContentInfoScriptable ai = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(arenaIDs[i]);

            contentSprites[index] = ai.Thumb;
            contentText[index] = SingletonBase<LocalizationManager>.Instance.GetString(ai.LocalizationKey);
            imageScales[index] = new Vector2(2f, 2f);
            index++;
        }

        // By this point index equals length, so every slot of the three arrays has been written.
        dialog.SetUp(contentSprites, contentText, imageScales, new string[length], "package_contains", true, true);

        DADialogManager.Instance.QueueDialogue(dialog);
    }

    public void ShowInfoDragonsPack()
    {
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);

        int[] carIDs = { 143, 196, 197 };
        int[] helmetIDs = { 123 };
        int[] arenaIDs = { 122 };

        // 3 + 1 + 1 = 5: cars in 0 to 2, helmet 123 at 3 and arena 122 at 4.
        int length = carIDs.Length + helmetIDs.Length + arenaIDs.Length;

        Sprite[] contentSprites = new Sprite[length];
        string[] contentText = new string[length];
        Vector2[] imageScales = new Vector2[length];

        int index = 0;
        for (int i = 0; i < carIDs.Length; i++)
        {
            ContentInfoScriptable ci = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIDs[i]);

            contentSprites[index] = ci.Thumb;
            contentText[index] = SingletonBase<LocalizationManager>.Instance.GetString(ci.LocalizationKey);
            imageScales[index] = new Vector2(2f, 2f);
            index++;
        }

        for (int i = 0; i < helmetIDs.Length; i++)
        {
            ContentInfoScriptable hi = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetIDs[i]);

            contentSprites[index] = hi.Thumb;
            contentText[index] = SingletonBase<LocalizationManager>.Instance.GetString(hi.LocalizationKey);
            imageScales[index] = new Vector2(2f, 2f);
            index++;
        }

        for (int i = 0; i < arenaIDs.Length; i++)
        {
            ContentInfoScriptable ai = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(arenaIDs[i]);

            contentSprites[index] = ai.Thumb;
            contentText[index] = SingletonBase<LocalizationManager>.Instance.GetString(ai.LocalizationKey);
            imageScales[index] = new Vector2(2f, 2f);
            index++;
        }

        dialog.SetUp(contentSprites, contentText, imageScales, new string[length], "package_contains", true, true);

        DADialogManager.Instance.QueueDialogue(dialog);
    }

    public void ShowInfoFireworksPack()
    {
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);

        int[] carIDs = { 198, 146 };
        int[] helmetIDs = { 125 };
        int[] arenaIDs = { 121, 120, 116 };

        // 2 + 1 + 3 = 6: cars at 0 and 1, helmet 125 at 2, and arenas 121, 120 and 116 in 3 to 5.
        int length = carIDs.Length + helmetIDs.Length + arenaIDs.Length;

        Sprite[] contentSprites = new Sprite[length];
        string[] contentText = new string[length];
        Vector2[] imageScales = new Vector2[length];

        int index = 0;
        for (int i = 0; i < carIDs.Length; i++)
        {
            ContentInfoScriptable ci = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIDs[i]);

            contentSprites[index] = ci.Thumb;
            contentText[index] = SingletonBase<LocalizationManager>.Instance.GetString(ci.LocalizationKey);
            imageScales[index] = new Vector2(2f, 2f);
            index++;
        }

        for (int i = 0; i < helmetIDs.Length; i++)
        {
            ContentInfoScriptable hi = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetIDs[i]);

            contentSprites[index] = hi.Thumb;
            contentText[index] = SingletonBase<LocalizationManager>.Instance.GetString(hi.LocalizationKey);
            imageScales[index] = new Vector2(2f, 2f);
            index++;
        }

        // Arenas come last, so the shared index runs from 3 to 5 in this loop.
        for (int i = 0; i < arenaIDs.Length; i++)
        {
            ContentInfoScriptable ai = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(arenaIDs[i]);

            contentSprites[index] = ai.Thumb;
            contentText[index] = SingletonBase<LocalizationManager>.Instance.GetString(ai.LocalizationKey);
            imageScales[index] = new Vector2(2f, 2f);
            index++;
        }

        dialog.SetUp(contentSprites, contentText, imageScales, new string[length], "package_contains", true, true);

        DADialogManager.Instance.QueueDialogue(dialog);
    }

    public void ShowInfoSummerSoccer2018Pack()
    {
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);

        int[] carIDs = { 213, 212 };
        int[] helmetIDs = { 941, 948, 949, 953, 958, 960 };
        int[] arenaIDs = { 86, 87, 88, 89, 90 };

        // 2 + 6 + 5 = 13: cars at 0 and 1, helmets in 2 to 7, and arenas in 8 to 12.
        int length = carIDs.Length + helmetIDs.Length + arenaIDs.Length;

        Sprite[] contentSprites = new Sprite[length];
        string[] contentText = new string[length];
        Vector2[] imageScales = new Vector2[length];

        int index = 0;
        for (int i = 0; i < carIDs.Length; i++)
        {
            ContentInfoScriptable ci = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIDs[i]);

            contentSprites[index] = ci.Thumb;
            contentText[index] = SingletonBase<LocalizationManager>.Instance.GetString(ci.LocalizationKey);
            imageScales[index] = new Vector2(2f, 2f);
            index++;
        }

        // The six helmets follow the two cars, so index runs from 2 to 7 in this loop.
        for (int i = 0; i < helmetIDs.Length; i++)
        {
            ContentInfoScriptable hi = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetIDs[i]);

            contentSprites[index] = hi.Thumb;
            contentText[index] = SingletonBase<LocalizationManager>.Instance.GetString(hi.LocalizationKey);
            imageScales[index] = new Vector2(2f, 2f);
            index++;
        }

        for (int i = 0; i < arenaIDs.Length; i++)
        {
            ContentInfoScriptable ai = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(arenaIDs[i]);

            contentSprites[index] = ai.Thumb;
            contentText[index] = SingletonBase<LocalizationManager>.Instance.GetString(ai.LocalizationKey);
            imageScales[index] = new Vector2(2f, 2f);
            index++;
        }

        // The null array is sized by the same length, so all four arrays passed have 13 entries.
        dialog.SetUp(contentSprites, contentText, imageScales, new string[length], "package_contains", true, true);

        DADialogManager.Instance.QueueDialogue(dialog);
    }
}
