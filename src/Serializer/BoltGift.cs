/*
 * A GiftItem subtype that adds nothing of its own and passes all four constructor arguments to the
 * base class.
 */
using Serializer;
using System;
using System.Runtime.Serialization.Formatters.Binary;


namespace Serializer
{
    [Serializable]
    public class BoltGift : GiftItem
    {
        public BoltGift(Mission.RewardType type, int value, string topic, string description) : base(type, value, topic, description)
        {

        }
    }
}
