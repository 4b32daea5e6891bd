/*
 * Shows dialogs one at a time from a first-in, first-out queue, behind a shared fade background.
 * Callers build a dialog with CreateDialog, which instantiates the prefab for a DADialogType under
 * this object, and then pass it to QueueDialogue. The first dialog queued fades the background in
 * and opens. Each later NextDialog call opens the next dialog, or, once the queue is empty, clears
 * the current dialog and hides the background. EmptyQueue destroys the pending dialogs and the
 * open one in a single call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DADialogManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other code reaches.
    /// </summary>
    public static DADialogManager Instance;

    public DADialog[] DialogPrefabs;

    FadeScreen _fadeBackground;
    IEnumerator _fadeRoutine;

    Queue<DADialog> _dialogQueue;

    DADialog currentDialog;

    public enum DADialogType
    {
        TutorialDialog,
        InfoScrollDialog,
        BoughtItemDialog,
        InfoBeforeBuyingDialog,
        InfoProbabilities,
        ItemReward
    }

    void Awake()
    {
        Instance = this;
        _dialogQueue = new Queue<DADialog>();
        // The true argument lets this find a FadeScreen child even when it is inactive, and Awake
        // needs such a child to exist.
        _fadeBackground = GetComponentInChildren<FadeScreen>(true);
        _fadeBackground.gameObject.SetActive(false);
    }

    public void NextDialog()
    {
        if (_dialogQueue.Count > 0)
        {
            // Fades in only for the first dialog of a run, when nothing is open and the background
            // is hidden.
            if (currentDialog == null && !_fadeBackground.IsActive)
            {
                FadeIn();
            }
            currentDialog = _dialogQueue.Dequeue();
            currentDialog.Open();
        }
        else
        {
            currentDialog = null;
            if (_fadeBackground.IsActive)
            {
                FadeOut();
            }
        }
    }

    public void QueueDialogue(DADialog dialog)
    {
        _dialogQueue.Enqueue(dialog);

        if (currentDialog == null)
        {
            NextDialog();
        }
    }

    public DADialog CreateDialog(DADialogType type)
    {
        DADialog dialog = null;

        // The loop does not stop at a match, so if two prefabs share a type, the later one in the
        // array is instantiated.
        for (int i = 0; i < DialogPrefabs.Length; i++)
        {
            if (DialogPrefabs[i].DialogType == type)
            {
                dialog = Instantiate(DialogPrefabs[i]);
            }
        }

        if (dialog == null)
        {
            Debug.LogError("Dialog Prefab of type " + type + " not found!"); return null;
        }

        dialog.transform.SetParent(this.transform);
        dialog.transform.localScale = new Vector3(1f, 1f, 1f);

        return dialog;
    }

    public void EmptyQueue()
    {
        while (_dialogQueue.Count > 0)
        {
            DADialog d = _dialogQueue.Dequeue();
            Destroy(d.gameObject);
        }

        if (currentDialog != null)
        {
            Destroy(currentDialog.gameObject);
        }

        FadeOut();
    }

    /// <summary>
    /// Stops any fade-in still running before starting another, so only one fade-in coroutine is
    /// live at a time.
    /// </summary>
    void FadeIn()
    {
        if (_fadeRoutine != null)
        {
            StopCoroutine(_fadeRoutine);
        }
        _fadeRoutine = FadeInRoutine();
        StartCoroutine(_fadeRoutine);
    }

    void FadeOut()
    {
        _fadeBackground.gameObject.SetActive(false);
    }

    IEnumerator FadeInRoutine()
    {
        yield return StartCoroutine(_fadeBackground.GetFadeInAnimation());
    }

    IEnumerator FadeOutRoutine()
    {
        yield return StartCoroutine(_fadeBackground.GetFadeOutAnimation());
    }

    public int GetQueueLenght()
    {
        return _dialogQueue.Count;
    }
}
