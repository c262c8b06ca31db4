/// <summary>
/// Declares no members and inherits everything from GSFMazeSearchCriteria.
/// </summary>
public class GSFZoneMazeCriteria : GSFMazeSearchCriteria 
{}
