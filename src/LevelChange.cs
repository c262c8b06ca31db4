using UnityEngine;
using System.Collections;

public class LevelChange : MonoBehaviour {

	private static LevelChange _instance;

    private bool _keepWeapons;

    /// <summary>
    /// Static so the saved weapons outlive the scene change. It is cleared once they are handed to
    /// the new scene.
    /// </summary>
    private static Weapon[] _playerWeapons;
	
	void Awake () {
	}
	
    void Start()
    {
        // Instance is whichever LevelChange ran Start last.
        _instance = this;
    }

    void OnLevelWasLoaded()
    {
        // Started by name; the coroutine waits one frame before reading the new scene.
        StartCoroutine("AddWeapons");
    }

    public static LevelChange Instance
    {
        get
        {
            return _instance;
        }
    }

    /**
     *  Change from one level to the specified level 
    **/
	public void ChangeLevel(int level, bool keepWeapons)
	{
        transform.parent = null;//this folder should die too asap - so not relpicant anymore

        if (keepWeapons)
        {
            SaveWeapons();
        }

		Application.LoadLevelAsync(level);
	}
	
	public void ChangeLevel(string level, bool keepWeapons)
	{
        if (keepWeapons)
        {
            SaveWeapons();
        }
		Application.LoadLevelAsync(level);
	}



    /**
     *  Add weapons from previous level - needs to be async from the levelchange method
     *  because we need to access stuff on the new level, which is undefinite before
     *  this class is replicated into a new scene. This causes the weird begin-delay 
     *  because a lot of instantiations have to be made. 
     *  Minigames should generally be in a different scene, or so the Boss thought 
    **/
    private void SaveWeapons()
    {
        // Weapons are unparented because DontDestroyOnLoad only keeps root objects. Left under the
        // old hierarchy, they would be destroyed with it.
        _playerWeapons = WeaponSelection.Instance.GetAllWeapons();//the hierarchy from the old level gets deleted
        foreach (Weapon w in _playerWeapons)
        {
            w.transform.parent = null;
            DontDestroyOnLoad(w);
        }
    }

    private IEnumerator AddWeapons()
    {
        // Waits one frame so the new scene's objects can set up before WeaponSelection.Instance is
        // read.
        yield return null;
        // If the new scene has no WeaponSelection, the saved weapons are kept for a later load.
        if (_playerWeapons != null && WeaponSelection.Instance)
        {
            foreach (Weapon w in _playerWeapons)
            {
                WeaponSelection.Instance.AddWeapon(w);
            }
            _playerWeapons = null;
        }
    }
}
