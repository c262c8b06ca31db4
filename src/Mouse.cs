using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mouse as the game reads it: position (top-left origin, as the UI draws), movement, scroll,
/// buttons, and the object under the pointer. Update (called each frame by Config) sends each
/// change to the listeners added for it, highest layer first, until one returns true.
/// </summary>
public class Mouse
{
	public delegate bool OnMouseButton(KeyCode key, Vector2 pos, bool isDown);

	public delegate bool OnMouseClick(KeyCode key, Vector2 pos);

	public delegate bool OnMouseDoubleClick(KeyCode key, Vector2 pos);

	public delegate bool OnMouseMove(Vector2 pos, Vector2 delta, bool dragging);

	public delegate bool OnMouseScroll(float delta);

	public const KeyCode LeftMouse = KeyCode.Mouse0;

	/// <summary>
	/// Next free layer for listeners that only need one of their own, above the fixed ones.
	/// </summary>
	public static int mouseLisntenerIndex = 200000;

	public static readonly Mouse Instance = new Mouse();

	// A press that moves further than this (in pixels) is a drag, not a click
	private const float cDragDistance = 4f;

	// A second click of the same button within this time (in seconds) is a double click
	private const float cDoubleClickTime = 0.3f;

	// Each layer holds all listeners added on it (UIManager and USDressingAdvertizing share 1000)
	private SortedList<int, List<OnMouseButton>> mOnButton = new SortedList<int, List<OnMouseButton>>();
	private SortedList<int, List<OnMouseClick>> mOnClick = new SortedList<int, List<OnMouseClick>>();
	private SortedList<int, List<OnMouseDoubleClick>> mOnDoubleClick = new SortedList<int, List<OnMouseDoubleClick>>();
	private SortedList<int, List<OnMouseMove>> mOnMove = new SortedList<int, List<OnMouseMove>>();
	private SortedList<int, List<OnMouseScroll>> mOnScroll = new SortedList<int, List<OnMouseScroll>>();

	private Vector2 mPosition;
	private Vector2 mDelta;
	private Vector2 mPressPosition;
	private float mScroll;
	private bool mDragging;
	private int mLastLayer;
	private bool[] mDown = new bool[3];
	private float[] mLastClick = { -1f, -1f, -1f };

	public bool clickingEnabled = true;

	/// <summary>
	/// Leaves avatars out of gameObjectUnderMouse.
	/// </summary>
	public bool ignoreAvatarLayer;

	/// <summary>
	/// Camera the pointer is cast through for gameObjectUnderMouse.
	/// </summary>
	public Camera projectionCam;

	private Mouse()
	{
	}

	public Vector2 position { get { return mPosition; } }

	public Vector2 delta { get { return mDelta; } }

	public float scroll { get { return mScroll; } }

	public bool isDragging { get { return mDragging; } }

	/// <summary>
	/// Layer of the listener that took the last button press.
	/// </summary>
	public int lastLayer { get { return mLastLayer; } }

	public bool isInsideWindow
	{
		get { return mPosition.x >= 0f && mPosition.y >= 0f && mPosition.x < Screen.width && mPosition.y < Screen.height; }
	}

	public bool IsButtonDown(KeyCode key)
	{
		int button = key - KeyCode.Mouse0;
		return button >= 0 && button < mDown.Length && mDown[button];
	}

	/// <summary>
	/// The first collider hit by a ray from projectionCam through the pointer, or null.
	/// </summary>
	public GameObject gameObjectUnderMouse
	{
		get
		{
			if (projectionCam == null || !isInsideWindow) return null;

			int mask = projectionCam.cullingMask;
			if (ignoreAvatarLayer) mask &= ~(1 << RaycastLayer.Avatar);

			RaycastHit hit;
			Ray ray = projectionCam.ScreenPointToRay(new Vector3(mPosition.x, Screen.height - mPosition.y, 0f));
			if (Physics.Raycast(ray, out hit, projectionCam.farClipPlane, mask))
				return hit.collider.gameObject;
			return null;
		}
	}

	#region Listeners

	public void AddOnButton(int layer, OnMouseButton callback) { AddValue(mOnButton, layer, callback); }
	public void RemoveOnButton(int layer) { mOnButton.Remove(layer); }
	public void RemoveOnButton(OnMouseButton callback) { RemoveValue(mOnButton, callback); }

	public void AddOnClick(int layer, OnMouseClick callback) { AddValue(mOnClick, layer, callback); }
	public void RemoveOnClick(int layer) { mOnClick.Remove(layer); }
	public void RemoveOnClick(OnMouseClick callback) { RemoveValue(mOnClick, callback); }

