/*
 * Widget that batches drawing per layer: a sorted map from layer number to UILayer is filled
 * lazily by OnDirty, and _OnDraw draws each layer in ascending key order, passing Fill and
 * FillShader as callbacks. Serialized flags control stacking, destruction, and whether a "root"
 * frame is adjusted to the window layout once after loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIFrame : UIWidget
{
  private bool mSkipAdjust;
  private bool mAdjusted;
  private bool mAbsolutePosition;
  private bool mAlwaysOnTop;
  private bool mAlwaysOnBottom;
  private bool mDoNotDestroy;
  private SortedDictionary<int, UILayer> mLayers = new SortedDictionary<int, UILayer>();

  public UIFrame()
  {
  }

  public bool alwaysOnTop
  {
    get
    {
      return this.mAlwaysOnTop;
    }
    set
    {
      this.mAlwaysOnTop = value;
    }
  }

  public bool alwaysOnBottom
  {
    get
    {
      return this.mAlwaysOnBottom;
    }
    set
    {
      this.mAlwaysOnBottom = value;
    }
  }

  public bool doNotDestroy
  {
    get
    {
      return this.mDoNotDestroy;
    }
    set
    {
      this.mDoNotDestroy = value;
    }
  }

  public int LayerCount
  {
    get
    {
      return this.mLayers.Count;
    }
    // The setter does nothing; the count comes from the layer map.
    private set
    {
    }
  }

  public bool AbsolutePosition
  {
    get
    {
      return this.mAbsolutePosition;
    }
    set
    {
      this.mAbsolutePosition = value;
    }
  }

  /// <summary>
  /// Marks each existing layer dirty; new layers are only created by OnDirty.
  /// </summary>
  public override void SetDirty()
  {
    foreach (KeyValuePair<int, UILayer> current in this.mLayers)
    {
      if (current.Value != null)
        current.Value.SetDirty();
    }
  }

  /// <summary>
  /// Creates the layer on first use, then records the texture that changed; the font overload below
  /// does the same for text.
  /// </summary>
  protected override void OnDirty(int layer, Texture tex)
  {
    UILayer frameLayer = null;
    if (!this.mLayers.TryGetValue(layer, out frameLayer))
    {
      frameLayer = new UILayer();
      this.mLayers.Add(layer, frameLayer);
    }
    frameLayer.SetDirty(tex);
  }

  protected override void OnDirty(int layer, UIFont font)
  {
    UILayer frameLayer = null;
    if (!this.mLayers.TryGetValue(layer, out frameLayer))
    {
      frameLayer = new UILayer();
      this.mLayers.Add(layer, frameLayer);
    }
    frameLayer.SetDirty(font);
  }

  /// <summary>
  /// SortedDictionary enumerates keys in ascending order, so lower layer numbers are drawn first.
  /// </summary>
  protected override uint _OnDraw()
  {
    foreach (KeyValuePair<int, UILayer> current in this.mLayers)
    {
      if (current.Value != null)
        current.Value.Draw(current.Key, new UILayer.FillTexture(this.Fill), new UILayer.FillLabels(this.Fill), new UILayer.FillShader(this.FillShader));
    }
    return 0;
  }

  protected override void OnInitWithChildren()
  {
    // Post-init scripts run only for frames whose name contains "root" or "Layout"
    // (case-sensitive); the frame is then brought in front of the manager's front frames when that
    // list exists.
    if (this.scripts != null && (this.name.Contains("root") || this.name.Contains("Layout")))
    {
      foreach (UIScript current in this.scripts)
      {
        if (current != null)
          current.OnPostInit(this);
      }
    }
   
    if (UIManager.Instance.frontFrames != null)
      this.BringToFront(UIManager.Instance.frontFrames);
  }

  /// <summary>
  /// Each recognised flag returns true; any other tag returns false.
  /// </summary>
  public override bool OnSerializeFrom(TreeNode node)
  {
    if (node.TagIs("SkipAdjust"))
    {
      this.mSkipAdjust = node.AsBool();
      return true;
    }
    if (node.TagIs("AlwaysOnTop"))
    {
      this.mAlwaysOnTop = node.AsBool();
      return true;
    }
    if (node.TagIs("AlwaysOnBottom"))
    {
      this.mAlwaysOnBottom = node.AsBool();
      return true;
    }
    if (!node.TagIs("DoNotDestroy"))
      return false;
    this.mDoNotDestroy = node.AsBool();
    return true;
  }

  public override void OnPostSerialize()
  {
    // The window-layout adjustment happens once, for frames whose lower-cased name starts with
    // "root", unless SkipAdjust was set; SkipAdjust also turns off the region's full-screen
    // adjustment.
    if (!this.mSkipAdjust && !this.mAdjusted && this.name.ToLower().StartsWith("root"))
    {
      this.mAdjusted = true;
      this.mRegion.AdjustForWindowLayout();
    }
    if (!this.mSkipAdjust)
      return;
    this.mRegion.fullScreenAdjust = false;
  }

  public override void DebugDraw()
  {
    // Outlines the computed region in magenta and labels it with the frame's name.
    Rect position = new Rect(this.mRegion.calculatedLeft, this.mRegion.calculatedTop, this.mRegion.calculatedWidth, this.mRegion.calculatedHeight);
    UILayer.DrawDebugLine(new Vector3(position.xMin, position.yMin, 0.0f), new Vector3(position.xMin, position.yMax, 0.0f), new Color(1f, 0.0f, 1f, 1f), 1f);
    UILayer.DrawDebugLine(new Vector3(position.xMin, position.yMax, 0.0f), new Vector3(position.xMax, position.yMax, 0.0f), new Color(1f, 0.0f, 1f, 1f), 1f);
    UILayer.DrawDebugLine(new Vector3(position.xMax, position.yMin, 0.0f), new Vector3(position.xMax, position.yMax, 0.0f), new Color(1f, 0.0f, 1f, 1f), 1f);
    UILayer.DrawDebugLine(new Vector3(position.xMin, position.yMin, 0.0f), new Vector3(position.xMax, position.yMin, 0.0f), new Color(1f, 0.0f, 1f, 1f), 1f);
    GUILayout.BeginArea(position);
    GUILayout.Label(this.name);
    GUILayout.EndArea();
  }
}
