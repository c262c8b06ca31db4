/*
 * Scripts one Simon symbol button: it holds the symbol texture, plays a flash that fades the
 * highlight and pulses the icon's size, and reports presses to the game during Prompt. During
 * Watch the game calls Animate directly; a press instead sets updateRequired so OnUpdate runs the
 * flash each frame until it completes.
 */
using UnityEngine;

public class USSimonInputBtn : USSimonWidget
{
    public int id;

    public UIGlowAnimationPicture mBackgroundFlash;
    protected UIPicture mPictureIcon;
    public UIPicture pictureIcon { get { return mPictureIcon; } }

    public float timePerFlash;
    private float animatedTime;

    private float prevSinValue;
    private bool updateRequired = false;

    private object mTextureAsset;
    public object textureAsset { get { return mTextureAsset; } set { mTextureAsset = value; } }

    public override void OnInit()
    {
        base.OnInit();

        // Win Glow and Symbol are siblings of the owner. The highlight goes on layer 2, above the
        // icon on layer 1.
        mBackgroundFlash = owner.parent.FindWidget("Win Glow") as UIGlowAnimationPicture;
        mPictureIcon = owner.parent.FindWidget("Symbol") as UIPicture;
        mPictureIcon.visible = true;
        mPictureIcon.layer = 1;

        if (highlight != null)
        {
            highlight.visible = false;
            highlight.layer = 2;
            highlight.AddScript<USGlowSubPicture>();
        }
    }

    public void SetId(int pId)
    {
        id = pId;
    }

    public void SetSymbolTexture(object texture, UIPicture.TextureLoaded callback)
    {
        // Kept so the disruption can copy textures and move them between buttons.
        textureAsset = texture;

        mPictureIcon.LoadTexture((GSFAsset)texture, callback, null);
    }

    public override void OnHover(bool isOverWidget)
    {
        if (mIsDeactivated) return;

        base.OnHover(isOverWidget);
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        base.OnUpdate(dimensionsChanged);
        if (updateRequired)
        {
            updateRequired = !Animate(Time.deltaTime);
        }        
    }

    public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
    {
        // Presses outside Prompt are ignored entirely, including base handling.
        if (game == null || game.State != SequenceSimonGame.GameState.Prompt)
            return;

        base.OnMouseButton(key, pos, isDown);
        
        if (isDown)
        {
            // Restarts any running flash, so each rapid press gets a full flash.
            ResetAnim();
            updateRequired = true;
            game.OnInputBtnPressed(id);
            int btn = id + 1;
            SoundManager.Instance.Play("simon_" + btn.ToString(), SoundManager.VolumeSource.Sounds);

        }
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);
        if (node.TagIs("ID"))
        {
            id = node.AsInt();
        }
    }

    /// <summary>
    /// Advances the flash and returns true once it completes. Progress t = animatedTime /
    /// timePerFlash drives sin(πt), which rises from 0 to 1 and back; with timePerFlash 1 and 0.5 s
    /// elapsed, the highlight is fully opaque. Each edge moves by 5 times the change in sin, so the
    /// icon grows 5 units per side at the peak and shrinks back.
    /// </summary>
    public bool Animate(float elapsedTime)
    {
        animatedTime = Mathf.Min(timePerFlash, animatedTime + elapsedTime);
        float sin = Mathf.Sin((animatedTime / timePerFlash) * (float)System.Math.PI);

        if (highlight != null)
        {
            highlight.alpha = sin;
        }

        ScaleSubpicture((sin - prevSinValue) * 5f);

        prevSinValue = sin;
        if (animatedTime >= timePerFlash)
        {
            // Clears the time, alpha and size so the next flash starts fresh.
            ResetAnim();
            return true;
        }

        return false;
    }
    private void ResetAnim()
    {
        animatedTime = 0f;
        if (highlight != null)
        {
            highlight.alpha = 0f;
        }
        ResetSize();
    }
    protected override void ScaleSubpicture(float difference)
    {
        mPictureIcon.region.left.mAbsolute -= difference;
        mPictureIcon.region.right.mAbsolute += difference;

        mPictureIcon.region.top.mAbsolute -= difference;
        mPictureIcon.region.bottom.mAbsolute += difference;

        mPictureIcon.region.SetDirty();

        base.ScaleSubpicture(difference);
    }


    public override void Deactivate()
    {
        // A repeat deactivate does nothing.
        if (mIsDeactivated)
            return;

        base.Deactivate();
    }
}
