/*
 * Saves, deletes and loads Hashtable data selected by string keys.
 */
using System.Collections;
using System.Collections.Generic;

public interface IDataHandler {
	void SaveData(Hashtable data);
	
	void DeleteData(List<string> keys);
	
    Hashtable LoadData(List<string> values);
}
