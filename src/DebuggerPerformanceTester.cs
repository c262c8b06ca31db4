/*
 * Routes Ctrl-key debug shortcuts to the two tester classes through a single shared instance.
 * Ctrl+F12 advances the staged root deactivation, and Ctrl+F11 toggles the children of the object
 * named "Scene Objects". Ctrl+F8 disables one active root together with its children. Ctrl+F9
 * restores one root disabled that way, or all of them when Left Alt is also held. Each root
 * disabled through F8 gets its own DebugEnableChildrenTester, stored in mDisableRootDict so that
 * F9 can undo exactly that change.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebuggerPerformanceTester
{
    public static readonly DebuggerPerformanceTester Instance = new DebuggerPerformanceTester();

    private DebugActiveGameObjectsTester agotester;
    private DebugEnableChildrenTester enableChildrenTest;
    private Dictionary<GameObject, DebugEnableChildrenTester> mDisableRootDict;

    private DebuggerPerformanceTester()
    {
        this.agotester = new DebugActiveGameObjectsTester();
        this.enableChildrenTest = new DebugEnableChildrenTester();
        this.mDisableRootDict = new Dictionary<GameObject, DebugEnableChildrenTester>();
    }

    #region BADCODE
    /// <summary>
    /// Acts only on key-down with Left Control held, and returns false on every path.
    /// </summary>
    public bool KeyListener( KeyCode key, bool isDown )
    {
        if ( !isDown )
        {
            return false;
        }

        if ( Keyboard.Instance.IsKeyDown(KeyCode.LeftControl ))
        {
            if (key == KeyCode.F12)
            {
                this.agotester.Run();
            }
            else if (key == KeyCode.F11)
            {
                GameObject target = GameObject.Find("Scene Objects");
                if ( target != null )
                {
                    this.enableChildrenTest.ChangeStatus( target);
                }
            }
            else if (key == KeyCode.F8)
            {                
                this.DisableFirstRoot();
            }
            else if (key == KeyCode.F9)
            {
                if ( Keyboard.Instance.IsKeyDown(KeyCode.LeftAlt))
                {
                    this.ReversePrevDisabledRoot(true);
                }
                else
                {
                    this.ReversePrevDisabledRoot(false);
                }
            }
        }

        return false;
    }

    private void ReversePrevDisabledRoot(bool reverseAll)
    {
        // Iterates over a copy so entries can be removed from mDisableRootDict inside the loop.
        Dictionary<GameObject, DebugEnableChildrenTester> tempDict = new Dictionary<GameObject, DebugEnableChildrenTester>(this.mDisableRootDict);
        foreach (KeyValuePair<GameObject,DebugEnableChildrenTester> kp in tempDict)
        {
            GameObject go = kp.Key;
            DebugEnableChildrenTester test = kp.Value;
            Debug.Log("reverse back:  " + go);
            // This tester already ran ChangeStatus once in DisableRoot, so this second call flips
            // the recorded children back before the root itself is reactivated.
            test.ChangeStatus(go);
            go.active = true;
            mDisableRootDict.Remove(go);

            // Without reverseAll, only the first entry the dictionary enumeration yields is
            // restored.
            if ( !reverseAll )
            {
                return;
            }
        }
    }

    private void DisableFirstRoot()
    {
        this.DisableRoot( 0);
    }

    private void DisableRoot( int indexOfParent )
    {
        Dictionary<int,GameObject> rootGos = DebugActiveGameObjectsTester.FindRootActiveGameObjects();
        if ( rootGos == null || rootGos.Count == 0 )
        {
            return;
        }

        int trueIndex = indexOfParent;
        int index = 0;
        foreach( KeyValuePair<int,GameObject> kp in rootGos)
        {
            GameObject go = kp.Value;
            Debugger.LogComment(go.name);
            // Roots whose name contains "Config" are never disabled; if one sits at the target
            // position, the target moves to the next root. Example with index 0 and roots ConfigA,
            // ConfigB, Foo: trueIndex goes 0, 1, 2, so Foo is disabled.
            if ( go.name.Contains("Config"))
            {
                if ( trueIndex ==index)
                {
                    ++trueIndex;
                }
            }
            else if ( trueIndex == index )
            {
                DebugEnableChildrenTester test = new DebugEnableChildrenTester();
                // The root is active here, so ChangeStatus turns its children inactive and records
                // them before the root is switched off. At most one root is disabled per call,
                // because index passes trueIndex after a match.
                test.ChangeStatus(go);
                go.active = false;
                mDisableRootDict.Add(go, test);
            }
            ++index;
        }
    }

    #endregion

}
