namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// This enum defines possible gravity values on Windows Phone.
    /// Any values other than TOP or BOTTOM will be treated as TOP.
    /// </summary>
    public enum Gravity
    {
        /// <summary>
        /// These numbers equal the android.view.Gravity constants, so they pass through to Android
        /// unchanged.
        /// </summary>
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1
    }
}
