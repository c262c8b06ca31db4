using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A class to store the last 4 user names in PlayerPrefs
/// </summary>
public class UserNameManager
{
    public static readonly UserNameManager Instance = new UserNameManager();
    private const int cMaxUserNames = 4;
    private List<string> mUserNames = new List<string>();

    /// <summary>
    /// Constructor
    /// </summary>
    public UserNameManager()
    {
    }

    /// <summary>
    /// Returns a reference to the user names list
    /// </summary>
    public List<string> userNames
    {
        get { return mUserNames; }
    }

    /// <summary>
    /// Rebuilds the list from the single newline-joined PlayerPrefs entry, discarding whatever was
    /// held in memory before.
    /// </summary>
    public void GetUserNames()
    {
        string names = null;
        mUserNames.Clear();

        names = PlayerPrefs.GetString("UserNames");

        if(!string.IsNullOrEmpty(names))
        {
            string[] names_array = names.Split('\n');

            for(int ground = 0; ground < names_array.Length; ++ground)
            {
                // Saving leaves a trailing newline, so Split yields an empty last element; empty
                // entries are skipped here.
                if(names_array[ground] != string.Empty )
                    mUserNames.Add(names_array[ground]);
            }
        }
    }

    /// <summary>
    /// Add a user name to the list ready to be saved.  Names already
    /// in the list will be moved to the top.
    /// </summary>
    /// <param name="userName">
    /// <see cref="System.String"/> the new user name
    /// </param>
    /// <returns>
    /// A <see cref="System.Boolean"/> true if the userName was
    /// added or moved.
    /// </returns>
    public bool AddUserName(string userName)
    {
        bool added = false;

        int found = mUserNames.IndexOf(userName);

        // A name already at the top (found == 0) is left in place and the method returns false.
        if(found < 0) 
        {
            // Trims the list to three entries before inserting, so it never holds more than four,
            // and the oldest names fall off the end. For example, with five loaded names,
            // RemoveRange(3, 2) leaves three.
            if( mUserNames.Count >= cMaxUserNames )
                mUserNames.RemoveRange(cMaxUserNames-1, 
                                       mUserNames.Count - (cMaxUserNames-1));
            
            mUserNames.Insert(0, userName);
            added = true;
        }
        else if(found > 0)
        {
            mUserNames.RemoveAt(found);
            mUserNames.Insert(0,userName);
            added = true;
        }

        return added;
    }

    /// <summary>
    /// Save the user names
    /// </summary>
    public void SaveUserNames()
    {
        string names = string.Empty;

        foreach(string userName in mUserNames)
        {
            // Each name is followed by a newline, including the last, which matches the
            // split-and-skip-empty logic in GetUserNames.
            names += userName + '\n';
        }

        PlayerPrefs.SetString("UserNames", names);
    }
}
