/// <summary>
/// Multiplayer error kinds; None is zero, so a default-initialized value equals None.
/// </summary>
public enum MultiplayerErrors
{
    None = 0,
    NetworkProblem,
    OpponentLeft,
    OpponentLeftMidGame
}
