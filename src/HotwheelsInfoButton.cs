/*
 * Builds preview dialogs for store packs. Each public method looks up cars and arenas by numeric
 * ID through ResourceManagerMono, and OpenInfoGoldenPack also looks up a helmet. Each fills three
 * parallel arrays of thumbnail, localized name and image scale, then passes them to an
 * InfoScrollDialog that it creates and queues through DADialogManager. Cars fill the front of the
 * arrays and arenas follow, so slot order matches the order of the ID arrays. Cars are drawn at
 * scale 2, while arenas and the helmet are drawn at 2.5. Each call creates and queues a new dialog
 * instance.
 */
using UnityEngine;

public class HotwheelsInfoButton : MonoBehaviour
{
    public void OpenInfoMegaPack1()
    {
        // The cast relies on the prefab registered for the InfoScrollDialog type carrying an
        // InfoScrollDialog component.
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);

        int[] carIDs = { 163, 165, 166, 162, 164 };
        int[] arenaIDs = { 144, 143, 145, 141, 142 };

        // All three arrays share one length, 5 cars + 5 arenas = 10, and slot i in each array
        // describes the same item.
        Sprite[] contentSprites = new Sprite[carIDs.Length + arenaIDs.Length];
        string[] contentText = new string[carIDs.Length + arenaIDs.Length];
        Vector2[] imageScales = new Vector2[carIDs.Length + arenaIDs.Length];

        for (int i = 0; i < carIDs.Length; i++)
        {
            ContentInfoScriptable ci = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIDs[i]);

