/// <summary>
/// Contract for registering grid observers and notifying them of changes.
/// </summary>
public interface IFriendGridObservable {
	// handle observers
	void addObserver(IFriendGridObserver pObserver);
	void removeObserver(IFriendGridObserver pObserver);
	void notify();
}
