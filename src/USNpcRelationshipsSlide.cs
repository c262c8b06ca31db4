/*
 * Slides a widget in and out for an NPC relationships frame. Offset, Duration and Slider are read
 * from serialized tree nodes. After serialization, the named slider widget is looked up in the
 * parent frame and given a tween. The slider slides from 0 to Offset once a "GridPopulated"
 * notification arrives. A click slides it back and destroys the whole parent frame when that tween
 * completes. The dock is minimized and the portrait hidden while the frame exists; both are
 * restored on destroy.
 */
using UnityEngine;

public class USNpcRelationshipsSlide : USFrameAwareScript
{
    /// <summary>
    /// Called once per node. Unknown tags are ignored, and a tag that never appears leaves its
    /// field at the default (0 or null).
    /// </summary>
    public override void OnSerializeFrom(TreeNode node)
    {
        if (node.TagIs("Offset"))
        {
            mOffset = node.AsFloat();
        }
        else if (node.TagIs("Duration"))
        {
            mDuration = node.AsFloat();
        }
        else if (node.TagIs("Slider"))
        {
            mSlider = node.AsString();
        }    
    }

    public override void OnPostSerialize()
    {
        mParentFrame = parentFrame;
        
        // When the parent is the UI root, no slider lookup happens, and mParentFrame is cleared so
        // the slide-out never destroys the root.
        if (mParentFrame != UIManager.Instance.root)
        {
            mSliderWidget = mParentFrame.FindWidget(mSlider);
        }
        else
        {
            mParentFrame = null;
        }
        
        if (mSliderWidget != null)
        {
            USTween tween = mSliderWidget.AddScript<USTween>();
            tween.tweenEdge.Set(15);

            // The listener is added only when a slider exists, and it removes itself on the first
            // notification, so the slide-in plays once.
            NotificationService<bool>.AddListener("GridPopulated", OnGridPopulated);
        }

        USUserToggleDock.MinimizeDock();
        USUserTogglePortrait.HidePortrait();
    }
    
    public override void OnDestroy()
    {
        USUserToggleDock.RestoreDock();
        USUserTogglePortrait.RestorePortrait();
    }
    
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        if (mSliderWidget != null)
        {
            USTween tween = mSliderWidget.GetScript<USTween>();
            
            // Eases from Offset back to 0 over mDuration, and OnSlidingComplete then destroys the
            // frame. Without a slider, clicks do nothing.
            tween.Start(new Vector2(0f, mOffset), new Vector2(0f, 0f), mDuration, TweenInterpolation.BackEaseIn, 0f,
                        new USTween.TweenCompleted(OnSlidingComplete));

            SoundManager.Instance.LoadAudioClip("dock_up.mp3", OnAudioLoaded, null, false);
        }
    }
    
    private void OnGridPopulated(bool dummy)
    {
        NotificationService<bool>.RemoveListener("GridPopulated", OnGridPopulated);
        
        if (mSliderWidget != null)
        {
            USTween tween = mSliderWidget.GetScript<USTween>();
            
            tween.Start(new Vector2(0f, 0f), new Vector2(0f, mOffset), mDuration, TweenInterpolation.BackEaseOut, 0f);

            SoundManager.Instance.LoadAudioClip("dock_down.mp3", OnAudioLoaded, null, false);
        }
    }

    private void OnSlidingComplete()
    {
        if (mParentFrame != null)
        {
            mParentFrame.DestroySelf();
        }
    }

    private void OnAudioLoaded(string path, object asset, object param)
    {
        // Both slide sounds share this handler, which casts the loaded asset to AudioClip.
        SoundManager.Instance.Play((AudioClip)asset, SoundManager.VolumeSource.Sounds, false);
    }

    private float   mOffset;
    private float   mDuration;

    private string  mSlider;

    private UIWidget mParentFrame;
    private UIWidget mSliderWidget;
}
