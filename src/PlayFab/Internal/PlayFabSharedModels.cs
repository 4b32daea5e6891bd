/*
 * Holds the SDK revision string and a base result type that carries the originating request and
 * caller-supplied data.
 */
using System;
using Json = System.Object;

namespace PlayFab.Internal
{
    public class PlayFabVersion
    {
        public static string SdkRevision = "0.26.160502";

        /// <summary>
        /// Returns the revision with a "UnitySDK-" prefix.
        /// </summary>
        public static string getVersionString()
        {
            return "UnitySDK-" + SdkRevision;
        }
    }

    public class PlayFabResultCommon
    {
        public object Request;
        public object CustomData;
    }
}
