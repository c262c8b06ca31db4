/*
 * Turns a scene object into a mount point that previews, accepts or rejects items moved by the
 * active BuilderMovableObject. Each instance joins a static list in Start and leaves it in
 * OnDestroy. For paper categories, Start saves the renderer's materials and colors into mEntry.
 * LateUpdate watches the active movable every frame and calls SetUp once when a preview should
 * begin, and Restore once when it should end. SetUp shows the item's materials, or tints red on a
 * type mismatch, and registers MountCallback, which places the item or destroys it on drop.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Decoration/USDecoration")]
public class USDecoration : MonoBehaviour
{	
	/// <summary>
	/// Parallel arrays: originalColors[i] is the color read from originalMaterials[i] when saved.
	/// Colors are kept apart because the red mismatch tint writes into the same material objects,
	/// and only these saved colors undo it.
	/// </summary>
	private class Entry {
		public Material[] originalMaterials;
		public Color[] originalColors;
	}

	public int ordinal;
	
	private bool mOccupied;
	private BuilderMovableObject mMovingScript;
	private Renderer mRenderer;
	/// <summary>
	/// mEntry is the committed look that RestorePaper returns to; mChangedEntry holds the preview
	/// built by ChangePaper, which ReplacePaper commits.
	/// </summary>
	private Entry mEntry = new Entry();
	private Entry mChangedEntry = new Entry();
	/// <summary>
	/// Non-null while a preview is shown. It holds the collider's object in the maze and this
	/// object in the yard. LateUpdate compares against it so SetUp and Restore run on the frame the
	/// state flips, not every frame.
	/// </summary>
	private GameObject mPreObject;
	public ItemType category = ItemType.Wallpaper;
	
	/// <summary>
	/// Static, so it is shared by every instance and outlives scenes; created by the first Start to
	/// run.
	/// </summary>
	public static List<USDecoration> mountPointScripts = null;
	public bool GetOccupiedStatus() {
		return mOccupied;
	}
	
	/// <summary>
	/// True when any listed type is one of the four paper kinds; a movable can carry several types.
	/// </summary>
	private bool IsPaper(List<ItemType> types) {
		if (types.Contains(ItemType.Wallpaper) || types.Contains(ItemType.Flooring) || 
			types.Contains(ItemType.Housepaper) || types.Contains(ItemType.Hallpaper)) {
			return true;
		}	
		return false;
	}
	
	private bool IsPaper(ItemType type) {
		if (type == ItemType.Wallpaper || type == ItemType.Flooring || 
			type == ItemType.Housepaper || type == ItemType.Hallpaper) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Prefers a renderer on the object itself, otherwise the first found among its children;
	/// returns null when there is none.
	/// </summary>
	private Renderer GetRenderer(GameObject obj) {
		if (obj.GetComponent<Renderer>() != null) {
			return obj.GetComponent<Renderer>();		
		}
		var com = obj.GetComponentsInChildren<Renderer>();
		if (com != null && com.Length > 0) {
			return com[0];
		}
		return null;
	}
	
	/// <summary>
	/// Only paper categories get mRenderer, so the material methods depend on the IsPaper checks
	/// that guard them in LateUpdate, MountCallback and PlaceItem.
	/// </summary>
	void Start()
	{
		if (mountPointScripts == null) {
			mountPointScripts = new List<USDecoration>();
		}
		mountPointScripts.Add(this);
		
		if (IsPaper(category)) {
			mRenderer = GetRenderer(gameObject);
			// Example: a renderer with 2 materials gives mEntry two materials plus their two
			// colors, read before any tint is applied.
			mEntry.originalMaterials = new Material[mRenderer.materials.Length];
			mEntry.originalColors = new Color[mRenderer.materials.Length];
			for (int i = 0; i < mRenderer.materials.Length; i++) {
				mEntry.originalMaterials[i] = mRenderer.materials[i];
				mEntry.originalColors[i] = mEntry.originalMaterials[i].color;
			}
		}
	}
	
	void LateUpdate()
	{
		if (BuilderOptions.Instance != null) {
			if (BuilderOptions.Instance.isInMaze) {
				// Mount points without a collider, or of a non-paper category, never preview in
				// the maze.
				if (GetComponent<Collider>() == null || !IsPaper(category)) {
					return;
				}
				mMovingScript = BuilderMovableObject.Active;
				GameObject preFloor = null;
				// An item counts as hovering here only when its parent is this collider's object
				// and it carries a paper type.
				if (mMovingScript != null && mMovingScript.parent == GetComponent<Collider>().gameObject 
					&& IsPaper(mMovingScript.itemTypes)) {
					preFloor = GetComponent<Collider>().gameObject;
				}
				
				// No change since last frame, so the preview is neither redone nor restored.
				if (preFloor == mPreObject)
				{
					return;
				}
				
				// Entering sets the preview up; leaving restores the saved look and drops the
				// marker.
				if (preFloor == GetComponent<Collider>().gameObject) {
					SetUp();
					mPreObject = preFloor;
				} 
				else {			
					Restore();
					mPreObject = null;
				}
			} else if (BuilderOptions.Instance.isInYard && category == ItemType.Housepaper) {
				// The yard branch applies only to Housepaper mount points. The preview starts as
				// soon as any moving item carries Housepaper, wherever it is, and ends only once
				// no item is active.
				mMovingScript = BuilderMovableObject.Active;
				if (mPreObject == null && 
					(mMovingScript == null || !mMovingScript.itemTypes.Contains(ItemType.Housepaper))) {
					return;
				}
				if (mPreObject == null) {
					SetUp();	
					mPreObject = gameObject;
				} else if (mMovingScript == null) {				
					Restore();
					mPreObject = null;
				}
			} 
		}
	}
	
	/// <summary>
	/// The callback is registered after the preview so that a drop on this point reaches
	/// MountCallback.
	/// </summary>
	private void SetUp()
	{	
		ChangePaper();
		mMovingScript.SetMountPointCallBack(MountCallback);		
	}
	
	/// <summary>
	/// The mount callback is cleared only for a non-paper item; a paper item keeps it registered.
	/// </summary>
	private void Restore()
	{	
		if (mMovingScript != null && !IsPaper(mMovingScript.itemTypes)) {
			mMovingScript.SetMountPointCallBack(null);
		}
		RestorePaper();
	}
	
	/// <summary>
	/// For a matching item, it copies the item's materials into mChangedEntry sized to this
	/// renderer. Slots beyond the item's count reuse its first material: a 3-slot mount and a
	/// 1-material item give [m0, m0, m0]. A mismatch tints the current materials red instead.
	/// </summary>
	void ChangePaper()
	{
		if (mMovingScript.itemTypes.Contains(category)) {
			var r = GetRenderer(mMovingScript.gameObject);
			// An item with no renderer or no materials leaves the mount point's look unchanged.
			if (r == null || r.materials.Length < 1) {
				return;
			}
			mChangedEntry.originalMaterials = new Material[mRenderer.materials.Length];
			mChangedEntry.originalColors = new Color[mRenderer.materials.Length];
			if (mRenderer.materials.Length > 1) {
				for (int i = 0; i < mRenderer.materials.Length; i++) {
					if (i >= r.materials.Length) {
						mChangedEntry.originalMaterials[i] = r.materials[0];
					} else {
						mChangedEntry.originalMaterials[i] = r.materials[i];
					}
					mChangedEntry.originalColors[i] = mChangedEntry.originalMaterials[i].color;
				}			
				mRenderer.materials = mChangedEntry.originalMaterials;
			} else {
				mChangedEntry.originalMaterials[0] = r.material;
				mChangedEntry.originalColors[0] = mChangedEntry.originalMaterials[0].color;
				mRenderer.material = mChangedEntry.originalMaterials[0];
			}
		} else {
			foreach(Material m in mRenderer.materials) {
				m.color = Color.red;
			}		
		}
	}
	
	/// <summary>
	/// It commits the preview, then saves it again into mEntry so a later RestorePaper returns to
	/// the new paper, not the old one. It relies on ChangePaper having filled mChangedEntry.
	/// </summary>
	void ReplacePaper()
	{
		if (mRenderer.materials.Length > 1) {
			mRenderer.materials = mChangedEntry.originalMaterials;
		} else {
			mRenderer.material = mChangedEntry.originalMaterials[0];
		}
		mEntry.originalMaterials = new Material[mRenderer.materials.Length];
		mEntry.originalColors = new Color[mRenderer.materials.Length];
		for (int i = 0; i < mRenderer.materials.Length; i++) {
			mEntry.originalMaterials[i] = mRenderer.materials[i];
			mEntry.originalColors[i] = mEntry.originalMaterials[i].color;
		}	
	}
	
	/// <summary>
	/// Reassigning both materials and saved colors undoes either a material preview or a red tint.
	/// </summary>
	void RestorePaper()
	{	
		if (mRenderer.materials.Length > 1) {
			mRenderer.materials = mEntry.originalMaterials;
			for (int i = 0; i < mRenderer.materials.Length; i++) {
				mRenderer.materials[i].color = mEntry.originalColors[i];
			}
		} else {
			mRenderer.material = mEntry.originalMaterials[0];
			mRenderer.material.color = mEntry.originalColors[0];
		}
	}
	
	/// <summary>
	/// It applies a saved paper object's materials directly as the committed look, using the same
	/// first-material padding as ChangePaper. mRenderer must already be set by Start.
	/// </summary>
	public void AttachSavedPaper(GameObject paper) {
		var r = GetRenderer(paper);
		if (r == null || r.materials.Length < 1) {
			return;
		}
		mEntry.originalMaterials = new Material[mRenderer.materials.Length];
		mEntry.originalColors = new Color[mRenderer.materials.Length];
		for (int i = 0; i < mRenderer.materials.Length; i++) {
			if (i >= r.materials.Length) {
				mEntry.originalMaterials[i] = r.materials[0];
				mEntry.originalColors[i] = mEntry.originalMaterials[i].color;
			} else {
				mEntry.originalMaterials[i] = r.materials[i];
				mEntry.originalColors[i] = mEntry.originalMaterials[i].color;
			}
		}
		mRenderer.materials = mEntry.originalMaterials;
	}

	/// <summary>
	/// On a mismatch, the moved object is destroyed, a timed warning is shown and paper is
	/// restored. Clearing mPreObject makes LateUpdate treat the next hover as new.
	/// </summary>
	void MountCallback() {
		if (mMovingScript.itemTypes.Contains(category)) {
			PlaceItem();
		} else {
			GiveupPlaceItem();
			MessageDialogManager.Instance.Create (MessageDialogManager.MessageType.TimedWarning, "Invalid target", "The item type doesn't match the target, you cannot drop the item here!");
			if (IsPaper(category)) {
				RestorePaper();
			}
		}
		mPreObject = null;
	}
	
	/// <summary>
	/// It uses the yard path until the maze is initialized, and the maze path after. Both first
	/// evict any item of this category already placed here, returning it to inventory. They then
	/// snap the moved object to this point, place it, record its oid in yardItems and take it out
	/// of inventory.
	/// </summary>
	void PlaceItem() {
		if (mMovingScript == null) {
			return;
		}	

		if (!BuilderOptions.Instance.MazeIsInitialized()) {	
			foreach (var yardItem in BuilderOptions.Instance.yardItems)
			{
				ItemBase tempItem = InventoryManager.Instance.GetItemById(yardItem);
				if(tempItem.placeableObject != null)
				{
					// Occupancy is judged by position, within 0.01 units of this mount point, not
					// by any stored reference.
					if ((tempItem.placeableObject.transform.position - transform.position).magnitude < 0.01f &&
						tempItem.categories.Contains(category)) {
						InventoryManager.Instance.AddToInventoryList(tempItem);			
						MazeManager.Instance.RemoveMazeItem(yardItem);	
						BuilderOptions.Instance.yardItems.Remove(yardItem);
						Destroy(tempItem.placeableObject);
						// The break is required: yardItems was just modified, and continuing the
						// foreach would throw.
						break;
					}
				}
			}	


		    mMovingScript.transform.position = transform.position;		
			mMovingScript.transform.rotation = transform.rotation;		
			PlaceableYardObject placeableObj = mMovingScript.GetComponent<PlaceableYardObject>();
			if (placeableObj != null) {
				ItemBase tempItem = InventoryManager.Instance.GetItemById(placeableObj.parentObject.playerItem.oid);			
			    placeableObj.PlaceItem();	
				BuilderOptions.Instance.yardItems.Add(tempItem.playerItem.oid);
				InventoryManager.Instance.RemoveItem(tempItem);
				if (IsPaper(category)) {
				    ReplacePaper();
			        // Paper shows as materials on the mount point, so the placed object itself is
			        // hidden.
			        placeableObj.gameObject.SetActiveRecursively(false);
				}
			} else {
				// Without a PlaceableYardObject, the moved object is destroyed rather than placed.
				Destroy(mMovingScript.gameObject);
			}
		} else {
			// Maze branch: the maze's placed items are kept in yardItems too, so the occupant is
			// looked for and removed there.
			foreach (var tempOID in BuilderOptions.Instance.yardItems)
			{		
				ItemBase tempItem = InventoryManager.Instance.GetItemById(tempOID);
				if(tempItem.placeableObject != null)
				{
					if ((tempItem.placeableObject.transform.position - transform.position).magnitude < 0.01f &&
						tempItem.categories.Contains(category)) {
						InventoryManager.Instance.AddToInventoryList(tempItem);			
						MazeManager.Instance.RemoveMazeItem(tempItem.playerItem.oid);	
						BuilderOptions.Instance.yardItems.Remove(tempOID);
						Destroy(tempItem.placeableObject);
						break;
					}
				}
			}		


		    mMovingScript.transform.position = transform.position;		
			mMovingScript.transform.rotation = transform.rotation;	
			PlaceableMazeItem placeableObj = mMovingScript.GetComponent<PlaceableMazeItem>();
			if (placeableObj != null) {
				ItemBase tempItem = InventoryManager.Instance.GetItemById(placeableObj.parentObject.playerItem.oid);			
			    placeableObj.PlaceItem();	
				BuilderOptions.Instance.yardItems.Add(tempItem.playerItem.oid);
				InventoryManager.Instance.RemoveItem(tempItem);
			}
			
			if (placeableObj != null && IsPaper(category)) {
				ReplacePaper();
			    placeableObj.gameObject.SetActiveRecursively(false);
			}
		}	
	}
	
	void GiveupPlaceItem() {
		Destroy(mMovingScript.gameObject);
	}

	void OnDestroy()
	{
		if (mountPointScripts != null) {
			mountPointScripts.Remove(this);
		}
	}
	
	/// <summary>
	/// For wallpaper, flooring, windows and doors, it hides renderers tagged as that kind's default
	/// object, either on the renderer or on its direct parent, while occupied. Fish toggles every
	/// direct child. Other categories only store the flag.
	/// </summary>
	public void SetOccupied(bool occupied)
	{
		mOccupied = occupied;
		if (category == ItemType.Wallpaper) {
			Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>();
			foreach (Renderer r in renders) {
				if (ObjectIdentifier.ObjectIsOfType(ObjectIdentifier.ObjectType.defaultWallpaper, r.gameObject) ||
					(r.gameObject.transform.parent != null && ObjectIdentifier.ObjectIsOfType(ObjectIdentifier.ObjectType.defaultWallpaper, 
					r.gameObject.transform.parent.gameObject))) {
					r.enabled = !occupied;
				}
			}
		} else if (category == ItemType.Flooring) {
			Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>();
			foreach (Renderer r in renders) {
				if (ObjectIdentifier.ObjectIsOfType(ObjectIdentifier.ObjectType.defaultFloor, r.gameObject) ||
					(r.gameObject.transform.parent != null && ObjectIdentifier.ObjectIsOfType(ObjectIdentifier.ObjectType.defaultFloor, 
					r.gameObject.transform.parent.gameObject))) {
					r.enabled = !occupied;
				}
			}
		} else if (category == ItemType.Window) {
			Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>();
			foreach (Renderer r in renders) {
				if (ObjectIdentifier.ObjectIsOfType(ObjectIdentifier.ObjectType.defaultWindow, r.gameObject) ||
					(r.gameObject.transform.parent != null && ObjectIdentifier.ObjectIsOfType(ObjectIdentifier.ObjectType.defaultWindow, 
					r.gameObject.transform.parent.gameObject))) {
					r.enabled = !occupied;
				}
			}
		} else if (category == ItemType.Door) {
			Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>();
			foreach (Renderer r in renders) {
				if (ObjectIdentifier.ObjectIsOfType(ObjectIdentifier.ObjectType.defaultDoor, r.gameObject) ||
					(r.gameObject.transform.parent != null && ObjectIdentifier.ObjectIsOfType(ObjectIdentifier.ObjectType.defaultDoor, 
					r.gameObject.transform.parent.gameObject))) {
					r.enabled = !occupied;
				}
			}
		} else if (category == ItemType.Fish) {
			for (int i = 0; i < transform.childCount; i++) {
				var trans = this.transform.GetChild(i);
				trans.gameObject.SetActiveRecursively(!occupied);
			}
		}
	}
}
