/*
 * Drives a settings volume bar to one extreme when pressed. On button down it finds the scroll bar
 * named by mTypeOfAudio inside the Settings layout and sets its thumb's volume value to zero when
 * mMute is set, otherwise to that thumb's mMaxVolume. Both fields come from serialized tags.
 */
using UnityEngine;

/// <summary>
/// Sound control progress bar to set the sound values
/// </summary>
public class USMuteOrMax : UIScript
{
	

    private const string cAudioType = "AudioType";
    private const string cMute = "Mute";
    private string mTypeOfAudio;
    private bool mMute;
    
	public override void OnMouseButton (UnityEngine.KeyCode key, UnityEngine.Vector2 pos, bool isDown)
    {

        if (isDown)
        {
            UIWidget settingsUI = UIManager.Instance.root.FindWidget( "root uiwidget Settings_Layout" );
		    if( settingsUI != null )
		    {
                UIScrollBar volumeBar = settingsUI.FindWidget(mTypeOfAudio) as UIScrollBar;
                if (volumeBar != null)
                {
                    volumeBar.FindWidget("Thumb").GetScript<USVolumeControl>().value = mMute ? 0 : volumeBar.FindWidget("Thumb").GetScript<USVolumeControl>().mMaxVolume;

                }
            } 
        }
	}

	public override void OnSerializeFrom(TreeNode node)
	{
        if (node == null)
        {
            Debug.LogError("Found null in USMuteOrMax OnSerializeFrom");
            return;
        }
        // Each call reads a single node, so AudioType and Mute arrive through separate calls; any
        // other tag is logged and ignored.
        if (node.TagIs(cAudioType))
        {
            mTypeOfAudio = node.AsString();
        }
        else if (node.TagIs(cMute))
        {
            mMute = node.AsBool();
        }
        else
        {
            Debug.LogError("Unsupported tag " + node.tag + " in USMuteOrMax OnSerializeFrom");
        }
    }
}
