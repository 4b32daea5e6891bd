/*
 * Mirrors every Unity log message into this UI container as two cloned Text entries: the message,
 * colored by log type, and its stack trace, scaled down. ClearLog removes them all.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugToolsLogOutput : MonoBehaviour
{
    public Text outputText;

    private void Awake()
    {
        Application.logMessageReceived += HandleLog;
    }

    private void OnDestroy()
    {
        // logMessageReceived is static, so without this removal it would keep calling this handler
        // after the object is destroyed.
        Application.logMessageReceived -= HandleLog;
    }

    private void HandleLog(string logMessage, string stackTrace, LogType type)
    {
        Text newMessage = Instantiate(outputText, transform);
        newMessage.transform.parent.SetParent(transform);
        newMessage.transform.localScale = new Vector3(1, 1, 1);

        // Any other type, such as Assert, keeps the template's color.
        if(type == LogType.Log)
        {
            newMessage.color = Color.white;
        }
        else if(type == LogType.Warning)
        {
            newMessage.color = Color.yellow;
        }
        else if(type == LogType.Error || type == LogType.Exception)
        {
            newMessage.color = Color.red;
        }

        newMessage.text = logMessage;

        Text newStackTrace = Instantiate(outputText, transform);
        newStackTrace.transform.parent.SetParent(transform);
        newStackTrace.transform.localScale = new Vector3(.8f, .8f);


        newStackTrace.text = stackTrace;
    }

    public void ClearLog()
    {
        foreach(Transform t in transform)
        {
            // Destroy takes effect at the end of the frame, so removing children here does not
            // disturb this loop over the transform.
            Destroy(t.gameObject);
        }
    }
}
