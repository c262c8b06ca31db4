/*
 * Color picker made of a hue/saturation picture and two sliders for luminance and alpha, created
 * in OnInit and laid out by OnRegion. The color is stored as a raw color whose largest channel is
 * 1, scaled by the luminance slider and given the alpha slider's value. All instances share one
 * 256×256 rainbow texture counted by mCounter: the first OnInit builds it, and the OnDestroy that
 * takes the count below 1 destroys it. A left press picks which part has focus, and later drags go
 * to that part. The color and skin properties need OnInit to have run first.
 */
using UnityEngine;

public class UIColorPicker : UIWidget
{
    private UIPicture mPicture;
    private UISlider mLuminance;
    private UISlider mAlpha;
    private Color mRawColor = Color.white;
    private int mSliderWidth = 10;
    /// <summary>
    /// 0 means none, 1 the picture, 2 the luminance slider and 3 the alpha slider; set by
    /// OnMouseButton.
    /// </summary>
    private int mFocus = 0;

    public UIColorPicker() : base() { }

    static Texture2D mTexture = null;
    static int mCounter = 0;
    static SplineV mColorSpline = new SplineV();

    public Color color
    {
        get
        {
            // Example: raw (1, 0.5, 0.25) with luminance 0.4 gives (0.4, 0.2, 0.1).
            Color c = mRawColor;
            c.r *= mLuminance.value;
            c.g *= mLuminance.value;
            c.b *= mLuminance.value;
            c.a = mAlpha.value;
            return c;
        }
        set
        {
            mAlpha.value = value.a;
            // Splits the color into its largest channel, kept on the luminance slider, and the
            // color divided by that channel, so the getter's multiplication rebuilds the RGB.
            mLuminance.value = GetColorLuminance(value);
            mRawColor = GetNormalizedColor(value);
            UpdateBackColor();
            OnValueChange();
        }
    }

    /// <summary>
    /// Width of the slider area in pixels.
    /// </summary>

    public int sliderWidth
    {
        get
        {
            return mSliderWidth;
        }
        set
        {
            int temp = value;
            if (temp < 0) temp = 0;

            if (mSliderWidth != temp)
            {
                mSliderWidth = temp;
                OnRegion();
            }
        }
    }

    /// <summary>
    /// Get or set the skin used by the picker and sliders.
    /// </summary>

    public UISkin skin
    {
        get
        {
            return mLuminance.skin;
        }
        set
        {
            mLuminance.skin = value;
            mAlpha.skin = value;
        }
    }

    /// <summary>
    /// Get the full R.G.B. color at the specified X and Y coordinates (UV space).
    /// </summary>

    static Color GetColorAt(float x, float y)
    {
        // The hue spline is built once, on first use. Keys at every sixth run red, yellow, green,
        // cyan, blue, magenta and back to red, so x = 0 and x = 1 give the same hue.
        if (!mColorSpline.isValid)
        {
            mColorSpline.AddKey(0f, new Vector3(1f, 0f, 0f));
            mColorSpline.AddKey(1f / 6f, new Vector3(1f, 1f, 0f));
            mColorSpline.AddKey(2f / 6f, new Vector3(0f, 1f, 0f));
            mColorSpline.AddKey(3f / 6f, new Vector3(0f, 1f, 1f));
            mColorSpline.AddKey(4f / 6f, new Vector3(0f, 0f, 1f));
            mColorSpline.AddKey(5f / 6f, new Vector3(1f, 0f, 1f));
            mColorSpline.AddKey(1f, new Vector3(1f, 0f, 0f));
        }

        Vector3 hueColor = mColorSpline.Sample(x, true);

        // y weights each channel's interpolation from the hue value toward 1, and the result is
        // clamped to 0..1.
        return new Color()
        {
            r = Mathf.Clamp01(Interpolation.Linear(hueColor.x, 1f, y)),
            g = Mathf.Clamp01(Interpolation.Linear(hueColor.y, 1f, y)),
            b = Mathf.Clamp01(Interpolation.Linear(hueColor.z, 1f, y)),
            a = 1f,
        };
    }

    /// <summary>
    /// Uses the largest channel; (0.4, 0.2, 0.1) gives 0.4.
    /// </summary>
    static float GetColorLuminance(Color color)
    {
        return Mathf.Max(color.r, Mathf.Max(color.g, color.b));
    }

    static Color GetNormalizedColor(Color color)
    {
        float luminance = GetColorLuminance(color);

        // Black has no hue to keep, so it becomes white, and the zero luminance still yields black
        // from the getter; alpha is left as it is.
        if (luminance > 0f)
        {
            color.r /= luminance;
            color.g /= luminance;
            color.b /= luminance;
        }
        else
        {
            color.r = 1f;
            color.g = 1f;
            color.b = 1f;
        }
        return color;
    }

    void OnRegion()
    {
        // With sliderWidth 10, the picture's right edge sits at -22, the luminance slider spans
        // -21 to -11 and the alpha slider starts at -10, all as offsets from anchor 1. This leaves
        // a one-pixel gap between parts; a width of 0 makes every offset 0.
        float b = (mSliderWidth > 0) ? -(2 + mSliderWidth * 2) : 0;
        float br = (mSliderWidth > 0) ? b + 1 : 0;

        float ar = (mSliderWidth > 0) ? -(1 + mSliderWidth) : 0;
        float al = (mSliderWidth > 0) ? ar + 1 : 0;

        mPicture.region.SetRight(1, b);

        mLuminance.region.SetLeft(1, br);
        mLuminance.region.SetRight(1, ar);

        mAlpha.region.SetLeft(1, al);

        SetDirty();
    }

