/// <summary>
/// Grid state arrives as a plain string, not a typed object.
/// </summary>
public interface IFriendGridObserver {
	// recieves updates in the form of a simple string
	void update(string pGridState);
}
