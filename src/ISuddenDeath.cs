public interface ISuddenDeath
{
    void Invoke();
    void Retract(bool fastRetract);
    void Stop();
    void Reset();
    /// <summary>
    /// Each implementation reports its own type, so callers can branch without casting.
    /// </summary>
    Utils.SuddenDeathType GetSuddenDeathType();
}
