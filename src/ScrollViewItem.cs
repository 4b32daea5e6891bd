/*
 * Base component for list items, offering empty overridable Awake and Start hooks.
 */
using UnityEngine;

public class ScrollViewItem : MonoBehaviour
{
    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }
}
