/// <summary>
/// Adds nothing to GSFPlayerMazeCriteria, so it serializes exactly as its base does.
/// </summary>
public class GSFCommunityMazeCriteria : GSFPlayerMazeCriteria {
    public GSFCommunityMazeCriteria() {
    }
}
