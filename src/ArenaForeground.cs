/*
 * Holds a foreground identifier, set in the Inspector and exposed read-only.
 */
using UnityEngine;

using Utils;

public class ArenaForeground : MonoBehaviour {
    [SerializeField]
    private ArenaForeGroundID _arenaForegroundID;
    public ArenaForeGroundID ArenaForegroundID { get { return _arenaForegroundID; } }
}
