/// <summary>
/// Base for the journal's data objects, each of which resets its contents through Clear.
/// </summary>
public abstract class JournalDO
{
    public abstract void Clear();
}
