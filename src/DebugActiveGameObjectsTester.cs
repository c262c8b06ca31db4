/*
 * Deactivates the scene's active root GameObjects in batches, one batch for each call to Run. The
 * constructor splits the static name list into numbered stages at each entry equal to SplitName.
 * Run uses the counter mCurDeactiveStageID to pick a stage, deactivates every root whose name
 * contains one of that stage's names, then advances the counter. FindRootActiveGameObjects is
 * public and static, so other classes also use it to list the current active roots.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugActiveGameObjectsTester
{
    private const string SplitName = "Stage";
    #region BADCODE
    /// <summary>
    /// Stage index used by the next Run; it rises by one on every call, even when that stage does
    /// not exist.
    /// </summary>
    private int mCurDeactiveStageID = 0;
    Dictionary<int, GameObject> mRootActiveGameobjects = new Dictionary<int, GameObject>();
    private Dictionary<int, List<string>> mStageOfDevactiveParents = new Dictionary<int, List<string>>();

    #region deactive parent name list

    /// <summary>
    /// Entries equal to "Stage" are separators, not names, so the five of them yield stages 0 to 5;
    /// "Levelling_BloomStage1" is not a separator because only an exact match counts, so stage 1
    /// holds DynamicSurprises and both Levelling names.
    /// </summary>
    static List<string> DeactiveParentNameList = new List<string>() 
    {
        "waterEffect_movement", 
        "waterEffect_standing", 
        "_WaterInteractionObject", 
        "time_line_TeleportPosition_timer", 
        "TaskArea", 
        "SpringtimeZoneTerrain", 
        "_Setting_SpringtimeZone", 
        "SpringtimePos", 
        "Scene Objects", 
        "Occlusion Culling Boxes", 
        "coll107_cargame(Clone)", 
        "_Spawnpoints", 
        "Stage", 
        "DynamicSurprises", 
        "Levelling_BloomStage1", 
        "Levelling_DraperStage1", 
        "Stage", 
        "_Tween_Button_Parent", 
        "_TweenGrid", 
        "Stage", 
        "_Marker_Parent", 
        "_Building_Parent", 
        "_NPC_Parent", 
        "_SYNC_Parent", 
        "Stage", 
        "MiniMap", 
        "minimap_springtime",
        "Stage",
        "_SoundManager", 
        "_SHARED", 
        "Player_Base(Clone)"
    };
    #endregion

    public DebugActiveGameObjectsTester()
    {
        this.mStageOfDevactiveParents = GetStageOfDeactiveParents();
    }

    public void Run()
    {
        mRootActiveGameobjects = FindRootActiveGameObjects();

        // After the sixth call the counter passes the last stage (5), so every later call only
        // logs this warning.
        if (this.mStageOfDevactiveParents.ContainsKey(mCurDeactiveStageID))
        {
            foreach (KeyValuePair<int, GameObject> kp in mRootActiveGameobjects)
            {
                GameObject rootGo = kp.Value;
                foreach (string deactiveName in this.mStageOfDevactiveParents[mCurDeactiveStageID])
                {
                    // This is a substring match, so one name can switch off several roots, and a
                    // root matching two names is deactivated and logged twice.
                    if (rootGo.name.Contains( deactiveName))
                    {
                        rootGo.active = false;
                        Debug.Log("-------> deactive  parent root: " + deactiveName);
                    }
                }
            }
        }
        else
        {
            Debug.LogWarning("can't find current stage;");
        }

        mCurDeactiveStageID++;
    }

    private Dictionary<int, List<string>> GetStageOfDeactiveParents()
    {
        //first deactiveStage0
        Dictionary<int, List<string>> dict = new Dictionary<int, List<string>>();
        // Names before the first separator belong to stage 0, which is why key 0 is added before
        // the loop; each separator opens the next key with an empty list, so adjacent or trailing
        // separators give empty stages.
        int curStageIndex = 0;
        List<string> list = new List<string>();
        dict.Add(curStageIndex, list);
        foreach (string s in DeactiveParentNameList)
        {
            if (s != SplitName)
            {
                dict[curStageIndex].Add(s);
            }
            else
            {
                ++curStageIndex;
                List<string> deactiveList = new List<string>();
                dict.Add(curStageIndex, deactiveList);
            }
        }
        return dict;
    }
    #endregion

    #region public static function

    public static Dictionary<int, GameObject> FindRootActiveGameObjects()
    {
        Dictionary<int, GameObject> rootActiveGoDict = new Dictionary<int, GameObject>();
        // FindObjectsOfType returns only active objects, so roots deactivated by earlier Run calls
        // are not found again.
        GameObject[] gos = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
        string preString = "kim     ";
        foreach (GameObject go in gos)
        {
            // Only objects with no parent transform count as roots; keys are instance IDs, which
            // are unique per object, so Add does not collide.
            if (go.transform.parent == null)
            {
                rootActiveGoDict.Add(go.GetInstanceID(), go);
                preString += go.GetInstanceID().ToString();
                preString += ": ";
                preString += go.name;
                preString += "  ||  ";
            }
        }
        Debug.Log(preString);
        return rootActiveGoDict;
    }

    /// <summary>
    /// Appends each object's name and a separator to the given prefix, logs the combined line and
    /// returns it.
    /// </summary>
    public static string PrintGameobjectsList(string preString, List<GameObject> gameobjects)
    {
        foreach (GameObject go in gameobjects)
        {
            preString += go.name;
            preString += "  ||  ";
        }

        Debug.Log(preString);
        return preString;
    }
    #endregion
}
