/*
 * Defines the abstract contract for inventory items. Each subclass exposes its name, categories,
 * scene objects, UI slot widgets and worn state through abstract properties, and implements asset
 * loading, scene placement and the UI click, hover and drag/drop handlers. Loading and adding to
 * the scene take a list of calling items plus variadic parameters. The protected helpers let
 * implementations pop the latest caller from that list, read a boolean flag from slot 1, and add
 * or strip a leading parameter as parameters are passed along a chain of callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ItemBase {
	protected string mName;
	protected List<ItemType> mCategories;
	
	protected GameObject mPlaceableObject;
	protected GSFPlayerMazePiece mPlayerMazePiece;
	protected GameObject mItemTemplate;
	protected GSFPlayerItem mPlayerItem;
	protected Texture2D mIcon;
	
	protected UIWidget mSlotWindow;
	protected UIPicture mImage;
	
	protected bool mIsWorn;
	protected bool mNotStackableDisplay;
	
	protected List<Transform> mInactiveComponents;
	
	protected string mOverrideName;

	
	#region Setters/Getters
	public abstract string name { get; set; }
	
	public abstract List<ItemType> categories { get; set; }
	
	public abstract GameObject placeableObject { get; set; }
	
	public abstract GSFPlayerMazePiece playerMazePiece { get; set; }
	
	public abstract GameObject itemTemplate { get; set; }
	
	public abstract GSFPlayerItem playerItem { get; set; }
	
	public abstract Texture2D icon { get; set; }
	
	public abstract UIWidget slotWindow { get; set; }
	
	public abstract UIPicture image { get; set; }
	
	public abstract bool isWorn { get; set; }
	
	public abstract bool notStackableDisplay { get; set; }
	
	public abstract List<Transform> inactiveComponents { get; set; }
	
	public abstract string OverrideName { get; set; }
	
	public abstract bool AreAssetsLoaded { get; }
	
	#endregion

	
	#region Abstract Methods
	public abstract void LoadAssets(List<ItemBase> callers, params object[] parameters);
	
	public abstract void OnAssetsLoaded(params object[] parameters);
	
	public abstract void ErrorOnAssetsLoaded(params object[] parameters);

	public abstract void AddToScene(bool existing, List<ItemBase> callers);
	
	public abstract void OnAddedToScene(params object[] parameters);
	
	public abstract void ErrorOnAddedToScene(params object[] parameters);
	
	public abstract void SetInactiveComponents();
	
	public abstract void ResetInactiveComponents();

	public abstract void OnInventoryClick(UIWidget widget);
	
	public abstract void OnItemMouseUp(UIWidget widget);
	
	public abstract void OnItemMouseDown(UIWidget widget);
	
	public abstract void OnItemHover(UIWidget widget);
	
	public abstract void OnItemDragOutside(UIWidget widget);
	
	public abstract void OnItemDragInside(UIWidget widget);
	
	public abstract bool OnItemDropOutside(UIWidget widget);
	
	public abstract void OnItemDropInside(UIWidget widget, bool fromOutside);
	
	public abstract void OnItemDraggingOutside(UIWidget widget);
	
	public abstract void OnItemUpgrade(Upgrade upgrade);
	#endregion

        /// <summary>
        /// Gets the item that called the current method. (for linking)
        /// </summary>
        /// <param name="parameters">The parameters containing a list of item's that made all the links thus far</param>
        /// <param name="index">The index of the list within the params to remove from</param>
        /// <returns></returns>
        protected ItemBase GetPreviousCaller(object[] parameters, int index)
        {
            // Returns null when parameters is null or too short, when the slot at index is not a
            // List<ItemBase>, or when the list is empty. Otherwise it takes the last entry and
            // removes it from the shared list, so the list works as a stack: with [A, B] it
            // returns B and leaves [A] for the next call.
            List<ItemBase> callers = null;
            ItemBase caller = null;
            if (parameters != null && parameters.Length > index && parameters[index] is List<ItemBase>)
                callers = (List<ItemBase>)parameters[index];
            if (callers != null && callers.Count > 0)
            {
                caller = callers[callers.Count - 1];
                callers.Remove(caller);
            }
            return caller;
        }

        /// <summary>
        /// Reads parameters[1] as a bool and falls back to false when the array is null, has fewer
        /// than two entries, or holds something other than a bool there.
        /// </summary>
        protected bool GetExistingFlag(object[] parameters)
        {
            bool existing = false;
            if (parameters != null && parameters.Length > 1 && parameters[1] is bool)
                existing = (bool)parameters[1];
            return existing;
        }
	
	/// <summary>
	/// Prepends parameter into a new array and leaves the input array unchanged. For example, X
	/// with [a, b] gives [X, a, b], and X with null gives [X].
	/// </summary>
	protected object[] MergeParameters(object parameter, object[] parameters) {
		
		object[] result;
		
		// Is there an existing list of parameters
		if(parameters != null) {
			result = new object[parameters.Length + 1];
			parameters.CopyTo(result, 1);
		} else {
			result = new object[1];
		}
		
		result[0] = parameter;
		
		return result;
		
	}
	
	/// <summary>
	/// Inverse of MergeParameters. [X, a, b] gives X and a new [a, b]. A single-element array gives
	/// X and a null rest rather than an empty array, and a null or empty array gives null for both,
	/// so Merge(X, null) followed by Split round-trips to X and null.
	/// </summary>
	protected void SplitParameters(object[] fullList, out object parameter, out object[] restOfParameters) {
		
		if(fullList == null || fullList.Length == 0) {
			parameter = null;
			restOfParameters = null;
			return;
		}
		
		parameter = fullList[0];
		
		if(fullList.Length > 1) {
			restOfParameters = new object[fullList.Length - 1];
			for(int i = 1; i < fullList.Length; ++i) {
				restOfParameters[i - 1] = fullList[i];
			}
		} else {
			restOfParameters = null;
		}
		
	}
	
}
