/*
 * A serializable gift record that holds a Mission.RewardType, an integer value, and topic and
 * description strings. The constructor sets all four.
 */
using Serializer;
using System;

namespace Serializer
{
    [Serializable]
    public class GiftItem
    {
        public Mission.RewardType type;
        public int value;
        public string topic;
        public string description;

        public GiftItem(Mission.RewardType type, int value, string topic, string description)
        {
            this.type = type;
            this.value = value;
            this.topic = topic;
            this.description = description;
        }
    }
}
