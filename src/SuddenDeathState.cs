/// <summary>
/// Sudden death phases with explicit values 0 to 4; Inactive, at zero, is the default.
/// </summary>
public enum SuddenDeathState
{
    Inactive = 0,
    Descending = 1,
    Ascending = 2,
    FastRetracting = 3,
    Stationary = 4
}
