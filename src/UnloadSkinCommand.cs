using UnityEngine;

/// <summary>
/// Queue step that removes a UI skin and its texture once the screens that used it are gone.
/// </summary>
public class UnloadSkinCommand : QueueableObject
{
	private string mSkinName;
	private bool mUnloadUnusedResources;

	public UnloadSkinCommand(string skinName, bool unloadUnusedResources)
	{
		mSkinName = skinName;
		mUnloadUnusedResources = unloadUnusedResources;
	}

	public override void Begin()
	{
		if (UIManager.Instance != null)
		{
			UIManager.Instance.RemoveSkin(mSkinName);
		}
		if (mUnloadUnusedResources)
		{
			DownloadManager.Instance.UnloadUnusedResources();
		}
		End();
	}
}
