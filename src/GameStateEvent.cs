/*
 * Round and game start and end events, numbered 0 to 3 in listed order.
 */
using UnityEngine;

public enum GameStateEvent
{
    RoundEnded,
    RoundStarted,
    GameEnded,
    GameStarted
}
