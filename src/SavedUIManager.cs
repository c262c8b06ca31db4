/*
 * Keeps one UI frame tree alive across level changes and draws it on each GUI pass. The first
 * instance to wake becomes the static Instance, and later ones only log an error. Assigning root
 * the first time copies the current UIManager centre frame and padding. It then walks the tree
 * depth-first and sets doNotUnload on the cached texture of every UIPicture. FindGameObject
 * searches the same tree for a tween button's GameObject, and Remove drops the tree and destroys
 * the object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A class that will be instantiated multiple times during the initialization phase
/// This class prevents each instance of the UIManager from the attempted unloading of
/// the saved root objects. (During a level change)
/// </summary>
public class SavedUIManager : MonoBehaviour
{
	private static SavedUIManager mInstance;
	private UIFrame mRoot;
	UnityEngine.Vector4 mCentreFrame = UnityEngine.Vector4.zero;
	UnityEngine.Vector4 mPadding = UnityEngine.Vector4.zero;

	public static SavedUIManager Instance
	{
		get { return mInstance; }
	}
	public UIFrame root{
		get{
			return mRoot;
		}
		set{
			// Only the first assignment takes effect; any later set, including null, is ignored
			// until Remove clears mRoot.
			if(mRoot == null)
			{
				mRoot = value;
				// The frame and padding are copied at this moment, so later changes on UIManager
				// do not reach them.
				mCentreFrame = UIManager.Instance.centerFrame;

				mPadding = UIManager.Instance.padding;

				PreserveResources();
			}
		}
	}
	public UnityEngine.Vector4 centreFrame{
		get{
			return mCentreFrame;
		}
	}
	public UnityEngine.Vector4 padding{
		get{
			return mPadding;
		}	
	}

	void Awake ()
	{
		if (mInstance == null)
		{
			mInstance = this;
		}
		else
		{
			Debug.LogError("An instance of SavedUIManager is already running");
		}
	}

	void OnDestroy ()
	{
		if (mInstance == this) mInstance = null;
	}

	void OnGUI()
	{
		if(mRoot != null)
		{
			GL.PushMatrix();
			// Left 0, right Screen.width, bottom Screen.height, top 0 puts the origin at the
			// top-left with y growing downward in pixels; the push and pop restore the previous GL
			// matrices.
			GL.LoadPixelMatrix(0, Screen.width, Screen.height,0);
			mRoot.Draw();
			GL.PopMatrix();
		}
	}
	void PreserveResources()
	{
		if(mRoot != null)
		{
			ProcessWidgets(mRoot);
		}
	}
	void ProcessWidgets(UIWidget widget)
	{
		PreserveResources(widget);
		

		List<UIWidget> children = widget.children;
		if(children != null)
		{
			foreach(UIWidget childWidget in children)
			{
				ProcessWidgets(childWidget);
			}
		}
		
		
	}
	void PreserveResources(UIWidget widget)
	{
		if(widget is UIPicture)
		{
			UIPicture picture = (UIPicture)widget;

			// Linear scan of the cache; only the first entry whose texture is this picture's
			// texture is marked.
			foreach(KeyValuePair<string, ResourceEntry> pair in DownloadManager.resourceCache)
			{
				if(pair.Value.resource is UnityEngine.Texture2D)
				{
					if((UnityEngine.Texture2D)pair.Value.resource == picture.texture)
					{
						string resString = pair.Key;
						ResourceEntry value = pair.Value;

						value.doNotUnload = true;
						// Remove then Add stores the updated entry under the same key; the break
						// right after stops enumeration before the changed collection is read
						// again.
						DownloadManager.resourceCache.Remove(resString) ;
						DownloadManager.resourceCache.Add(resString, value);
						break;
					}
				}
			}		
		}
	}

	public bool FindGameObject(GameObject gameObject)
	{
		if(mRoot != null)
		{
			return FindGameObject(mRoot, gameObject);
		}
		return false;
	}

	private bool FindGameObject(UIWidget widget, GameObject gameObject)
	{
		// Only UiTweenButton widgets are compared; the search is depth-first and stops at the
		// first match.
		if(widget is UiTweenButton)
		{
			if(((UiTweenButton)widget).gameObject == gameObject)
			{
				return true;
			}
		}

		List<UIWidget> children = widget.children;
		if(children != null)
		{
            foreach (UIWidget childWidget in children)
			{
				if(FindGameObject(childWidget, gameObject))
				{
					return true;
				}
			}
		}
		return false;
		
	}
	public void Remove()
	{
		// Clearing mRoot first stops OnGUI from drawing it; destroying the object also runs
		// OnDestroy, which clears Instance.
		mRoot = null;
		DestroyImmediate(gameObject);	
	}
}