    void UpdateBackColor()
    {
        float lum = mLuminance.value;
        mPicture.backColor = new Color(lum, lum, lum, 1);
    }
    
    protected override void OnInit()
    {
        // Counted on every init, including inits that reuse the shared texture.
        mCounter++;

        if (mTexture == null)
        {
            mTexture = new Texture2D(256, 256);

            for (int y = 0; y < 256; ++y)
            {
                for (int x = 0; x < 256; ++x)
                {
                    // Pixel (x, y) takes the color at (x/256, y/256), so the UVs run from 0 to
                    // 255/256.
                    mTexture.SetPixel(x, y, GetColorAt(x / 256f, y / 256f));
                }
            }

            mTexture.name = "Rainbow";
            mTexture.wrapMode = TextureWrapMode.Clamp;
            // Apply uploads the SetPixel changes to the GPU; without it the texture would not show
            // them.
            mTexture.Apply();
        }

        mPicture = new UIPicture();
        mPicture.Init(this, "UIColorPicker Rainbow");
        mPicture.texture = mTexture;

        mLuminance = new UISlider();
        mLuminance.Init(this, "UIColorPicker Luminance");
        mLuminance.value = 1f;

        mAlpha = new UISlider();
        mAlpha.Init(this, "UIColorPicker Alpha");
        mAlpha.value = 1f;

        OnRegion();
    }

    protected override void OnDestroy()
    {
        // The last instance to be destroyed frees the shared texture, and the next OnInit rebuilds
        // it.
        if (--mCounter < 1 && mTexture != null)
        {
            GameObject.Destroy(mTexture);
            mTexture = null;
        }
    }

    public override void OnLayerChanged()
    {
        mPicture.layer = layer;
        mLuminance.layer = layer;
        mAlpha.layer = layer;
    }

    public override void OnTextureChanged(Texture tex)
    {
        mLuminance.OnTextureChanged(tex);
        mAlpha.OnTextureChanged(tex);
    }
    public override void SetDirty()
    {
        mPicture.SetDirty();
        mLuminance.SetDirty();
    }
    public override bool OnUpdate(bool dimensionsChanged)
    {
        bool changed = false;
        // Each part is updated against the whole widget region; the offsets from OnRegion place
        // them within it.
        changed |= mPicture.Update(mRegion, dimensionsChanged);
        changed |= mLuminance.Update(mRegion, dimensionsChanged);
        changed |= mAlpha.Update(mRegion, dimensionsChanged);
        return changed;
    }
    public override void OnFill(int currentLayer, Texture tex, System.Collections.Generic.List<UIQueue.Vertex> verts)
    {
        mPicture.OnFill(currentLayer, tex, verts);
        mLuminance.OnFill(currentLayer, tex, verts);
        mAlpha.OnFill(currentLayer, tex, verts);
    }

    private void SetColor(Vector2 pos)
    {
        float x = (pos.x - mPicture.region.calculatedLeft) / mPicture.region.calculatedWidth;
        // y is the distance from the bottom edge as a fraction of the height. Both values are
        // clamped, so dragging outside pins the pick to the edge.
        float y = (mPicture.region.calculatedBottom - pos.y) / mPicture.region.calculatedHeight;
        x = Mathf.Clamp01(x);
        y = Mathf.Clamp01(y);
        Color c = GetColorAt(x, y);
        // Only RGB is replaced; luminance and alpha stay on their sliders.
        mRawColor.r = c.r;
        mRawColor.g = c.g;
        mRawColor.b = c.b;
        OnValueChange();
    }

    public override bool OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
    {
        // Focus is cleared on every button event, including release, so drags after a release
        // change nothing.
        mFocus = 0;

        if (key == KeyCode.Mouse0 && isDown)
        {
            if (mPicture.region.Contains(pos))
            {
                mFocus = 1;
                SetColor(pos);
            }
            else if (mLuminance.region.Contains(pos))
            {
                mFocus = 2;
                mLuminance.OnMouseButton(key, pos, isDown);
                UpdateBackColor();
                OnValueChange();
            }
            else if (mAlpha.region.Contains(pos))
            {
                mFocus = 3;
                mAlpha.OnMouseButton(key, pos, isDown);
                OnValueChange();
            }
        }
        return true;
    }

    public override bool OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
    {
        if (dragging)
        {
            if (mFocus == 1)
            {
                SetColor(pos);
            }
            else if (mFocus == 2)
            {
                mLuminance.OnMouseMove(pos, delta, dragging);
                UpdateBackColor();
                OnValueChange();
            }
            else if (mFocus == 3)
            {
                mAlpha.OnMouseMove(pos, delta, dragging);
                OnValueChange();
            }
        }
        return true;
    }

    public override bool OnSerializeFrom(TreeNode node)
    {
        // The color goes through the setter, which also moves both sliders and refreshes the
        // picture's back color.
        if (node.TagIs("Color")) { color = node.AsColor(); return true; }
        if (node.TagIs("Skin")) { skin = UIManager.Instance.GetSkin(node.AsString()); return true; }
        if (node.TagIs("Slider Width")) { sliderWidth = node.AsInt(); return true; }
        return false;
    }

    public override void OnSerializeTo(TreeNode node)
    {
        node.AddChild("Color", color);
        if (skin != null) node.AddChild("Skin", skin.name);
        node.AddChild("Slider Width", mSliderWidth);
    }
}
