/*
 * Implements IBoard on Android by calling static setText and getText on a Java clipboard class
 * through Unity's Java bridge.
 */
using UnityEngine;

internal class AndroidBoard : IBoard {
    private AndroidJavaClass cb = new AndroidJavaClass("jp.ne.donuts.uniclipboard.Clipboard");
    
    public void SetText(string str) {
		Debug.Log("Set Text At AndroidBoard: " + str);
        cb.CallStatic("setText", str);
    }
    
    public string GetText() {
        return cb.CallStatic<string>("getText");
    }
}
