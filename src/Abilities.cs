/*
 * Item behaviour that only tags its item with the category passed in.
 */
using UnityEngine;

public class Abilities : ItemBehaviour
{
	public Abilities(ItemBase item, ItemType type) : base (item)
	{
		categories.Add(type);
	}
}
