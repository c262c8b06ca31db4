using System.Collections.Generic;

/// <summary>
/// The items of one kind the player has picked up in a minigame level (keys, ...). The list is
/// shared by every manager of that kind; each added item gets its place in it as identifier.
/// </summary>
public class ItemManager<T> where T : IItem
{
	private static List<T> sElements = new List<T>();

	public ItemManager()
	{
	}

	public void AddElement(T element)
	{
		if (element == null || sElements.Contains(element))
		{
			return;
		}
		element.SetIdentifier(sElements.Count);
		sElements.Add(element);
	}
}
