namespace GooglePlayGames.BasicApi.SavedGame
{
    using UnityEngine;

    /// <summary>
    /// Delegate used for handling a conflict event in saved games.
    /// </summary>
    /// <param name="resolver">The resolver object used to pick a solution.</param>
    /// <param name="original">Information about the original saved game.</param>
    /// <param name="originalData">The original saved data.</param>
    /// <param name="unmerged">Information about the unmerged saved game.</param>
    /// <param name="unmergedData">The unmerged saved data.</param>
    public delegate void ConflictCallback(
        IConflictResolver resolver,
        ISavedGameMetadata original,
        byte[] originalData,
        ISavedGameMetadata unmerged,
        byte[] unmergedData);
}
