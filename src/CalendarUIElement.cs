/*
 * Base for themed calendar UI parts; the theme is reapplied whenever the part is enabled.
 */
using UnityEngine;

public class CalendarUIElement : MonoBehaviour
{
    #region EngineFunctions
    protected virtual void OnEnable()
    {
        RefreshSlotTheme();
    }
    #endregion

    #region PublicFunctions
    public virtual void RefreshSlotTheme()
    {
    }
    #endregion
}