	public void AddOnDoubleClick(int layer, OnMouseDoubleClick callback) { AddValue(mOnDoubleClick, layer, callback); }
	public void RemoveOnDoubleClick(int layer) { mOnDoubleClick.Remove(layer); }

	public void AddOnMove(int layer, OnMouseMove callback) { AddValue(mOnMove, layer, callback); }
	public void RemoveOnMove(int layer) { mOnMove.Remove(layer); }
	public void RemoveOnMove(OnMouseMove callback) { RemoveValue(mOnMove, callback); }

	public void AddOnScroll(int layer, OnMouseScroll callback) { AddValue(mOnScroll, layer, callback); }
	public void RemoveOnScroll(int layer) { mOnScroll.Remove(layer); }
	public void RemoveOnScroll(OnMouseScroll callback) { RemoveValue(mOnScroll, callback); }

	// A listener already on the layer is not added twice
	private static void AddValue<T>(SortedList<int, List<T>> list, int layer, T callback) where T : class
	{
		List<T> listeners;
		if (!list.TryGetValue(layer, out listeners)) list[layer] = listeners = new List<T>();
		if (!listeners.Contains(callback)) listeners.Add(callback);
	}

	private static void RemoveValue<T>(SortedList<int, List<T>> list, T callback) where T : class
	{
		for (int i = list.Count - 1; i >= 0; i--)
		{
			list.Values[i].Remove(callback);
			if (list.Values[i].Count == 0) list.RemoveAt(i);
		}
	}

	// Layers from the highest down, on a layer the last added first (so a later listener may claim
	// a press before UIManager's); a copy, so listeners may add or remove listeners
	private static List<KeyValuePair<int, T>> Descending<T>(SortedList<int, List<T>> list)
	{
		List<KeyValuePair<int, T>> result = new List<KeyValuePair<int, T>>();
		foreach (KeyValuePair<int, List<T>> layer in list)
		{
			foreach (T callback in layer.Value) result.Add(new KeyValuePair<int, T>(layer.Key, callback));
		}
		result.Reverse();
		return result;
	}

	#endregion

	public void Update()
	{
		Vector3 raw = Input.mousePosition;
		Vector2 pos = new Vector2(raw.x, Screen.height - raw.y);
		mDelta = pos - mPosition;
		mPosition = pos;

		bool anyDown = mDown[0] || mDown[1] || mDown[2];
		if (anyDown && (pos - mPressPosition).magnitude > cDragDistance)
			mDragging = true;

		if (mDelta != Vector2.zero)
		{
			foreach (KeyValuePair<int, OnMouseMove> l in Descending(mOnMove))
			{
				if (l.Value(mPosition, mDelta, anyDown)) break;
			}
		}

		mScroll = Input.GetAxis("Mouse ScrollWheel");
		if (mScroll != 0f)
		{
			foreach (KeyValuePair<int, OnMouseScroll> l in Descending(mOnScroll))
			{
				if (l.Value(mScroll)) break;
			}
		}

		for (int button = 0; button < mDown.Length; button++)
		{
			bool down = Input.GetMouseButton(button);
			if (down == mDown[button]) continue;
			mDown[button] = down;

			KeyCode key = KeyCode.Mouse0 + button;
			if (down)
			{
				mPressPosition = mPosition;
				mDragging = false;
				mLastLayer = 0;
			}

			// A release's click goes to the listeners before the buttons hear the release: the UI
			// takes it while the widget pressed still has the focus (a button that closes its window
			// hands no click to the world behind it), and a listener that a button adds during the
			// release (a click that turns a mode on) hears the next clicks
			bool click = !down && !mDragging && clickingEnabled;
			if (click)
			{
				foreach (KeyValuePair<int, OnMouseClick> l in Descending(mOnClick))
				{
					if (l.Value(key, mPosition)) break;
				}
			}

			foreach (KeyValuePair<int, OnMouseButton> l in Descending(mOnButton))
			{
				if (l.Value(key, mPosition, down))
				{
					if (down) mLastLayer = l.Key;
					break;
				}
			}

			if (click)
			{
				if (mLastClick[button] >= 0f && Time.time - mLastClick[button] <= cDoubleClickTime)
				{
					mLastClick[button] = -1f;
					foreach (KeyValuePair<int, OnMouseDoubleClick> l in Descending(mOnDoubleClick))
					{
						if (l.Value(key, mPosition)) break;
					}
				}
				else
				{
					mLastClick[button] = Time.time;
				}
			}
			if (!down) mDragging = false;
		}
	}
}
