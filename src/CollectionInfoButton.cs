/*
 * Builds three tutorial dialogs from entries 2, 1 and 0 of the sprite and description arrays, in
 * that order, and hands each one to the dialog manager's queue. Both arrays need at least three
 * entries. Only the first dialog built gets true as its first flag.
 */
using UnityEngine;

public class CollectionInfoButton : MonoBehaviour 
{
    public Sprite[] TutorialSprites;
    public string[] TutorialDescriptionStrings;

	public void ShowInfo()
    {
        TutorialDialog dialog = (TutorialDialog) DADialogManager.Instance.CreateDialog( DADialogManager.DADialogType.TutorialDialog );
        dialog.SetUp( "Tutorial", TutorialDescriptionStrings[2], TutorialSprites[2], true, true );
        DADialogManager.Instance.QueueDialogue( dialog );

        TutorialDialog dialog2 = (TutorialDialog) DADialogManager.Instance.CreateDialog( DADialogManager.DADialogType.TutorialDialog );
        dialog2.SetUp( "Tutorial", TutorialDescriptionStrings[1], TutorialSprites[1], false, true );
        DADialogManager.Instance.QueueDialogue( dialog2 );

        TutorialDialog dialog3 = (TutorialDialog) DADialogManager.Instance.CreateDialog( DADialogManager.DADialogType.TutorialDialog );
        dialog3.SetUp( "Tutorial", TutorialDescriptionStrings[0], TutorialSprites[0], false, true );
        DADialogManager.Instance.QueueDialogue( dialog3 );
    }
}
