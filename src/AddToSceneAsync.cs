/*
 * Each frame adds the last item of the assigned list to the scene and removes it. Once the list is
 * empty, it sends localCopy with FinishedLoadingYardItems and destroys its own game object.
 */
using UnityEngine;
using System.Collections.Generic;

public class AddToSceneAsync : MonoBehaviour
{
    List<ItemBase> mItemList;
    List<ItemBase> localCopy = new List<ItemBase>();

    public List<ItemBase> itemList
    {
        set
        {
            mItemList = value;
            localCopy.AddRange(value);
        }
    }

    void Update()
    {
        if (mItemList != null)
        {
            int listCount = mItemList.Count - 1;
            if (listCount >= 0)
            {
                ItemBase item = mItemList[listCount];
                item.AddToScene(true, new List<ItemBase>());
                // This edits the caller's own list, because mItemList keeps the assigned
                // reference.
                mItemList.Remove(item);
            }
            else
            {
                OnAssetsLoaded();
            }
        }
    }

    void OnAssetsLoaded()
    {
        NotificationService<List<ItemBase>>.Notify("FinishedLoadingYardItems", localCopy);
        Destroy(gameObject);
    }
}
