using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget
{

  public static bool EnableDebugDraw = false;

  public enum EventHandling
  {
    None      = 0,
    Children  = (1 << 0),
    All       = (1 << 0) | (1 << 1),
  }


  public delegate void StateChangedEventHandler(uint state, bool set);
  public event StateChangedEventHandler StateChanged;


  // Children
  protected List<UIWidget> mChildren;
  protected List<UIScript> mScripts;

  // Logical parent
  protected UIWidget mParent;

  // Name of this widget
  string mName;

  // Layer this widget resides
  int mLayer = 0;

  // Tooltip for this widget
  string mTooltip = null;

  //inherit tooltip from parent?
  bool mInheritTooltip = false;

  // Region
  protected UIRegion mRegion = new UIRegion();

  // Events
  uint mEvents = (uint)EventHandling.All;

  bool mSerializable = true;

  //Keep track of childen that need deleting
  List<UIWidget> mDeletedChildren;

  // Enabled value (saved to file)
  bool mEnabled = true;


  // Control ID
  int mControlID = 0;


  public List<UIWidget> children
  {
    get { return mChildren; }
  }

  public List<UIScript> scripts
  {
    get { return mScripts; }
  }

  public UIRegion region
  {
    get { return mRegion; }
  }

  public int controlID
  {
    get { return mControlID; }
    set { mControlID = value; }
  }

  public UIWidget parent
  {
    get
    {
      return mParent;
    }
    set
    {
      if (value == this)
        Debug.LogError("Widget " + name + " is trying to set its parent to itself");
      else
      {
        // Once a parent is set, a reassignment goes through ChangeParent so the widget leaves the
        // old parent's child list; only the first assignment stores the field directly.
        if (mParent != null)
          ChangeParent(value);
        else
          mParent = value;
      }
    }
  }

  public bool inherittooltip
  {
    get { return mInheritTooltip; }
    set { mInheritTooltip = value; }
  }

  // Enabled
  public virtual bool enabled
  {
    get { return mEnabled; }
    set { mEnabled = value; }
  }

  // Event handling flags
  public uint eventHandling
  {
    get { return mEvents; }
    set { mEvents = value; }
  }

  // Name of this widget
  public string name
  {
    get { return mName; }
    set
    {
      // Tell the UIManager that we need to update our lookup table for finding widgets by name
      // to reflect the name change
      if (UIManager.Instance != null)
        UIManager.Instance.OnWidgetRenamed(this, value);
      mName = value;
    }
  }

  // Layer this widget resides
  public int layer
  {
    get { return mLayer; }
    set { SetLayer(value, true); }
  }

  // Visible value (not saved to file)
  public bool visible
  {
    // Visibility is derived from alpha, so any alpha above zero counts as visible; setting visible
    // forces alpha to exactly 0 or 1.
    get { return mRegion.alpha > 0f; }
    set
    {
      float a = value ? 1f : 0f;

      // Focus removal and script notification happen only when the alpha really changes.
      if (mRegion.alpha != a)
      {
        mRegion.SetAlpha(a);

        // If we're hiding this widget, make sure the UIManager forgets about it.
        if (value == false && UIManager.Instance != null)
          UIManager.Instance.RemoveFocusFrom(this);

        if (mScripts != null)
        {
          foreach(UIScript script in mScripts)
          {
            script.OnVisibilityChanged(value);
          }
        }
      }
    }
  }

  // Tooltip string of this widget
  public string tooltip
  {
    get { return mTooltip; }
    set { mTooltip = value; }
  }

  // Alpha value
  public float alpha
  {
    get { return mRegion.alpha; }
    set { mRegion.SetAlpha(value); }
  }

  public bool serializable
  {
    get { return mSerializable; }
    set { mSerializable = value; }
  }

  public void Init(UIWidget parentWidget, string name)
  {
    mParent = parentWidget;
    mName = name;
    OnInit();
  }

  public void ChangeParent(UIWidget widget)
  {
    // Assigning the same parent does nothing, so the widget is never removed and reinserted into
    // the list it is already in.
    if (mParent != widget)
    {
      if (mParent != null)
        mParent._RemoveWidget(this);

      mParent = widget;

      if (mParent != null)
      {
        // Create the child list if it doesn't exist yet
        if (mParent.mChildren == null)
          mParent.mChildren = new List<UIWidget>();

        // The child widget should now be added to the end, before frames
        mParent.InsertBeforeTopFrames(this);

        // Mark things as dirty
        SetDirty();
      }
    }
  }

  // Check to see whether the given widget is a child, or a child of a child, etc..
  public bool IsChildOf(UIWidget widget)
  {
    // A widget counts as a child of itself, and the check walks up through every ancestor, not
    // just the direct parent.
    if (this == widget)
      return true;
    else if (parent == null)
      return false;
    else return parent.IsChildOf(widget);
  }

  public void SetLayer(int newLayer, bool setDirty)
  {
    if (mLayer != newLayer)
    {
      // SetDirty runs both before and after the layer changes, so the batches of the old layer and
      // of the new one are both rebuilt.
      if (setDirty) SetDirty();
      mLayer = newLayer;
      OnLayerChanged();
      if (setDirty) SetDirty();
    }
  }

  public T AddWidget<T>(string widgetName)
  {
    return AddWidget<T>(widgetName, true);
  }

  // Add a new child widget
  public T AddWidget<T>(string widgetName, bool unique)
  {
    object obj = AddWidget(typeof(T), widgetName, unique);
    return obj != null ? (T)obj : default(T);
  }

  public UIWidget AddWidget(string type, string widgetName, bool unique)
  {
    Type that = Type.GetType(type);
    return (that == null) ? null : AddWidget(that, widgetName, unique);
  }

  UIWidget AddWidget(Type type, string widgetName, bool unique)
  {
    if (type.IsSubclassOf(typeof(UIWidget)) || type == typeof(UIWidget))
    {
      object obj = null;
      UIWidget widget = null;

      // If uniqueness is requested, try to find this widget first
      if (unique && !string.IsNullOrEmpty(widgetName))
      {
        widget = FindWidget(widgetName, false);
        if (widget != null) return widget;
      }

      try
      {
        obj = Activator.CreateInstance(type);
      }
      catch (Exception ex)
      {
        Debug.LogError("Failed to create UI element  " + type.ToString() + "\n" + ex.Message);
      }

      if (obj != null)
      {
        widget = (UIWidget)obj;
        widget.Init(this, widgetName);

        if (mChildren == null)
          mChildren = new List<UIWidget>();

        // Frames flagged always-on-top go to the very end and always-on-bottom frames go to the
        // very front; other widgets are placed before the top frames.
        if (widget is UIFrame && ((UIFrame)widget).alwaysOnTop == true)
          mChildren.Add(widget);
        else if (widget is UIFrame && ((UIFrame)widget).alwaysOnBottom == true)
          mChildren.Insert(0, widget);
        else
          InsertBeforeTopFrames(widget);

        // Notify all scripts that a child widget has been added
        OnAddWidget(widget);

        // Mark everything as dirty
        widget.SetDirty();
        return widget;
      }
    }
    else Debug.LogError("Cannot add child of type " + type.ToString());
    return null;
  }

  // Remove specified child
  private bool _RemoveWidget(UIWidget widget)
  {
    // Removing a widget here only detaches it; it still holds its parent reference, and its
    // scripts are not destroyed.
    if (widget != null && mChildren != null && mChildren.Remove(widget))
    {
      widget.SetDirty();
      OnRemoveWidget(widget);
      return true;
    }
    return false;
  }

  // This isn't exposed to the outside world on purpose -- to make sure that nobody
  // is keeping old references to destroyed widgets. Instead, they should call DestroySelf.
  bool _DeleteWidget(UIWidget widget)
  {
    if (_RemoveWidget(widget))
    {
      // Deleted widgets are held until the next WidgetCleanup, which runs from Update, so their
      // scripts are destroyed outside the traversal that removed them.
      if (mDeletedChildren == null) mDeletedChildren = new List<UIWidget>();
      mDeletedChildren.Add(widget);
      return true;
    }
    return false;
  }

  protected void _RemoveAllWidgets()
  {
    if (mChildren != null)
    {
      int i = mChildren.Count;
      // Children are destroyed from the end, because each DestroySelf removes that child from this
      // list.
      while (i > 0)
      {
        mChildren[--i].DestroySelf();
      }
    }
  }


  public T GetScript<T>()
  {
    object obj = GetScript(typeof(T));
    return obj != null ? (T)obj : default(T);
  }


  // Find the specified script
  public UIScript GetScript(Type type)
  {
    if (mScripts != null)
    {
      foreach (UIScript script in mScripts)
      {
        Type s = script.GetType();
        // Matches the exact type or any subclass, and returns the first match in attach order.
        if (s == type || s.IsSubclassOf(type))
        {
          return script;
        }
      }
    }
    return null;
  }

  public void AddExistingScript(UIScript existing)
  {
    existing.owner = this;

    if (mScripts == null)
      mScripts = new List<UIScript>();

    mScripts.Add(existing);
  }

  // Attach the specified script by name
  public UIScript AddScript(string name)
  {
    Type type = Type.GetType(name);
    if (type != null) return AddScript(type);
    return null;
  }

  public UIScript AddScript(TreeNode node)
  {
    UIScript script = AddScript(node.AsString());

    if (script != null)
    {
      // The script is configured from the node only when it is in this widget's list; a node with
      // no children leaves its settings at their defaults, but it still gets OnPostSerialize.
      if (mScripts.Contains(script))
      {
        if (node.children != null && node.children.Count > 0)
          script.SerializeFrom(node);
        script.OnPostSerialize();
      }
    }
    else Debug.LogError("Failed to add '" + node.AsString() + "' script to '" + name + "'");
    return script;
  }

  // Attach the specified script
  public T AddScript<T>()
  {
    object obj = AddScript(typeof(T));
    return obj != null ? (T)obj : default(T);
  }

  public UIScript AddScript(Type type)
  {
    UIScript script = null;

    if (type.IsSubclassOf(typeof(UIScript)))
    {
      if (mScripts == null)
        mScripts = new List<UIScript>();

      // Check to make sure we don't already exist
      script = GetScript(type);

      if (script == null)
      {
        object obj = null;

        try
        {
          obj = Activator.CreateInstance(type);
        }
        catch (Exception ex)
        {
          Debug.LogError("Failed to attach " + type.ToString() + "\n" + ex.Message);
        }

        // If the script was successfully created
        if (obj != null)
        {
          script = (UIScript)obj;
          script.Init(this);
          mScripts.Add(script);
        }
      }
    }
    return script;
  }

  public bool RemoveScript(UIScript script)
  {
    if (mScripts != null && script != null && mScripts.Remove(script))
    {
      script.OnDestroy();
      return true;
    }
    return false;
  }

  // Remove the specified script
  public bool RemoveScript<T>()
  {
    return RemoveScript(typeof(T));
  }

  bool RemoveScript(Type type)
  {
    if (mScripts != null)
    {
      foreach (UIScript script in mScripts)
      {
        Type s = script.GetType();
        if (s == type || s.IsSubclassOf(type))
        {
          // Returning right after the removal ends the loop before the changed list is enumerated
          // again, so only the first matching script is removed.
          return RemoveScript(script);
        }
      }
    }
    return false;
  }

  // Find the widget responsible for handling events at the specified coordinates
  public UIWidget FindWidget(Vector2 pos)
  {
    return FindWidget(pos, true);
  }

  // Find the widget responsible for handling events at the specified coordinates
  public virtual UIWidget FindWidget(Vector2 pos, int widgetEventHandling)
  {
    if (visible && mRegion.Contains(pos))
    {
      if (mChildren != null)
      {
        // Children are searched from last to first, matching draw order, so the top-most widget
        // under the point wins.
        int i = mChildren.Count;
        while (i > 0)
        {
          UIWidget retVal = mChildren[--i].FindWidget(pos, widgetEventHandling);
          if (retVal != null) return retVal;
        }
      }

      // The widget's flags must equal the requested value exactly, not merely share bits with it.
      // An always-on-top UIFrame of exactly that type is never returned, so hits fall through to
      // what lies beneath it.
      if ((int)eventHandling == widgetEventHandling)
      {
        if (!(GetType() == typeof(UIFrame) && ((UIFrame)this).alwaysOnTop == true))
          return this;
      }
    }
    return null;
  }

  // Find the widget responsible for handling events at the specified coordinates
  public virtual UIWidget FindWidget(Vector2 pos, bool onlyEventReceivers)
  {
    // A widget with event handling None hides its whole subtree from event lookup. Children only
    // passes hits on to its children and never returns itself.
    if (!onlyEventReceivers || eventHandling != (uint)EventHandling.None)
    {
      if (visible && mRegion.Contains(pos))
      {
        if (mChildren != null)
        {
          int i = mChildren.Count;
          while (i > 0)
          {
            UIWidget retVal = mChildren[--i].FindWidget(pos, onlyEventReceivers);
            if (retVal != null) return retVal;
          }
        }

        if (!onlyEventReceivers || eventHandling == (uint)EventHandling.All)
          return this;
      }
    }
    return null;
  }

  // Find the specified widget
  public UIWidget FindWidget(string givenName)
  {
    return FindWidget(givenName, true);
  }

  // Find the specified widget
  public UIWidget FindWidget(string givenName, bool recursive)
  {
    if (name == givenName)
      return this;

    if (mChildren != null)
    {
      int i = mChildren.Count;
      // Direct children are all checked by name before any deeper search, so a shallow match is
      // always preferred over a nested one.
      while (i > 0)
      {
        UIWidget child = mChildren[--i];
        if (child.name == givenName)
          return child;
      }

      if (recursive)
      {
        int index = mChildren.Count;
        while (index > 0)
        {
          UIWidget child = mChildren[--index].FindWidget(givenName, true);
          if (child != null)
            return child;
        }
      }
    }
    return null;
  }

  // Find the visible widget at the specified coordinates that isn't the base widget or frame
  public virtual UIWidget FindVisibleWidget(Vector2 pos)
  {
    if (visible && mRegion.Contains(pos))
    {
      if (mChildren != null)
      {
        int i = mChildren.Count;
        while (i > 0)
        {
          UIWidget retVal = mChildren[--i].FindVisibleWidget(pos);

          // We want to return only the top-most widget
          if (retVal != null &&
            retVal.GetType() != typeof(UIWidget) &&
            retVal.GetType() != typeof(UIFrame))
            return retVal;
        }
      }
      if (GetType() != typeof(UIWidget) && GetType() != typeof(UIFrame))
        return this;
    }
    return null;
  }

  public void DestroySelf()
  {
    // Mark everything as dirty
    SetDirty();
    // OnDestroy runs before the children are torn down, so the hook can still reach them.
    OnDestroy();

    // Remove and destroy all child widgets first
    if (mChildren != null)
    {
      int i = mChildren.Count;
      while (i > 0)
      {
        mChildren[--i].DestroySelf();
      }
    }

    if (mParent != null)
    {
      // The parent moves this widget to its deleted list, where its scripts are destroyed during
      // the parent's next WidgetCleanup.
      mParent._DeleteWidget(this);
      mParent = null;
    }

    // Take care of references in the UIManager
    if (UIManager.Instance != null)
      UIManager.Instance.RemoveFocusFrom(this);
  }

  // Destroy all child widgets
  public void DestroyAllWidgets()
  {
    // Mark everything as dirty
    SetDirty();

    // Remove and destroy all child widgets first
    if (mChildren != null)
    {
      int i = mChildren.Count;
      while (i > 0)
      {
        mChildren[--i].DestroySelf();
      }
    }
  }

  // Destroy all child widgets that aren't marked doNotDestroy
  public void DestroyAllUnmarkedWidgets()
  {
    // Mark everything as dirty
    SetDirty();

    // Remove and destroy all child widgets that aren't marked doNotDestroy
    if (mChildren != null)
    {
      int i = mChildren.Count;
      while (i > 0)
      {
        UIWidget uiWidget = mChildren[--i];
        if (uiWidget is UIFrame)
        {
          // Frames marked doNotDestroy survive; non-frame children are always destroyed.
          if (((UIFrame)uiWidget).doNotDestroy == true)
            continue;
        }
        uiWidget.DestroySelf();
      }
    }
  }

  // Clean up all deleted widgets
  public void WidgetCleanup()
  {
    if (mDeletedChildren != null && mDeletedChildren.Count > 0)
    {
      int i = mDeletedChildren.Count;
      while (i > 0)
      {
        UIWidget widget = mDeletedChildren[--i];
        if (widget != null)
        {
          // Cleanup is applied to the deleted widget's own deleted children first, so the scripts
          // of nested widgets are destroyed as well.
          widget.WidgetCleanup();

          // Destroy the scripts attached to the deleted widget
          if(widget.scripts != null)
          {
            int j = widget.scripts.Count;
            while (j > 0)
            {
              widget.scripts[--j].DestroySelf();
            }
          }
        }
      }
      // The list is cleared only after every entry is processed, so widgets deleted during this
      // pass are handled too.
      mDeletedChildren.Clear();
    }
  }

  public void Draw()
  {
    if (visible)
    {
      _OnDraw();

      if (mChildren != null)
      {
        // Children are drawn in list order, so later entries such as always-on-top frames appear
        // above earlier ones.
        for (int i = 0; i < mChildren.Count; ++i)
        {
          UIWidget c = mChildren[i];
          c.Draw();
          if (EnableDebugDraw)
            c.DebugDraw();
        }
      }
    }
  }


  protected void FillShader(int currentLayer, ref Material mat)
  {
    if (mRegion.visible)
    {
      OnFillShader(currentLayer, ref mat);

      if (mChildren != null)
      {
        foreach (UIWidget child in mChildren)
        {
          // Child frames are skipped here, so a frame's contents are filled only when that frame
          // is processed itself.
          if (child is UIFrame)
            continue;

          child.FillShader(currentLayer, ref mat);
        }
      }
    }
  }

  protected void Fill(int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
  {
    if (mRegion.visible)
    {
      OnFill(currentLayer, tex, verts);

      if (mChildren != null)
      {
        foreach (UIWidget child in mChildren)
        {
          if (child is UIFrame)
            continue;

          // Grid items fill only their own geometry here, without going on into their children.
          if (child is UIGridItem)
          {
            child.OnFill(currentLayer, tex, verts);
          }
          else
          {
            child.Fill(currentLayer, tex, verts);
          }
        }
      }
    }
  }

  protected void Fill(int currentLayer, UIFont font, List<UITextQueue.Entry> entries)
  {
    if (mRegion.visible)
    {
      OnFill(currentLayer, font, entries);

      if (mChildren != null)
      {
        foreach (UIWidget child in mChildren)
        {
          if (child is UIFrame)
            continue;

          if (child is UIGridItem)
          {
            child.OnFill(currentLayer, font, entries);
          }
          else
          {
            child.Fill(currentLayer, font, entries);
          }
        }
      }
    }
  }

  public bool Contains(UIWidget widget)
  {
    if (mChildren != null)
    {
      foreach (UIWidget child in mChildren)
      {
        if (child == widget || child.Contains(widget))
        {
          return true;
        }
      }
    }
    return false;
  }

  public void BringToFrontOneShot(UIFrame frontFrame)
  {
    if (frontFrame != null && mChildren != null && mChildren.Count > 0)
    {
      if (mChildren.Remove(frontFrame))
      {
        // The child widget should now be added to the end, before frames
        InsertBeforeTopFrames(frontFrame);

        // Mark things as dirty
        SetDirty();
      }
    }
  }
  public void BringToFront(List<UIFrame> frames)
  {
    // Frames are applied from last to first, so the first frame in the list ends up front-most.
    for (int i = frames.Count - 1; i >= 0; i--)
    {
      if (frames[i] == null) continue;
      BringToFrontOneShot(frames[i]);
    }
  }
  public void BringToBack()
  {
    if (mParent != null) mParent.BringToBack(this);
  }

  void BringToBack(UIWidget child)
  {
    // Only frames are reordered, but the call always goes on up to the parent, so every ancestor
    // is also sent to the back within its own parent.
    if (child is UIFrame && mChildren.Count > 0)
    {
      if (mChildren.Remove(child))
      {
        if (((UIFrame)child).alwaysOnBottom == true)
          mChildren.Insert(0, child);
        else
          // The child widget should now be added to end, after frames
          InsertAfterBottomFrames(child);

        // Mark things as dirty
        SetDirty();
      }
    }
    // Recursively bring parent to back
    BringToBack();
  }

  public UIWidget FindParentWidget(string parentName)
  {
    // The search walks up the parents and returns null once it passes the root without a match.
    if (parent == null)
      return null;
    if (parent.name == parentName)
    {
      return parent;
    }
    return parent.FindParentWidget(parentName);
  }

  public UIFrame FindRootParentFrame()
  {
    if (parent is UIFrame)
    {
      if (parent.name.Contains("root") || parent.name.Contains("Layout"))
        return parent as UIFrame;
    }
    return parent.FindRootParentFrame();
  }

  public void BringToFront()
  {
    if (mParent != null) mParent.BringToFront(this);
  }

  void BringToFront(UIWidget child)
  {
    if (child is UIFrame && mChildren.Count > 0)
    {
      // frames with layout in their name are root frames and are to be treated special
      if (child.name.Contains("root") || child.name.Contains("Layout"))
      {
        // Scan the list of root frames to check if we are trying to add a frame already on top
        // between frames, dublicates causes an invalid operation exception
        if (mChildren.Remove(child))
        {
          InsertBeforeTopFrames(child);
          // Mark things as dirty
          SetDirty();
        }
        if (UIManager.Instance.frontFrames != null)
        {
          BringToFront(UIManager.Instance.frontFrames);
        }
      }
    }
    // Recursively bring parent to front
    BringToFront();
  }

  void InsertBeforeTopFrames(UIWidget widget)
  {
    int index = mChildren.Count;

    // Go backwards until we find a non-frame widget
    while (index > 0 && mChildren[index - 1] is UIFrame && ((UIFrame)mChildren[index - 1]).alwaysOnTop == true)
    {
      --index;
    }
    // Insert the new widget
    mChildren.Insert(index, widget);

    // Notify the widget that it has successfully been brought to the front
    if (widget.scripts != null)
    {
      int iScript = widget.scripts.Count;
      while (iScript > 0)
      {
        UIScript iteratorScript = widget.scripts[--iScript];
        if (iteratorScript != null)
          iteratorScript.OnBringToFront();
      }
    }
  }

  void InsertAfterBottomFrames(UIWidget widget)
  {
    int index = 0;

    // Go forwards until we find a non-frame widget
    while (index < mChildren.Count && mChildren[index] is UIFrame && ((UIFrame)mChildren[index]).alwaysOnBottom == true)
    {
      ++index;
    }

    // Insert the new widget
    mChildren.Insert(index, widget);
  }

  float ConstrainAdjustment(float adjustment, float current, float min, float max)
  {
    float val = current + adjustment;
    // Returns the part of the adjustment that keeps current + adjustment inside [min, max];
    // current 90, adjustment 20 and max 100 give 10.
    if (val < min) return min - current;
    else if (val > max) return max - current;
    return adjustment;
  }

  public void Adjust(float left, float top, float right, float bottom)
  {
    if (parent == null)
    {
      // No parent
      region.Adjust(left, top, right, bottom);
    }
    else
    {
      // We have a parent
      UIRegion rgn = parent.subRegion;

      // We want our widget to remain within its bounds at all times
      float l = ConstrainAdjustment(left, region.calculatedLeft, rgn.calculatedLeft, rgn.calculatedRight);
      float t = ConstrainAdjustment(top, region.calculatedTop, rgn.calculatedTop, rgn.calculatedBottom);
      float r = ConstrainAdjustment(right, region.calculatedRight, rgn.calculatedLeft, rgn.calculatedRight);
      float b = ConstrainAdjustment(bottom, region.calculatedBottom, rgn.calculatedTop, rgn.calculatedBottom);

      // If the adjustment is 0 both ways, we probably want to keep this widget absolute
      if (left == right)
      {
        // Equal left and right deltas mean a pure move. Of the two clamped values, the one nearer
        // zero in the move's direction is used for both edges so the width is kept; with left =
        // right = -10, l = -4 and r = -10 gives -4.
        left = left < 0f ? Mathf.Max(l, r) : Mathf.Min(l, r);
        right = left;
      }
      else
      {
        left = l;
        right = r;
      }

      // Same as above, but with vertical bounds
      if (top == bottom)
      {
        // Same move rule for the vertical edges, so the height is kept when top and bottom move by
        // the same amount.
        top = top < 0f ? Mathf.Max(t, b) : Mathf.Min(t, b);
        bottom = top;
      }
      else
      {
        top = t;
        bottom = b;
      }

      // Adjust the region accordingly
      region.Adjust(left, top, right, bottom);
      region.Update(rgn);

      // If the size of this widget goes past the bounds of the widget, we want to lock it in place
      if (region.calculatedWidth > rgn.calculatedWidth)
      {
        region.SetLeft(0f, 0f);
        region.SetRight(1f, 0f);
        region.Update(rgn);
      }

      // Do the same as above, but in vertical bounds
      if (region.calculatedHeight > rgn.calculatedHeight)
      {
        region.SetTop(0f, 0f);
        region.SetBottom(1f, 0f);
        region.Update(rgn);
      }
    }
  }

  // Update the widget's size and position
  public bool Update(Vector2 size, bool forceUpdate)
  {
    bool childChanged = false;

    // Update our region first
    bool updateSize = mRegion.Update(size, forceUpdate);

    // Cleanup old widgets
    WidgetCleanup();

    // Allow scripts to post-process the alpha that was set.
    updateSize |= OnPreUpdate(updateSize);
    updateSize |= OnUpdate(updateSize);

    if (updateSize)
      SetDirty();

    if (mScripts != null)
    {
      int i = mScripts.Count;
      while (i > 0)
      {
        UIScript script = mScripts[--i];
        script.OnUpdate(updateSize);

        // Scripts run in reverse order, and a script may remove itself or others while handling
        // the call; clamping i to the shrunken count keeps the next index in range.
        if (i > mScripts.Count) i = mScripts.Count;
      }
    }

    if (mChildren != null)
    {
      int i = mChildren.Count;
      while (i > 0)
      {
        UIWidget widget = mChildren[--i];
        // Children are updated last to first, against the root size wrapped as this widget's
        // region, so a child that destroys siblings during its update is handled by the clamp
        // below.
        childChanged |= widget.Update(region, updateSize);

        // NOTE: This topedit fixes a crash that can occur while editing the UI.
        // Null reference exception on the next line if it's not here.
        if (i > mChildren.Count) i = mChildren.Count;
      }
    }
    return updateSize || childChanged;
  }

  // Update the widget's size and position
  public bool Update(UIRegion rgn, bool forceUpdate)
  {
    bool childChanged = false;

    // Update our region first
    bool updateSize = mRegion.Update(rgn, forceUpdate, true);

    // Cleanup old widgets
    WidgetCleanup();

    // Allow scripts to post-process the alpha that was set.
    updateSize |= OnPreUpdate(updateSize);
    updateSize |= OnUpdate(updateSize);

    if (updateSize)
      SetDirty();

    if (mScripts != null)
    {
      int i = mScripts.Count;
      while (i > 0)
      {
        UIScript script = mScripts[--i];
        if(script != null)
          script.OnUpdate(updateSize);

        if (i > mScripts.Count) i = mScripts.Count;
      }
    }

    if (mChildren != null)
    {
      int i = mChildren.Count;
      while (i > 0)
      {
        UIWidget widget = mChildren[--i];
        // Children are placed against subRegion, not region, so a scrolling container can lay out
        // children over an area larger than itself.
        childChanged |= widget.Update(subRegion, updateSize);

        // NOTE: This topedit fixes a crash that can occur while editing the UI.
        // Null reference exception on the next line if it's not here.
        if (i > mChildren.Count) i = mChildren.Count;
      }
    }
    return updateSize || childChanged;
  }

  // Virtual function: Override this to change behavior / drawing.
  protected virtual void OnFillShader(int currentLayer, ref Material mat)
  {
    // On the widget's own layer the material is cleared by default; subclasses override this to
    // supply one.
    if (layer == currentLayer)
    {
      mat = null;
    }
  }

  // Notify about a change of texture on this widget's layer
  protected void OnDirty(Texture tex)
  {
    OnDirty(layer, tex);
  }

  // Notify about a change of font on this widget's layer
  protected void OnDirty(UIFont font)
  {
    OnDirty(layer, font);
  }

  // Hook function called when a state changes
  protected virtual void OnStateChange(uint state, bool set)
  {
    if (mScripts != null)
    {
      int i = mScripts.Count;
      while (i > 0)
      {
        UIScript script = mScripts[--i];
        script.OnStateChange(state, set);

        // The clamp keeps the loop in range if a script detaches scripts while handling the state
        // change.
        if (i > mScripts.Count) i = mScripts.Count;
      }
    }

    // Widget can have their state notified by only registering
    // their delegate with the StateChanged event.
    // Note: caller must handle all state changes, in particular EXIT and ENTER,
    // when they attach and detach.
    if (StateChanged != null)
      StateChanged(state, set);
  }


  // Value change hook function
  protected void OnValueChange()
  {
    if (mScripts != null)
    {
      int i = mScripts.Count;
      while (i > 0)
      {
        UIScript script = mScripts[--i];
        script.OnValueChange();

        if (i > mScripts.Count) i = mScripts.Count;
      }
    }
  }


  // Called when the widget has been added
  protected void OnAddWidget(UIWidget child)
  {
    if (mScripts != null)
    {
      int i = mScripts.Count;
      while (i > 0)
      {
        UIScript script = mScripts[--i];
        script.OnAddWidget(child);

        if (i > mScripts.Count) i = mScripts.Count;
      }
    }
  }

  // Called when the widget has been removed
  protected void OnRemoveWidget(UIWidget child)
  {
    if (mScripts != null)
    {
      int i = mScripts.Count;
      while (i > 0)
      {
        UIScript script = mScripts[--i];
        script.OnRemoveWidget(child);

        if (i > mScripts.Count) i = mScripts.Count;
      }
    }
  }

  public bool SerializeFrom(TreeNode root)
  {
    if (root.hasChildren)
    {
      // A Default Skin tag changes the manager's default skin for this widget's children; it is
      // restored once the node is processed, but only if a skin was set before.
      UISkin prevSkin = UIManager.Instance.defaultSkin;

      foreach (TreeNode node in root.children)
      {
        // Region tags are tried first, then the subclass hook, then the shared tags; any tag not
        // handled names a widget type to create as a child.
        if (!mRegion.SerializeFrom(node))
        {
          if (OnSerializeFrom(node))
          {
            continue;
          }
          else if (node.TagIs("Default Skin") && node.AsString() == string.Empty && UIManager.Instance.copySkin != null)
          {
            // If this widget is default skin-less, then we want to copy our parent's skin to us
            UIManager.Instance.defaultSkin = UIManager.Instance.copySkin;
          }
          else if (node.TagIs("Default Skin") && node.AsString() != string.Empty)
          {
            // Use the specified skin
            UIManager.Instance.defaultSkin = UIManager.Instance.GetSkin(node.AsString());
          }
          else if (node.TagIs("Tooltip"))
          {
            // A literal backslash-n in saved tooltips becomes a real newline.
            mTooltip = node.AsString().Replace("\\n", "\n");
          }
          else if (node.TagIs("Layer"))
          {
            layer = node.AsInt();
          }
          else if (node.TagIs("Event Handling"))
          {
            if (node.ValueIs("None"))
              eventHandling = (uint)EventHandling.None;
            else if (node.ValueIs("Children"))
              eventHandling = (uint)EventHandling.Children;
            else if (node.ValueIs("All"))
              eventHandling = (uint)EventHandling.All;
          }
          else if (node.TagIs("Receives Events")) // This will eventually replace the Event Handling tag
          {
            if (node.ValueIs("None"))
              eventHandling = (uint)EventHandling.None;
            else if (node.ValueIs("Children Only"))
              eventHandling = (uint)EventHandling.Children;
            else if (node.ValueIs("All") || node.ValueIs("Normal"))
              eventHandling = (uint)EventHandling.All;
          }
          else if (node.TagIs("Serializable"))
          {
            mSerializable = node.AsBool();
          }
          else if (node.TagIs("Script") || node.TagIs("UIScript"))
          {
            AddScript(node);
          }
          else if (node.TagIs("Visible"))
          {
            visible = node.AsBool();
          }
          else
          {
            // Children are created with unique set, so loading a node whose name already exists in
            // the subtree reconfigures that widget.
            UIWidget w = AddWidget(node.tag, node.AsString(), true);

            if (w != null)
            {
              w.SerializeFrom(node);
              w.OnPostSerialize();
            }
          }
        }
      }

      // Restore the skin back to what it was
      if (prevSkin != null)
        UIManager.Instance.defaultSkin = prevSkin;
    }
    // Runs even when the node has no children, so the hook always follows loading.
    OnInitWithChildren();
    return true;
  }

  public bool SerializeTo(TreeNode root)
  {
    return SerializeTo(root, true, true);
  }

  public bool SerializeTo(TreeNode root, bool self, bool saveChildren)
  {
    if (mSerializable)
    {
      // Add an id for the widget
      TreeNode node = (self ? root.AddChild(GetType().ToString(), name) : root);

      if (self)
      {
        // Save the widget's region
        mRegion.SerializeTo(node);

        // Save the tooltip
        if (!string.IsNullOrEmpty(mTooltip))
          node.AddChild("Tooltip", mTooltip);

        // Save the layer
        node.AddChild("Layer", mLayer);

        // Event handling setting
        if (eventHandling == (uint)EventHandling.None)
          node.AddChild("Event Handling", "None");
        else if (eventHandling == (uint)EventHandling.Children)
          node.AddChild("Event Handling", "Children");
        else if (eventHandling == (uint)EventHandling.All)
          node.AddChild("Event Handling", "All");

        OnSerializeTo(node);
      }

      if (mScripts != null)
      {
        foreach (UIScript script in mScripts)
        {
          // Event listener scripts are never saved.
          if (script as USEventListener != null) continue;

          TreeNode scriptNode = node.AddChild("UIScript", script.GetType().ToString());
          script.OnSerializeTo(scriptNode);
        }
      }

      // Save the children
      if (saveChildren && children != null)
      {
        foreach (UIWidget child in children)
        {
          // Child widgets with serializable turned off are left out, along with their whole
          // subtree.
          child.SerializeTo(node);
        }
      }
      return true;
    }
    return false;
  }

  // Default functions are virtual so they can be overwritten easily
  protected virtual void OnDirty(int layer, Texture tex)
  {
    if (mParent != null) mParent.OnDirty(layer, tex);
  }
  protected virtual void OnDirty(int layer, UIFont font)
  {
    if (mParent != null) mParent.OnDirty(layer, font);
  }

  // Draws the widget
  protected virtual uint _OnDraw() { return 0; }

  // Region this widget will use when positioning its children.
  // This isn't always the same as the region -- think of a scroll list that can have a list bigger than itself.
  public virtual UIRegion subRegion { get { return mRegion; } }

  // Mark this widget and all parents as dirty
  public virtual void SetDirty() { }

  // Function to override
  public virtual void OnTextureChanged(Texture tex)
  {
    if (mChildren != null)
    {
      foreach (UIWidget child in mChildren)
      {
        child.OnTextureChanged(tex);
      }
    }
  }

  // Called when the layer has changed
  public virtual void OnLayerChanged() { }

  // Called before region update
  public virtual bool OnPreUpdate(bool dimesionsChanged) { return false; }

  // This gets called when the widget's size changes
  public virtual bool OnUpdate(bool dimensionsChanged) { return false; }

  // Fills the buffer with vertices
  public virtual void OnFill(int currentLayer, Texture tex, List<UIQueue.Vertex> verts) { }
  public virtual void OnFill(int currentLayer, UIFont font, List<UITextQueue.Entry> entries) { }

  // Focus notification
  public virtual bool OnFocus(bool hasFocus)
  {
    if (mScripts != null)
    {
      int i = mScripts.Count;
      while (i > 0)
      {
        UIScript script = mScripts[--i];
        script.OnFocus(hasFocus);

        if (i > mScripts.Count) i = mScripts.Count;
      }
    }
    return false;
  }

  // Mouse event, key = KEY_MOUSE0 for left click, KEY_MOUSE1 for right click.
  // x = 0 for left edge, 1 for right edge
  // y = 0 for top edge, 1 for bottom edge
  public virtual bool OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
  {
    if (!Mouse.Instance.clickingEnabled)
      return false;

    if (mScripts != null)
    {
      int i = mScripts.Count;
      while (i > 0)
      {
        UIScript script = mScripts[--i];
        script.OnMouseButton(key, pos, isDown);

        if (i > mScripts.Count) i = mScripts.Count;
      }
    }
    return false;
  }

  // Keyboard input
  public virtual bool OnKey(KeyCode key, bool isDown)
  {
    if (mScripts != null)
    {
      int i = mScripts.Count;
      while (i > 0)
      {
        UIScript script = mScripts[--i];
        script.OnKey(key, isDown);

        if (i > mScripts.Count) i = mScripts.Count;
      }
    }
    return false;
  }

  // Mouse click
  public virtual bool OnMouseClick(KeyCode key, Vector2 pos)
  {
    if (!Mouse.Instance.clickingEnabled)
      return false;

    if (mScripts != null)
    {
      int i = mScripts.Count;
      while (i > 0)
      {
        UIScript script = mScripts[--i];
        script.OnMouseClick(key, pos);

        if (i > mScripts.Count) i = mScripts.Count;
      }
    }
    return false;
  }

  // Mouse double click
  public virtual bool OnDoubleClick(KeyCode key, Vector2 pos)
  {
    if (mScripts != null)
    {
      int i = mScripts.Count;
      while (i > 0)
      {
        UIScript script = mScripts[--i];
        script.OnDoubleClick(key, pos);

        if (i > mScripts.Count) i = mScripts.Count;
      }
    }
    return false;
  }

  // Mouse move
  public virtual bool OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
  {
    if (mScripts != null)
    {
      int i = mScripts.Count;
      while (i > 0)
      {
        UIScript script = mScripts[--i];
        script.OnMouseMove(pos, delta, dragging);

        if (i > mScripts.Count) i = mScripts.Count;
      }
    }
    return false;
  }


  public virtual bool OnMouseScroll(float delta)
  {
    if (mScripts != null)
    {
      int i = mScripts.Count;
      while (i > 0)
      {
        UIScript script = mScripts[--i];
        script.OnMouseScroll(delta);

        if (i > mScripts.Count) i = mScripts.Count;
      }
    }
    return false;
  }

  public virtual bool OnHover(bool isOverWidget)
  {
    if (!Mouse.Instance.clickingEnabled)
      return false;

    if (mScripts != null)
    {
      int i = mScripts.Count;
      while (i > 0)
      {
        UIScript script = mScripts[--i];
        script.OnHover(isOverWidget);

        if (i > mScripts.Count) i = mScripts.Count;
      }
    }
    return false;
  }

  // Relative rectangle
  public Rect relativeRect
  {
    get
    {
      // Each edge is its absolute offset plus its relative anchor times the parent's size; with no
      // parent, only the absolute parts count.
      float parentWidth = (parent == null ? 0f : parent.region.calculatedWidth);
      float parentHeight = (parent == null ? 0f : parent.region.calculatedHeight);

      return new Rect(
        region.left.mAbsolute + region.left.mRelative * parentWidth,
        region.top.mAbsolute + region.top.mRelative * parentHeight,
        (region.right.mAbsolute - region.left.mAbsolute) + (region.right.mRelative - region.left.mRelative) * parentWidth,
        (region.bottom.mAbsolute - region.top.mAbsolute) + (region.bottom.mRelative - region.top.mRelative) * parentHeight
      );
    }
    set
    {
      SetRelativeRect(value.x, value.y, value.width, value.height);
    }
  }

  public void SetRelativeRect(float x, float y, float w, float h)
  {
    region.SetRect(x, y, w, h);
  }

  public void SetAbsoluteRect(float x, float y, float w, float h)
  {
    // The parent's position is subtracted to turn an absolute rect into one relative to the
    // parent; this requires a parent.
    SetRelativeRect(x - parent.region.rect.x, y - parent.region.rect.y, w, h);
  }

  public Vector2 center
  {
    get
    {
      Vector2 val = new Vector2(
        (relativeRect.xMin * 2f + relativeRect.width) * 0.5f,
        (relativeRect.yMin * 2f + relativeRect.height) * 0.5f);
      return val;
    }
    set
    {
      Vector2 val = value;
      Vector2 xy = new Vector2(
        (relativeRect.xMin * 2f + relativeRect.width) * 0.5f,
        (relativeRect.yMin * 2f + relativeRect.height) * 0.5f);

      // The offset from the current center to the target is applied to the rect's position, and
      // its size is kept.
      val = xy - val;
      relativeRect = new Rect(relativeRect.x - val.x, relativeRect.y - val.y, relativeRect.width, relativeRect.height);
    }
  }

  public Vector2 position
  {
    get { return new Vector2(relativeRect.x, relativeRect.y); }
    set
    {
      relativeRect = new Rect(value.x, value.y, relativeRect.width, relativeRect.height);
      SetDirty();
    }
  }

  // Initialize the widget, executed when the widget is created
  protected virtual void OnInit() { }

  // Initialization that can take place only after we have read in the children.
  protected virtual void OnInitWithChildren() {}

  // Delete hook function, executed before a widget is destroyed
  protected virtual void OnDestroy() { }

  // Load / Save state hooks
  public virtual void OnSerializeTo(TreeNode root) { }
  public virtual bool OnSerializeFrom(TreeNode node) { return false; }
  public virtual void OnPostSerialize() { }

  public virtual void DebugDraw()
  {
  }
}
