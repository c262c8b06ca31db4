using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's weapons in the current level. LevelChange takes them all before a level change and
/// gives them back to the next level's WeaponSelection.
/// </summary>
public class WeaponSelection : MonoBehaviour
{
	public static WeaponSelection Instance;

	private List<Weapon> mWeapons = new List<Weapon>();

	void Awake()
	{
		Instance = this;
		foreach (Weapon weapon in GetComponentsInChildren<Weapon>())
		{
			if (!mWeapons.Contains(weapon))
			{
				mWeapons.Add(weapon);
			}
		}
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public Weapon[] GetAllWeapons()
	{
		return mWeapons.ToArray();
	}

	/// <summary>
	/// Takes a weapon over: it is parented under this object.
	/// </summary>
	public void AddWeapon(Weapon weapon)
	{
		if (weapon == null || mWeapons.Contains(weapon))
		{
			return;
		}
		weapon.transform.parent = transform;
		mWeapons.Add(weapon);
	}
}
