/*
 * A MonoBehaviour whose Awake hook runs no code.
 */
using UnityEngine;

public class setRandomSeed : MonoBehaviour
{
    void Awake()
    {
    }
}
