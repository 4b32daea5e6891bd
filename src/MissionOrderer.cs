/*
 * Component holding an ordered list of mission templates tagged with a stadium pool type, with no
 * logic of its own.
 */
using UnityEngine;

public class MissionOrderer : MonoBehaviour {
	public Serializer.MissionPoolType StadiumType;
	public MissionTemplate[] MissionOrder;
}
