/// <summary>
/// An empty type with only a parameterless constructor and no fields.
/// </summary>
public class GSFStoreDetails {
	public GSFStoreDetails() {
	}
}
