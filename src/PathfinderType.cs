/// <summary>
/// Тип алгоритма поиска пути
/// </summary>
public enum PathfinderType
{
    /// <summary>
    /// GridBased is zero, so an unset or default PathfinderType field resolves to grid-based
    /// search.
    /// </summary>
    GridBased,
    WaypointBased
}
