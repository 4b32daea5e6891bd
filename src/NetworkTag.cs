/*
 * Holds one tag from a fixed enum, set in the inspector or through SetTag, and exposes it as the
 * enum member's name.
 */
using UnityEngine;

public class NetworkTag : MonoBehaviour
{
    public enum eTag
    {
        GirderTinyFront, 
        GirderSmallFront, 
        GirderSmallFrontHinged, 
        GirderMediumFront, 
        Windmill,
        CowBody,
        CowLeg,
        CowHead,
        CowBody2,
        CowLeg2,
        CowHead2,
        IcebergSmallSnow,
        IcebergBigSnow,
        IcebergRampRight,
        IcebergRampLeft,
        IceRaftRegular,
        GraveStoneSkull,
        GraveStoneTall,
        GraveStoneHeavyCross,
        GraveStoneStoneCross,
        SaucerWindow,
        Football,
        Coconut,
        DinosaurEgg
    }

    [SerializeField]
    private eTag networkTag;

    /// <summary>
    /// Returns the member name, so eTag.Coconut gives "Coconut"; renaming a member changes the
    /// string.
    /// </summary>
    public string Tag { get { return networkTag.ToString(); } }

    public void SetTag(eTag tag)
    {
        networkTag = tag;
    }
}