            // This pack takes its car thumbnail from GetRedCarThumb and its label from NameKey,
            // while the other packs read the content info's own Thumb and LocalizationKey.
            contentSprites[i] = SingletonBase<ResourceManagerMono>.Instance.GetRedCarThumb(carIDs[i]);
            contentText[i] = SingletonBase<LocalizationManager>.Instance.GetString(ci.NameKey);
            imageScales[i] = new Vector2(2f, 2f);
        }

        // index walks arenaIDs from 0 while i carries on after the cars, so arena 144 lands in
        // slot 5 and arena 142 in slot 9.
        int index = 0;
        for (int i = carIDs.Length; i < carIDs.Length + arenaIDs.Length; i++)
        {
            ContentInfoScriptable ci = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(arenaIDs[index]);

            contentSprites[i] = ci.Thumb;
            contentText[i] = SingletonBase<LocalizationManager>.Instance.GetString(ci.LocalizationKey);
            imageScales[i] = new Vector2(2.5f, 2.5f);
            index++;
        }

        // The fourth argument is a fresh array of nulls, sized to match the other three arrays.
        dialog.SetUp(contentSprites, contentText, imageScales, new string[carIDs.Length + arenaIDs.Length], "available_only_in_the_store", false, true);

        DADialogManager.Instance.QueueDialogue(dialog);
    }

    public void OpenInfoMegaPack2()
    {
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);


        // Nine cars followed by the same five arenas give 14 slots: cars in 0 to 8 and arenas in 9
        // to 13.
        int[] carIDs = { 176, 173, 163, 165, 166, 162, 164, 175, 174 };
        int[] arenaIDs = { 144, 143, 145, 141, 142 };

        Sprite[] contentSprites = new Sprite[carIDs.Length + arenaIDs.Length];
        string[] contentText = new string[carIDs.Length + arenaIDs.Length];
        Vector2[] imageScales = new Vector2[carIDs.Length + arenaIDs.Length];

        for (int i = 0; i < carIDs.Length; i++)
        {
            CarContentInfoScriptable ci = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIDs[i]);

            contentSprites[i] = ci.Thumb;
            contentText[i] = SingletonBase<LocalizationManager>.Instance.GetString(ci.LocalizationKey);
            imageScales[i] = new Vector2(2f, 2f);
        }

        int index = 0;
        // i starts at 9 here, after the nine cars, while index still reads arenaIDs from its first
        // entry.
        for (int i = carIDs.Length; i < carIDs.Length + arenaIDs.Length; i++)
        {
            ArenaContentInfoScriptable ci = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(arenaIDs[index]);

            contentSprites[i] = ci.Thumb;
            contentText[i] = SingletonBase<LocalizationManager>.Instance.GetString(ci.LocalizationKey);
            imageScales[i] = new Vector2(2.5f, 2.5f);
            index++;
        }

        dialog.SetUp(contentSprites, contentText, imageScales, new string[carIDs.Length + arenaIDs.Length], "available_only_in_the_store", false, true);

        DADialogManager.Instance.QueueDialogue(dialog);
    }

    public void OpenInfoExtraPack()
    {
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);


        // Cars only, so the arrays hold just these four entries and no arena loop follows.
        int[] carIDs = { 176, 173, 175, 174 };

        Sprite[] contentSprites = new Sprite[carIDs.Length];
        string[] contentText = new string[carIDs.Length];
        Vector2[] imageScales = new Vector2[carIDs.Length];

        for (int i = 0; i < carIDs.Length; i++)
        {
            CarContentInfoScriptable ci = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIDs[i]);

            contentSprites[i] = ci.Thumb;
            contentText[i] = SingletonBase<LocalizationManager>.Instance.GetString(ci.LocalizationKey);
            imageScales[i] = new Vector2(2f, 2f);
        }

        dialog.SetUp(contentSprites, contentText, imageScales, new string[carIDs.Length], "available_only_in_the_store", false, true);

        DADialogManager.Instance.QueueDialogue(dialog);
    }

    public void OpenInfoGoldenPack()
    {
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);


        int[] carIDs = { 176, 173, 163, 165, 166, 162, 164, 175, 174 };
        int[] arenaIDs = { 144, 143, 145, 141, 142 };

        // One slot past the cars and arenas is reserved for the helmet: 9 + 5 + 1 = 15, with the
        // helmet at index 14.
        Sprite[] contentSprites = new Sprite[carIDs.Length + arenaIDs.Length + 1];
        string[] contentText = new string[carIDs.Length + arenaIDs.Length + 1];
        Vector2[] imageScales = new Vector2[carIDs.Length + arenaIDs.Length + 1];

        for (int i = 0; i < carIDs.Length; i++)
        {
            CarContentInfoScriptable ci = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIDs[i]);

            contentSprites[i] = ci.Thumb;
            contentText[i] = SingletonBase<LocalizationManager>.Instance.GetString(ci.LocalizationKey);
            imageScales[i] = new Vector2(2f, 2f);
        }

        int index = 0;
        for (int i = carIDs.Length; i < carIDs.Length + arenaIDs.Length; i++)
        {
            ArenaContentInfoScriptable ci = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(arenaIDs[index]);

            contentSprites[i] = ci.Thumb;
            contentText[i] = SingletonBase<LocalizationManager>.Instance.GetString(ci.LocalizationKey);
            imageScales[i] = new Vector2(2.5f, 2.5f);
            index++;
        }

        // The helmet is looked up by the HelmetID.golden value, not by a number like the cars and
        // arenas.
        HelmetContentInfoScriptable helmetInfo = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(HelmetID.golden);

        // carIDs.Length + arenaIDs.Length is index 14, the one slot neither loop writes.
        contentSprites[carIDs.Length + arenaIDs.Length] = helmetInfo.Thumb;
        contentText[carIDs.Length + arenaIDs.Length] = SingletonBase<LocalizationManager>.Instance.GetString(helmetInfo.LocalizationKey);
        imageScales[carIDs.Length + arenaIDs.Length] = new Vector2(2.5f, 2.5f);
        // The null array is sized with the same + 1, so all four arrays passed have 15 entries.
        dialog.SetUp(contentSprites, contentText, imageScales, new string[carIDs.Length + arenaIDs.Length + 1], "available_only_in_the_store", false, true);

        DADialogManager.Instance.QueueDialogue(dialog);
    }
}
