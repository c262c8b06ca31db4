/*
 * Describes a named rectangle of a skin texture in pixels, plus a border width, read from and
 * written to a TreeNode tree.
 */
using UnityEngine;

public class UIFace
{
  private string mName;
  private int mBorder;
  private Vector2 mPos = Vector2.zero;
  private Vector2 mSize = Vector2.zero;
  

  public UIFace()
  {
  }

  public string name
  {
    get
    {
      return this.mName;
    }
    set
    {
      this.mName = value;
    }
  }

  public Vector2 position
  {
    get
    {
      return this.mPos;
    }
    set
    {
      this.mPos = value;
    }
  }

  public Vector2 size
  {
    get
    {
      return this.mSize;
    }
    set
    {
      this.mSize = value;
    }
  }

  public int border
  {
    get
    {
      return this.mBorder;
    }
    set
    {
      this.mBorder = value;
    }
  }

  public float x
  {
    get
    {
      return this.mPos.x;
    }
    set
    {
      this.mPos.x = value;
    }
  }

  public float y
  {
    get
    {
      return this.mPos.y;
    }
    set
    {
      this.mPos.y = value;
    }
  }

  /// <summary>
  /// Converts the pixel rectangle into texture-relative coordinates with y negated; e.g. position
  /// (32, 64) and size (16, 16) on a 256×256 texture give x 0.125..0.1875 and y -0.25..-0.3125.
  /// </summary>
  public Rect GetRect(Vector2 texSize)
  {
    return new Rect() { xMin = this.position.x / texSize.x, yMin = -this.position.y / texSize.y, yMax = -(this.position.y + this.size.y) / texSize.y, xMax = (this.position.x + this.size.x) / texSize.x };
  }

  public void SerializeFrom(TreeNode root)
  {
    foreach (TreeNode treeNode in root.children)
    {
      if (treeNode.TagIs("Position"))
        this.mPos = treeNode.AsVector2();
      else if (treeNode.TagIs("Size"))
        this.mSize = treeNode.AsVector2();
      else if (treeNode.TagIs("Border"))
        this.mBorder = treeNode.AsInt();
      else if (treeNode.TagIs("CopyFrom"))
      {
        // CopyFrom takes position, size and border from the default skin's face of that name, so
        // tags after it override those values and tags before it are overwritten; an unknown name
        // changes nothing.
        var tempFace = UIManager.Instance.defaultSkin.GetFace(treeNode.AsString(), false);
        if (tempFace != null)
        {
          this.mPos = tempFace.mPos;
          this.mSize = tempFace.mSize;
          this.mBorder = tempFace.mBorder;
        }
      }
    }
  }

  public void SerializeTo(TreeNode root)
  {
    // A face with zero size is not written at all, and a zero border is omitted.
    if ((double) this.mSize.magnitude == 0.0)
      return;
    TreeNode treeNode = root.AddChild("Face", this.mName);
    treeNode.AddChild("Position", this.mPos);
    treeNode.AddChild("Size", this.mSize);
    if (this.mBorder != 0)
      treeNode.AddChild("Border", this.mBorder);
  }
}
