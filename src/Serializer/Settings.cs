using System;
using System.Runtime.Serialization;

namespace Serializer{
    /// <summary>
    /// Player toggles, all on by default. everyplayOn is optional because older saves don't contain
    /// it.
    /// </summary>
    [Serializable]
    public class Settings
    {
        //Sound
        public bool soundEffectsOn = true;
        public bool musicOn = true;

        //Randomization
        public bool randomObjectsOn = true;
    
        [OptionalField]
        public bool everyplayOn = true;

        /// <summary>
        /// Address the settings menu's GDPR data request (retrieve or erase) is posted to: the
        /// REGULATIONS_URL environment variable, else a placeholder.
        /// </summary>
        public static string GetRegulationsURL()
        {
            return Environment.GetEnvironmentVariable("REGULATIONS_URL") ?? "http://studio.example/regulations"; // chosen: placeholder on the studio's example domain
        }
    }
}
