/*
 * Insets the attached RectTransform by per-device safe-zone margins, but only on extra-wide
 * screens. Start first fills the margin table through SetupDeviceValues, so that call must come
 * before any lookup. It then picks the entry for the device model or the "android" fallback and
 * turns the fractional margins into offsets by multiplying them by the rect's current width and
 * height.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IPhoneXLayout : MonoBehaviour
{
    private Dictionary<string, SafeZoneLayout> _safeZones = new Dictionary<string, SafeZoneLayout>();

	void Start()
	{
	    SetupDeviceValues();

        // Only apply this to extra-wide screens
        bool extraWide = GameManager.Instance.IsExtraWideScreen();
	    if (!extraWide)
	    {
	        return;
	    }

	    string deviceModel = string.Empty;
	    // In debug builds the model stays empty, so debug builds always fall through to the
	    // "android" entry.
	    if (!Debug.isDebugBuild)
	    {
	        deviceModel = SystemInfo.deviceModel;
	    }

        // Match the iPhone X models "iPhone10,3" and "iPhone10,6"
        SafeZoneLayout layout;
	    if (deviceModel.Equals("iPhone10,3") || deviceModel.Equals("iPhone10,6"))
	    {
	        _safeZones.TryGetValue(deviceModel, out layout);
	    }
        // Use android for everything else, until there are actually devices that need specific values
	    else
	    {
	        _safeZones.TryGetValue("android", out layout);
	    }
	    var rectTransform = GetComponent<RectTransform>();

	    // Margins are fractions of the rect size. For example, a 0.05 left margin on a 1000-wide
	    // rect gives an offset of 50.
	    var xMargin = layout.LeftMargin * rectTransform.rect.width;
	    var xMarginRight = layout.RightMargin * rectTransform.rect.width;
	    var yMarginTop = layout.TopMargin * rectTransform.rect.height;
	    var yMarginBottom = layout.BottomMargin * rectTransform.rect.height;

	    Debug.Log("Setup safe zones: " + xMargin + ", " + xMarginRight + ", " + yMarginTop + ", " + yMarginBottom);

	    // Left offset, Bottom Offset, Right Offset
	    rectTransform.offsetMin = new Vector2(xMargin, yMarginBottom);
	    // Right offset, Top offset
	    rectTransform.offsetMax = new Vector2(-xMarginRight, -yMarginTop);
	}

    /// <summary>
    /// Both listed model identifiers share one layout instance. Every other device uses
    /// defaultZone, which differs from it only by having no bottom margin.
    /// </summary>
    private void SetupDeviceValues()
    {
        var deviceZone = new SafeZoneLayout
        {
            LeftMargin = 44.0f / 812,
            RightMargin = 44.0f / 812,
            TopMargin = 0.0f / 375,
            BottomMargin = 21.0f / 375
        };

        var defaultZone = new SafeZoneLayout
        {
            LeftMargin = 44.0f / 812,
            RightMargin = 44.0f / 812,
            TopMargin = 0.0f / 375,
            BottomMargin = 0.0f / 375
        };
        _safeZones["iPhone10,3"] = deviceZone;
        _safeZones["iPhone10,6"] = deviceZone;

        _safeZones["android"] = defaultZone;
    }

    class SafeZoneLayout
    {
        public float LeftMargin { get; set; }
        public float RightMargin { get; set; }
        public float TopMargin { get; set; }
        public float BottomMargin { get; set; }
    }
}
