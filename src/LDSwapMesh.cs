/*
 * Switches on or off the child objects listed in triggeredChildren when the level script starts.
 * SetupMeshes gathers the child MeshFilters, or the SkinnedMeshRenderers when isSkinnedMeshes is
 * set, only once, and deactivates the listed default children. StartScript then toggles each
 * cached component's object that is also in triggeredChildren and marks the object as revealed.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/LD/LDSwapMesh")]
public class LDSwapMesh : LDScript
{
    public GameObject[] triggeredChildren;
    public GameObject[] childrenToInitiallyTurnOff;
    /// <summary>
    /// Selects which cached list StartScript searches; mesh filters are gathered whatever this flag
    /// is set to.
    /// </summary>
    public bool isSkinnedMeshes;
	
    private bool mRevealed = false;
    private MeshFilter[] mAllMeshFilters;
    private SkinnedMeshRenderer[] mAllSkinnedMeshRenderers;
    
    public bool revealed
    {
        get { return mRevealed; }
    }
		
    // Use this for initialization
    void Start()
    {
        // Setup runs in Start, and runs again from StartScript, because the caches make later
        // calls skip the search.
        SetupMeshes();
        mRevealed = false;
    }
	
    public override void StartScript()
    {
        SetupMeshes();
		
        //Here we swap the default mesh with the new mesh
        if (!isSkinnedMeshes && mAllMeshFilters != null && triggeredChildren != null)
        {
            foreach (MeshFilter mesh in mAllMeshFilters)
            {
                foreach (GameObject groupObject in triggeredChildren)
                {
                    if ((mesh != null) && mesh.gameObject.Equals(groupObject))
                    {
                        // Toggles the object instead of setting it, so a second StartScript
                        // reverts it; only objects that themselves carry the component are
                        // matched.
                        mesh.gameObject.active = !mesh.gameObject.active;
                    }
                }
            }
        }
        else if (isSkinnedMeshes && mAllSkinnedMeshRenderers != null && triggeredChildren != null)
        {
            foreach (SkinnedMeshRenderer mesh in mAllSkinnedMeshRenderers)
            {
                foreach (GameObject groupObject in triggeredChildren)
                {
                    if ((mesh != null) && mesh.gameObject.Equals(groupObject))
                    {
                        mesh.gameObject.active = !mesh.gameObject.active;
                    }
                }
            }
        }
        else
        {
            // Logged when the needed cache or triggeredChildren is null; mRevealed is still set
            // below.
            Debugger.LogForLD("LDSwapMesh: There are no mesh filters or triggered children set on game object: " + name);
        }
        
        mRevealed = true;
    }

    public override void EndScript()
    {
        goToNextScript();
    }

    /// <summary>
    /// Call this to setup the meshes in case they're not already setup, and turn off the children that are supposed to be off by default
    /// </summary>
    public void SetupMeshes()
    {
        //Get all mesh filters in child hierarchy if we didn't get one yet.  Then disable default meshes
        if (mAllMeshFilters == null)
        {
            // Passing true also returns components on inactive children, which are the ones a swap
            // will turn on.
            mAllMeshFilters = GetComponentsInChildren<MeshFilter>(true);
            foreach (MeshFilter mesh in mAllMeshFilters)
            {
                foreach (GameObject defaultMesh in childrenToInitiallyTurnOff)
                {
                    if (mesh.gameObject.Equals(defaultMesh))
                    {
                        mesh.gameObject.active = false;
                    }
                }
            }
        }
        
        // Skinned renderers are gathered only if the flag is set when this runs; a cache that is
        // already filled is never gathered again.
        if (isSkinnedMeshes && mAllSkinnedMeshRenderers == null)
        {
            mAllSkinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>(true);
            foreach (SkinnedMeshRenderer mesh in mAllSkinnedMeshRenderers)
            {
                foreach (GameObject defaultMesh in childrenToInitiallyTurnOff)
                {
                    if (mesh.gameObject.Equals(defaultMesh))
                    {
                        mesh.gameObject.active = false;
                    }
                }
            }
        }
    }
}
