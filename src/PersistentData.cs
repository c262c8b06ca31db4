/*
 * Survives scene loads and wraps a PlayerPrefs handler: Load replaces the cached table with the
 * requested keys, Save writes it all back, and data stays null until Load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PersistentData : MonoBehaviour
{
  private IDataHandler dataHandler;

  private Hashtable saveData;
  public Hashtable data { get { return saveData; } }

  void Awake()
  {
    DontDestroyOnLoad(this.gameObject);
    dataHandler = new PlayerPrefsDataHandler();
  }

  public void Load(List<string> values)
  {
    saveData = dataHandler.LoadData(values);
  }

  public void Delete(List<string> values)
  {
    dataHandler.DeleteData(values);
  }

  public void Save()
  {
    dataHandler.SaveData(saveData);
  }
}
