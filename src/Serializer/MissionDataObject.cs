/*
 * A serializable pair of a mission ID and its completion state. A newly constructed one starts as
 * Completed rather than any other state.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;


namespace Serializer
{
    [Serializable]
    public class MissionDataObject
    {
        public int MissionID;
        public Utils.MissionCompletionType MissionCompletionState;

        public MissionDataObject(int id)
        {
            MissionCompletionState = Utils.MissionCompletionType.Completed; //default setup is missions being completed 
            MissionID = id;
        }
    }
}
