/*
 * Finds the named scene objects that the other scripts work with: the 3D message board, the game
 * camera, the spark marble and the three parts of the force bar. Every lookup calls
 * GameObject.Find again and returns null when nothing matches. All but the spark marble lookup
 * also log an error when nothing is found.
 */
using UnityEngine;

public class MarblesGameObjectManager : MarblesSingleton<MarblesGameObjectManager>
{
    /// <summary>
    /// The name GetMarbleSparkleObject searches for. It is static and writable, so any code that
    /// changes it also changes what that lookup finds.
    /// </summary>
    public static string sparkMarbleName = "MarbleSparklePrefab";
    
    public GameObject GetMessageBoard3DObject()
    {
        GameObject messageBoardObj = GameObject.Find("_MessageBoard3D");
        if (messageBoardObj == null)
        {
             Debug.LogError("GameObjectManager: Failed to find MessageBoard3D game object");
        }
        return messageBoardObj;
    }
    
    public GameObject GetMainCameraObject()
    {
        // The object named "MiniGameCamera" is treated as the main camera. MessageBoardScript uses
        // it to turn the board to face the view.
        GameObject cameraObj = GameObject.Find("MiniGameCamera");
        if (cameraObj == null)
        {
             Debug.LogError("GameObjectManager: Failed to find Main Camera game object");
        }
        return cameraObj;
    }
    
    /// <summary>
    /// Unlike the other getters it logs nothing when the object is absent. Callers only receive
    /// null.
    /// </summary>
    public GameObject GetMarbleSparkleObject()
    {
        return GameObject.Find(sparkMarbleName);
    }
    
    public GameObject GetForceBarObject()
    {
        GameObject obj = GameObject.Find("ForceBar");
        if (obj == null)
        {
             Debug.LogError("GameObjectManager: Failed to find ForceBar game object");
        }
        return obj;
    }
    
    public GameObject GetForceBarBgObject()
    {
        GameObject obj = GameObject.Find("ForceBarBg");
        if (obj == null)
        {
             Debug.LogError("GameObjectManager: Failed to find ForceBarBg game object");
        }
        return obj;
    }
    
    public GameObject GetForceBarTextObject()
    {
        GameObject obj = GameObject.Find("ForceBarText");
        if (obj == null)
        {
             Debug.LogError("GameObjectManager: Failed to find ForceBarText game object");
        }
        return obj;
    }
}
