/*
 * Stores every value in PlayerPrefs as a string under its own key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerPrefsDataHandler : IDataHandler
{
  public void SaveData(Hashtable data)
  {
    foreach (DictionaryEntry entry in data)
    {
      PlayerPrefs.SetString(entry.Key.ToString(), entry.Value.ToString());
    }
  }

  public Hashtable LoadData(List<string> values)
  {
    Hashtable retVal = new Hashtable();

    foreach (string value in values)
    {
      if (PlayerPrefs.HasKey(value))
        retVal.Add(value, PlayerPrefs.GetString(value));
      else
        retVal.Add(value, "0");
    }

    return retVal;
  }

  public void DeleteData(List<string> values)
  {
    foreach (string value in values)
    {
      PlayerPrefs.DeleteKey(value);
    }
  }
}
