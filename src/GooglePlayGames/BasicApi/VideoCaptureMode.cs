namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Unknown is -1, so a default-initialised field is File (0), not Unknown. Treating a field as
    /// unknown means setting Unknown explicitly.
    /// </summary>
    public enum VideoCaptureMode
    {
        /// <summary>
        /// The mode is undefined.
        /// This likely means capture is not supported on this device.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// The mode by which the video is captured and saved as a file before
        /// consuming any storage space.  This mode will enforce the 10 minute time
        /// limit as the file is constantly being written to. Data is saved to the cache
        /// directory.
        /// </summary>
        File = 0,

        /// <summary>
        /// The mode where the video is continually stored into memory and will overwrite
        /// old memory as usual. This mode starts off assuming 5 minutes of video, updating
        /// to 30 seconds once the app is backgrounded.
        /// </summary>
        Stream = 1
    }
}
