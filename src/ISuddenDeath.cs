using System.Collections.Generic;
using UnityEngine;

public interface ISuddenDeath
{
    void Invoke();
    void Retract(bool fastRetract);
    void Stop();
    void Reset();
    /// <summary>
    /// Returns the subset of the given spawn positions this sudden death leaves free.
    /// </summary>
    List<Vector3> GetFreeSpawnPositions(List<Vector3> positions);
    /// <summary>
    /// Each implementation reports its own type, so callers can branch without casting.
    /// </summary>
    Utils.SuddenDeathType GetSuddenDeathType();
}
