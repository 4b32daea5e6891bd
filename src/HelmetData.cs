/*
 * A content item that also carries regional restriction entries for helmets.
 */
using UnityEngine;

public class HelmetData : ContentItem
{
    public RestrictedHelmetEntry[] _regionalRestrictions;
}
