using UnityEngine;

/// <summary>
/// Base of the menu popups. MenuHandler creates each popup inactive under itself, gives it the next
/// sorting order through SetSortingOrder and activates it; Hide hands it back through
/// PopupDismissed, which destroys it and shows the next queued popup.
/// </summary>
public class PopupBase : MonoBehaviour
{
    private MenuHandler _menuHandlerScript;

    /// <summary>
    /// The MenuHandler the popup sits under, looked up lazily from the parents: a popup is
    /// parented to the handler only after it has been instantiated.
    /// </summary>
    public MenuHandler MenuHandlerScript
    {
        get
        {
            if (_menuHandlerScript == null)
            {
                _menuHandlerScript = GetComponentInParent<MenuHandler>();
            }
            return _menuHandlerScript;
        }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// Draws the popup's canvas at the given order, so a popup shown later lies above the earlier
    /// ones.
    /// </summary>
    public void SetSortingOrder(int order)
    {
        Canvas canvas = GetComponent<Canvas>();
        if (canvas != null)
        {
            canvas.overrideSorting = true;
            canvas.sortingOrder = order;
        }
    }

    /// <summary>
    /// Closes the popup: MenuHandler destroys it and moves its queue on.
    /// </summary>
    public virtual void Hide()
    {
        MenuHandlerScript.PopupDismissed(this);
    }
}
