/// <summary>
/// Adds no fields or methods, so all state and behavior are inherited from GSFMazeSearchCriteria.
/// </summary>
public class GSFPlayerMazeCriteria : GSFMazeSearchCriteria
{
    public GSFPlayerMazeCriteria()
        : base()
    {
    }
}
