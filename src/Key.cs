/*
 * An item that only stores and returns an integer identifier through IItem.
 */
using UnityEngine;

public class Key : MonoBehaviour, IItem {



    /// <summary>
    /// Interface Methodsdoor
    /// </summary>
    private int id;

    public void SetIdentifier(int id)
    {
        this.id = id;
    }

    public int GetIdentifier()
    {
        return id;
    }
}
