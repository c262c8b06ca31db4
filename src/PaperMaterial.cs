/*
 * Previews and applies paper items on surfaces of the wallpaper, flooring, house or hall
 * categories. Every instance registers itself in a static list and, at Start, snapshots its
 * renderers' materials and colours. In LateUpdate it watches the builder object being moved,
 * swapping in that item's materials as a preview (or tinting red for the wrong type) and
 * registering MountCallback, then restoring the snapshot when the hover ends. On drop,
 * MountCallback either places the item and commits the preview into the snapshot, or destroys it
 * with a warning. mEntry holds the committed state and mChangedEntry the preview, both indexed in
 * step with renderersToModify.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Decoration/PaperMaterial")]
public class PaperMaterial : MonoBehaviour {

    /// <summary>
    /// Shared registry of live instances. Start creates it lazily and adds each instance, and
    /// OnDestroy removes it again.
    /// </summary>
    public static List<PaperMaterial> mountPointScripts = null;        
	
    /// <summary>
    /// mEntry gets one entry per non-null renderer at Start, and later loops index mEntry by
    /// position in this list, so the two stay aligned only if every renderer here is set.
    /// </summary>
    public System.Collections.Generic.List<MeshRenderer> renderersToModify = new System.Collections.Generic.List<MeshRenderer>();
    /// <summary>
    /// For multi-material targets, entry i names which material of the dragged item goes into slot
    /// i. Out-of-range values fall back to the item's material 0, and the list needs at least as
    /// many entries as the target has slots.
    /// </summary>
    public System.Collections.Generic.List<int> materialIndex = new System.Collections.Generic.List<int>();
    public ItemType category = ItemType.Wallpaper;
	
    private List<Entry> mEntry = new List<Entry>();
    private List<Entry> mChangedEntry = new List<Entry>();
	/// <summary>
	/// Refreshed from BuilderMovableObject.Active during LateUpdate and used by the callbacks.
	/// </summary>
	private BuilderMovableObject mMovingScript = null;
	/// <summary>
	/// Last hover result, used to suppress repeat work. Null means no preview is currently applied.
	/// </summary>
	private GameObject mPreObject = null;
    protected List<MeshRenderer> mDefaultRenderers = new List<MeshRenderer>();


    
	
	

    private bool IsPaper(List<ItemType> types)
    {
        if (types.Contains(ItemType.Wallpaper) || types.Contains(ItemType.Flooring) || types.Contains(ItemType.Housepaper) || types.Contains(ItemType.Hallpaper))
            return true;
        return false;
    }
    private bool IsPaper(ItemType type)
    {
        if (type == ItemType.Wallpaper || type == ItemType.Flooring || type == ItemType.Housepaper || type == ItemType.Hallpaper)
            return true;
        return false;
    }

    /// <summary>
    /// Prefers the object's own renderer; otherwise takes the first one found in its children, or
    /// returns null when there is none.
    /// </summary>
    private Renderer GetRenderer(GameObject obj)
    {    
        if (obj.GetComponent<Renderer>() != null)
            return obj.GetComponent<Renderer>();
        Renderer[] rends = obj.GetComponentsInChildren<Renderer>();
        if (rends != null && rends.Length > 0)
            return rends[0];
        return null;
    }
	// Use this for initialization
	private void Start () {
        if (mountPointScripts == null)
            mountPointScripts = new List<PaperMaterial>();
        mountPointScripts.Add(this);

        // Only paper categories take a snapshot, so mEntry stays empty for other categories.
        if (IsPaper(category))
        {
            foreach (MeshRenderer rend in renderersToModify)
            {
                if (rend != null && rend.materials != null)
                {
                    Entry entry = new Entry();
                    entry.originalMaterials = new Material[rend.materials.Length];
                    entry.originalColors = new Color[rend.materials.Length];
                    for (int i = 0; i < rend.materials.Length; i++)
                    {
                        entry.originalMaterials[i] = rend.materials[i];      
                        entry.originalColors[i] = entry.originalMaterials[i].color;                      
                    }
                    mEntry.Add(entry);
                    // Stores a hidden clone of the renderer so ApplyDefaultWallPaperMeshRenderer
                    // can later return to the starting material.
                    SaveDefaultWallPaperMeshRenderer(rend);
                }
            }
           
        }

	}
	
    private void SaveDefaultWallPaperMeshRenderer(MeshRenderer rend)
    {
        //set the default material for wallpaper or floor
        if (category == ItemType.Wallpaper || category == ItemType.Flooring)
        {
            // Instantiating the component clones its whole GameObject. The clone is parented here
            // and then disabled and deactivated, so it only serves as a material store.
            MeshRenderer mesh = Instantiate(rend);
            mesh.transform.parent = this.gameObject.transform;
            mesh.name = "Default WallPaper";
            mesh.enabled = false;
            mesh.gameObject.active = false;
            mDefaultRenderers.Add(mesh);

        }
    }

    public void ApplyDefaultWallPaperMeshRenderer()
    {
        if (category != ItemType.Wallpaper && category != ItemType.Flooring)
        {
            Debug.LogWarning("not wallpaper");
            return;
        }
        for (int i = 0; i < renderersToModify.Count; i++)
        {
            // A fresh copy of the stored material is assigned, so later tinting of the surface
            // leaves the hidden default unchanged. mDefaultRenderers[i] must line up with
            // renderersToModify[i].
            renderersToModify[i].material = Instantiate(mDefaultRenderers[i].material);
            renderersToModify[i].material.color = mDefaultRenderers[i].material.color;
        }
    }

    
	// Update is called once per frame
	private void LateUpdate () {
		if(BuilderOptions.Instance != null) {
	        // In maze or intro mode, the surface previews only when the moving object's parent is
	        // this collider's object and the moving item is itself paper.
	        if (BuilderOptions.Instance.isInMaze || BuilderOptions.Instance.homeSceneMode == BuilderOptions.HomeSceneMode.Intro)
	        {
	            if (this.GetComponent<Collider>() == null || !IsPaper(category))
	                return;

	            mMovingScript = BuilderMovableObject.Active;
	            GameObject rayCastResult = null;
	            if (mMovingScript != null)
	                if (mMovingScript.parent == this.GetComponent<Collider>().gameObject && IsPaper(mMovingScript.itemTypes))
	                    rayCastResult = this.GetComponent<Collider>().gameObject;

	            //avoid repeating call
	            if (rayCastResult == mPreObject)
	                return;

	            //you can only into the mesh, otherwise, it's gone
	            if (rayCastResult == this.GetComponent<Collider>().gameObject)
	            {
	                SetUp();
	                mPreObject = rayCastResult;
	            }
	            else
	            {
	                Restore();
	                mPreObject = null;
	            }
	        }
			else if(BuilderOptions.Instance.isInYard && category == ItemType.Housepaper) {
				mMovingScript = BuilderMovableObject.Active;
				
				if(mPreObject == null) {
					if(mMovingScript == null || !mMovingScript.itemTypes.Contains(ItemType.Housepaper))
						return;
				}
				
				if(mPreObject == null) {
					SetUp();
					mPreObject = this.gameObject;
				} else if(mMovingScript == null) {
					Restore();
					mPreObject = null;
				}
			}
		}
	}

    /// <summary>
    /// Applies the preview first, then routes the moving object's drop to MountCallback on this
    /// surface.
    /// </summary>
    private void SetUp()
    {
        ChangePaper();
        this.mMovingScript.SetMountPointCallBack(MountCallback);
    }

    private void Restore()
    {
        // A paper item keeps its callback registration; only a non-paper moving object has its
        // callback cleared before the snapshot is reapplied.
        if (mMovingScript != null && !IsPaper(mMovingScript.itemTypes))
            mMovingScript.SetMountPointCallBack(null);
        RestorePaper();
    }

    /// <summary>
    /// Needs the dragged item to have a renderer with at least one material; otherwise nothing
    /// changes. A matching category copies its materials onto each target and records them in
    /// mChangedEntry, while a wrong category tints the current materials red.
    /// </summary>
    private void ChangePaper()
    {
        if (this.mMovingScript.itemTypes.Contains(category))
        {
            Renderer rend = GetRenderer(this.mMovingScript.gameObject);
            if (rend == null || rend.materials.Length < 1)
                return;
            this.mChangedEntry.Clear();
            foreach (MeshRenderer render in renderersToModify)
            {
                Entry entry = new Entry();
                entry.originalMaterials = new Material[render.materials.Length];
                entry.originalColors = new Color[render.materials.Length];
                // For example, with three slots, materialIndex [0, 2, 1] and an item with two
                // materials, the slots get item materials 0, 0 and 1, because index 2 is out of
                // range and falls back to 0.
                if (render.materials.Length > 1)
                {
                    for (int i = 0; i < render.materials.Length; i++)
                    {
                        if (materialIndex[i] >= rend.materials.Length)
                            entry.originalMaterials[i] = rend.materials[0];
                        else
                            entry.originalMaterials[i] = rend.materials[materialIndex[i]];
                        entry.originalColors[i] = entry.originalMaterials[i].color;
                    }
                    render.materials = entry.originalMaterials;
                }
                else
                {
                    entry.originalMaterials[0] = rend.material;
                    entry.originalColors[0] = entry.originalMaterials[0].color;
                    render.material = entry.originalMaterials[0];
                }
                this.mChangedEntry.Add(entry);
            }
        }
        else
        {
            //indicating wrong paper
            foreach (MeshRenderer rend in this.renderersToModify)
            {
                foreach (Material m in rend.materials)
                {         
                    m.color = Color.red;
                }
            }
        }
    }

    /// <summary>
    /// Commits the preview by applying mChangedEntry and then re-snapshotting into mEntry, so a
    /// later RestorePaper keeps the new paper instead of the old one.
    /// </summary>
    private void ReplacePaper()
    {
        int i = 0;
        foreach (MeshRenderer render in renderersToModify)
        {
            if (render.materials.Length > 1)
                render.materials = mChangedEntry[i].originalMaterials;
            else
                render.material = mChangedEntry[i].originalMaterials[0];
            mEntry[i].originalMaterials = new Material[render.materials.Length];
            mEntry[i].originalColors = new Color[render.materials.Length];
            for (int j = 0; j < render.materials.Length; j++)
            {
                mEntry[i].originalMaterials[j] = render.materials[j];
                mEntry[i].originalColors[j] = mEntry[i].originalMaterials[j].color;
            }
            i++;
        }
    }

	/// <summary>
	/// Re-snapshots the current renderer state into mEntry without changing any renderer. The
	/// multi-material branch overwrites colours in place, so originalColors must already match the
	/// slot count.
	/// </summary>
	public void ResetRestore () {
		int i = 0;
        foreach (MeshRenderer render in renderersToModify)
        {
            if (render.materials.Length > 1)
			{
                mEntry[i].originalMaterials = render.materials;
				for(int j = 0; j < render.materials.Length; j++) 
				{
	                mEntry[i].originalColors[j] = render.materials[j].color;
				}
			}
            else
			{
                mEntry[i].originalMaterials[0] = render.material;
	            mEntry[i].originalColors[0] = render.material.color;
			}
            i++;
        }
	}
	
    /// <summary>
    /// Colours are reapplied along with the materials, which undoes the red tint that ChangePaper
    /// puts on a wrong-type preview.
    /// </summary>
    private void RestorePaper()
    {

        Debug.LogWarning("restoring paper on " + this.gameObject.name);

        int i = 0;
        foreach (MeshRenderer render in renderersToModify)
        {
            if (render.materials.Length > 1)
            {
                render.materials = mEntry[i].originalMaterials;

                for (int j = 0; j < render.materials.Length; j++)
                {
                    render.materials[j].color = mEntry[i].originalColors[j];
                }

            }
            else
            {
                render.material = mEntry[i].originalMaterials[0];
                render.material.color = mEntry[i].originalColors[0];

            }
            i++;
        }
    }

    /// <summary>
    /// Applies a saved paper object's materials and commits them directly to mEntry, bypassing the
    /// preview. Slot j takes material j, or material 0 when the paper has fewer: three slots with
    /// two paper materials become 0, 1, 0. Unlike ChangePaper, it ignores materialIndex.
    /// </summary>
    public void AttachSavedPaper(GameObject paper)
    {
        Renderer rend = GetRenderer(paper);
        if (rend == null || rend.materials.Length < 1)
            return;
        int i = 0;
        foreach (MeshRenderer render in renderersToModify)
        {
            
            mEntry[i].originalMaterials = new Material[render.materials.Length];
            mEntry[i].originalColors = new Color[render.materials.Length];
            for (int j = 0; j < render.materials.Length; j++)
            {
                if (j >= rend.materials.Length)
                {
                    mEntry[i].originalMaterials[j] = rend.materials[0];
                    mEntry[i].originalColors[j] = mEntry[i].originalMaterials[j].color;
                }
                else
                {
                    mEntry[i].originalMaterials[j] = rend.materials[j];
                    mEntry[i].originalColors[j] = mEntry[i].originalMaterials[j].color;
					
                }
            }

			render.materials = mEntry[i].originalMaterials;
		
            i++;
        }
		
    }
    #region call backs
    /// <summary>
    /// Fired when the moving object is dropped. mPreObject is cleared on both paths so the next
    /// hover runs SetUp again.
    /// </summary>
    private void MountCallback()
    {
        if (mMovingScript.itemTypes.Contains(this.category))
        {
            PlaceItem();
        }
        else
        {

            GiveupPlaceItem();
            
			MessageDialogManager.Instance.Create(
				MessageDialogManager.MessageType.TimedWarning, 
				"Invalid target",
				"The item type doesn't match the target, you cannot drop the item here!");

            if (IsPaper(category)) 
                RestorePaper();

        }
        mPreObject = null;

    }
    private void PlaceItem()
    {
        if (mMovingScript == null)
            return;
		// In the yard, it scans placed yard items for one that shares this category and whose
		// first material name differs from this surface's current first material. The first such
		// item goes back to the inventory, is removed from the maze and yard lists and is
		// destroyed, and the scan then stops.
		if(BuilderOptions.Instance.isInYard) {
	        foreach (GSFOID oid in BuilderOptions.Instance.yardItems)
	        {
	            ItemBase item = InventoryManager.Instance.GetItemById(oid);
	            bool b = false;
	            // Inactive objects are activated briefly because GetComponentsInChildren skips
	            // inactive objects by default. b records which ones to deactivate again.
	            if (item.placeableObject != null && !item.placeableObject.active)
	            {
	                item.placeableObject.SetActiveRecursively(true);
	                b = true;
	            }
	            if (item.placeableObject != null && GetRenderer(item.placeableObject) != null && GetRenderer(item.placeableObject).materials.Length > 0 && GetRenderer(item.placeableObject).materials[0].name != renderersToModify[0].materials[0].name && item.categories.Contains(this.category))
	            {

	                InventoryManager.Instance.AddToInventoryList(item);
	                MazeManager.Instance.RemoveMazeItem(oid);
	                BuilderOptions.Instance.yardItems.Remove(oid);
	                GameObject.Destroy(item.placeableObject);
					
					if (b)
						item.placeableObject.SetActiveRecursively(false);
	                break;
	            }
				if (b)
					item.placeableObject.SetActiveRecursively(false);
	        }
			
	        // With a PlaceableYardObject, the owner item moves out of the inventory and its oid
	        // goes into yardItems. Paper then commits and hides the moving object, since the
	        // surface itself now shows the materials; without the component the moving object is
	        // destroyed.
	        PlaceableYardObject place = mMovingScript.GetComponent<PlaceableYardObject>();
			if(place != null) {
		        ItemBase ownerItem = InventoryManager.Instance.GetItemById(place.parentObject.playerItem.oid);
		        InventoryManager.Instance.RemoveItem(ownerItem);
		        place.PlaceItem();
		        BuilderOptions.Instance.yardItems.Add(ownerItem.playerItem.oid);
		       
				
				
		        if (IsPaper(category))
		        {
		            ReplacePaper();
		            place.gameObject.SetActiveRecursively(false);
		        }
			}
			else {
				GameObject.Destroy(mMovingScript.gameObject);
			}
		} else if(BuilderOptions.Instance.isInMaze) {
	        foreach (GSFOID oid in BuilderOptions.Instance.yardItems)
	        {
	            ItemBase item = InventoryManager.Instance.GetItemById(oid);
	            bool b = false;
	            if (item.placeableObject != null && !item.placeableObject.active)
	            {
	                item.placeableObject.SetActiveRecursively(true);
	                b = true;
	            }
	            // Same scan as in the yard, but it also requires this surface's collider to lie
	            // within 0.5 units of the old item, so only paper already on this surface is
	            // replaced. Collider[] is cast to ICollection<Collider> to use Contains.
	            if (item.placeableObject != null && GetRenderer(item.placeableObject) != null && GetRenderer(item.placeableObject).materials.Length > 0 && GetRenderer(item.placeableObject).materials[0].name != renderersToModify[0].materials[0].name && ((ICollection<Collider>)Physics.OverlapSphere(item.placeableObject.transform.position, 0.5f)).Contains(this.gameObject.GetComponent<Collider>()) && item.categories.Contains(this.category))
	            {
	                InventoryManager.Instance.AddToInventoryList(item);
	                MazeManager.Instance.RemoveMazeItem(oid);
	                BuilderOptions.Instance.yardItems.Remove(oid);
	                GameObject.Destroy(item.placeableObject);
					
					if (b)
						item.placeableObject.SetActiveRecursively(false);
	                break;
	            }
				if (b)
					item.placeableObject.SetActiveRecursively(false);
	        }

	        PlaceableMazeItem place = mMovingScript.GetComponent<PlaceableMazeItem>();
	        if (place != null)
	        {
	            ItemBase ownerItem = InventoryManager.Instance.GetItemById(place.parentObject.playerItem.oid);
	            InventoryManager.Instance.RemoveItem(ownerItem);
	            place.PlaceItem();
	            BuilderOptions.Instance.yardItems.Add(ownerItem.playerItem.oid);
	        }

	        if (IsPaper(category))
	        {
	            ReplacePaper();
	            mMovingScript.gameObject.SetActiveRecursively(false);
	        }
		} else if(BuilderOptions.Instance.homeSceneMode == BuilderOptions.HomeSceneMode.Intro) {
			// In intro mode no scan is made: the item leaves the inventory and paper is committed
			// and its moving object hidden.
			InventoryManager.Instance.RemoveItem(mMovingScript.item);
			if(IsPaper(category)) {
				mMovingScript.gameObject.SetActiveRecursively(false);
				ReplacePaper();
			}
		} else {
			Debug.Log("Should remove from inventory");
		}
    }
    private void GiveupPlaceItem()
    {
        // Destroying the moving object discards the dropped item.
        GameObject.Destroy(mMovingScript.gameObject);
    }
    #endregion
    /// <summary>
    /// One entry per renderer, holding parallel per-slot arrays of material and colour.
    /// </summary>
    private class Entry
    {
        public Material[] originalMaterials;
        public Color[] originalColors;
    }

	private void OnDestroy() {
		// Only this instance is removed; the static list stays allocated even when it becomes
		// empty.
		if(PaperMaterial.mountPointScripts != null)
		{
			PaperMaterial.mountPointScripts.Remove(this);
		}
	}
}
