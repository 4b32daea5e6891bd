/*
 * Implements IBoard by reading and writing Unity's GUIUtility.systemCopyBuffer, which is the
 * system clipboard.
 */
using UnityEngine;

internal class EditorBoard : IBoard
{
    public void SetText(string str)
    {
        GUIUtility.systemCopyBuffer = str;
    }
    
    public string GetText()
    {
        return GUIUtility.systemCopyBuffer;
    }
}
