/*
 * Plays mapped UI sounds for its widget's click, hover and value-change events. Sound names are
 * built as "scheme:event" and passed to SoundManager.PlayMapped. The scheme comes from serialized
 * data and defaults to "Default". Known close/exit buttons are switched to the "CloseWindow"
 * scheme on init. An optional second scheme makes clicks alternate between two schemes.
 */
using UnityEngine;


class USPlayOnEvent : UIScript
{
    /// <summary>
    /// The index order matters: index 0 is used for clicks, 1 for hover and 2 for value changes.
    /// </summary>
    private static string[] cEventNames = { "onMouseClick", "onHover", "onValueChange" };
    private const string cSchemeName = "SchemeName";
    private const string cSecondSchemeName = "SecondSchemeName";
    private const string cEventList = "EventList";

    public string schemeName
    {
        get { return mSchemeName; }
        set { mSchemeName = value; }
    }

    public override void OnInit()
    {
        mVolumeSource = SoundManager.VolumeSource.Sounds;

        if (this.owner is UIButton)
        {
            // Only UIButton owners whose prefix matches one of these five exactly get the
            // close-window sounds.
            if (((UIButton)owner).prefix == "Button Exit" || ((UIButton)owner).prefix == "Button Cancel" || ((UIButton)owner).prefix == "Button BigExit" || ((UIButton)owner).prefix == "Button CloseIt" || ((UIButton)owner).prefix == "Button CloseBubble")
                mSchemeName = "CloseWindow";
        }


    }

    public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
    {
        if (isDown)
        {
            
            MapEvent(cEventNames[0]);
            SoundManager.Instance.PlayMapped(mEventName, mVolumeSource, onPlaybackFinished);

            // A second scheme is swapped with the current one after each press. With "A" and "B",
            // clicks play "A:onMouseClick", then "B:onMouseClick", then "A:onMouseClick" again.
            // The swap also changes the scheme used for hover and value-change sounds.
            if (mSecondSchemeName != string.Empty)
            {
                string swapTemp = mSecondSchemeName;
                mSecondSchemeName = mSchemeName;
                mSchemeName = swapTemp;
            }
        }
    }

    public override void OnHover(bool isOverWidget)
    {
        if (isOverWidget)
        {
            MapEvent(cEventNames[1]);
            SoundManager.Instance.PlayMapped(mEventName, mVolumeSource, onPlaybackFinished);
        }
        base.OnHover(isOverWidget);
    }

    public override void OnValueChange()
    {
        MapEvent(cEventNames[2]);
        SoundManager.Instance.PlayMapped(mEventName, mVolumeSource, onPlaybackFinished);

        base.OnValueChange();
    }

    private void onPlaybackFinished(string name, object id)
    {
    }

    void MapEvent(string eventName)
    {
        // The result goes into mEventName, which the caller passes straight to PlayMapped.
        mEventName = string.Format("{0}:{1}", mSchemeName, eventName);
    }
    public override void OnSerializeFrom(TreeNode node)
    {
        if (node == null)
        {
            UnityEngine.Debug.LogError("Found null in USPlayOnEvent OnSerializeFrom");
            return;
        }

        // Each node carries one tag. Only SchemeName and SecondSchemeName are accepted; any other
        // tag is logged.
        if (node.TagIs(cSchemeName))
        {
            mSchemeName = node.AsString();
        }

        else if (node.TagIs(cSecondSchemeName))
        {
            mSecondSchemeName = node.AsString();
        }
        else
        {
            UnityEngine.Debug.LogError("Unsupported tag "+node.tag+" in USPlayOnEvent OnSerializeFrom");
        }
    }

    private SoundManager.VolumeSource mVolumeSource;

    private string mEventName;
    private string mSchemeName = "Default";
    private string mSecondSchemeName = string.Empty;
}
