namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Utility class to help with constants defined in CommonStatusCodes.
    /// </summary>
    public class CommonTypesUtil
    {
        /// <summary> Returns whether the status code is considered a success.</summary>
        /// <param name='status'>Status code.</param>
        public static bool StatusIsSuccess(ResponseStatus status)
        {
            // A Successful status code is any value greater than 0.
            return (int)status > 0;
        }
    }
}
