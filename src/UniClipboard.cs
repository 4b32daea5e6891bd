/*
 * Static entry point for clipboard text. It forwards SetText and GetText to an IBoard that it
 * creates lazily on first use and then reuses.
 */
using UnityEngine;

public class UniClipboard {
    private static IBoard _board;
    private static IBoard board
    {
        get {
            // The board is built on first access and cached in _board. As written, it is always an
            // AndroidBoard, whatever the platform.
            if (_board == null)
            {
                _board = new AndroidBoard();
            }
            return _board;
        }
    }
    
    public static void SetText(string str) {
        Debug.Log("SetText");
        board.SetText(str);
    }
    
    public static string GetText() {
		return board.GetText();
    }
}
