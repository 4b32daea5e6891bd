/*
 * A bare MonoBehaviour whose Start and Update methods contain no code.
 */
using UnityEngine;

public class GameObjectComponentToAdd : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
