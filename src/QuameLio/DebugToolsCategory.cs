using UnityEngine;
using System;

namespace QuameLio
{
    // Contains each tab which has a by default 6 columns to choose from whether it is helmet, car,
    // n raid boss, mission etc.
    public enum DebugToolsTabID
    {
        /// <summary>
        /// Values are implicit from GENERAL = 0. Inserting a tab shifts every later tab's number.
        /// </summary>
        GENERAL, CARS, HELMETS, LEVELS, MISSIONS
    };


    // Helmet, car, raid boss, mission, boss?
    public enum DebugToolsContentItemType
    {
        /// <summary>
        /// THEME has no matching tab in DebugToolsTabID.
        /// </summary>
        CAR, HELMET, LEVEL, MISSION, THEME
    };

    // This is placed on themes list and thats how you get custom name and setting custom icon.
    [Serializable]
    public struct QuameLioMissionTheme
    {
        /// <summary>
        /// Serialised by field name, so renaming any field drops values set in the editor.
        /// </summary>
        public Serializer.MissionPoolType theme;
        public Sprite icon;
        public Color activeColor;
    }
}
