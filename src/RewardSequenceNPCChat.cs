/*
 * Shows an NPC chat window and plays a voice clip, taking the message and clip path from the
 * node's Message and Play child tags. Begin makes this step the async manager's current object,
 * picks the NPC controller that matches the manager's NPCOID, opens the chat window and starts
 * loading the audio. A step that does not wait to finish ends at once. Otherwise the window's Next
 * button stops the audio and ends it.
 */
using UnityEngine;

public class RewardSequenceNPCChat : RewardSequenceBaseObject
{
	
	private string mMessage;
	private string mAudio;
	
	private bool mEnable = false;
	
	public RewardSequenceNPCChat(TreeNode treeNode, string pName) : base(treeNode, pName)
	{
		if(treeNode.hasChildren == true){
            foreach (TreeNode child in treeNode.children) {
                if (child.TagIs("Message")) mMessage = child.AsString();
                if (child.TagIs("Play")) mAudio = child.AsString();
            }
        }
	}
	
	public override void Begin()
    {
		if(RewardSequenceAsyncManager.Instance.mStopped == true) return;
		
        base.Begin();

        if (mSkip == true) return;
		
		RewardSequenceAsyncManager.Instance.mCurrentQueableObject = this;

        // A step that does not wait ends here, but the chat window and the audio below are still
        // started.
        if (mWaitToFinish == false) {
            End();
            if (mLastInQueue == true) Finished();
        }
		
		EnableNPCChat();
		
    }
	
	private void EnableNPCChat()
	{
		NPCController[] controllers = FindObjectsOfType(typeof(NPCController)) as NPCController[];
		foreach(NPCController controller in controllers)
		{
			// The first controller whose currentNpc equals NPCOID becomes clikedNPC. If none
			// matches, clikedNPC keeps its earlier value.
			if(controller.currentNpc == RewardSequenceManager.Instance.NPCOID)
			{
				NPCController.clikedNPC = controller;
				break;
			}
		}
		
		TaskWindow.Instance.ShowTaskChatWindow(mMessage, SetNextButon);
		SoundManager.Instance.LoadAudioClip(mAudio, new DownloadManager.LoadAssetCallback(AudioLoadedCallback), mAudio);
	}
	
	private void AudioLoadedCallback(string path, object asset, object param)
    {
        AudioClip audioClip = (AudioClip)asset;
        audioClip.name = (string)param;

        SoundManager.Instance.StopDialog();
        SoundManager.Instance.AddTemporaryAudio(path, (AudioClip)asset, (string)param);
        SoundManager.Instance.Play(audioClip, SoundManager.VolumeSource.Dialogue);
    }
	
	private void SetNextButon()
    {
        UIWidget w = UIManager.Instance.root.FindWidget("root uiwidget TaskChatLayout");

        UIButton nextButton = (UIButton)w.FindWidget("Next Button", true);
        // The Next button is looked up inside the TaskChatLayout widget after the chat window has
        // been shown. OnClickNext is attached each time this callback runs.
        nextButton.ButtonPressed += new UIButton.ButtonPressedEventHandler(OnClickNext);
    }
	
	private void OnClickNext(UIButton button)
    {
        SoundManager.Instance.Stop(mAudio);
		
		End();
        if (mLastInQueue == true) Finished();
    }
	
}
