/*
 * Loads two simulated response files as TreeNodes and builds a fake zone and a fake player avatar
 * from their child nodes, chosen by tag. Start only queues both loads. The public fields are
 * filled later, as each callback arrives, in whatever order they complete.
 */
using UnityEngine;

public class LoadSceneTest {

    public GSFZone mfakeZone;
	public GSFPlayerAvatar mfakeAvatar;
    private string fileZone = "SimulatedData/InitLocationResponse.txt";
	private string fileAvatar = "SimulatedData/ActivePlayerAvatarResponse.txt";
	    	private bool loadAvatar = true;

	public void Start()
	{
       InitializeFromFile(fileZone);
	   	   InitializeFromFile(fileAvatar);
	}
	
	private void InitializeFromFile(string fileName)
  {
        DownloadManager.LoadAsset(fileName, loadedCallback, typeof(TreeNode));
  }
  
  /// <summary>
  /// Clones each loaded GameObject. On its first call only, it also requests the fake avatar's
  /// model with itself as the callback, and the flag stops that from repeating.
  /// </summary>
  void load(string path, object gameObj, object param)
  {
			GameObject go = GameObject.Instantiate(gameObj as GameObject);
		if(loadAvatar == true)
		{
			DownloadManager.LoadAsset(mfakeAvatar.avatar.model,load, typeof(GameObject),null, false);
			loadAvatar = false;
		}
	}

    private void loadedCallback(string path, object resource, object param)
    {
        // Null or non-TreeNode results are ignored. Both files pass through here, so the tag
        // decides which field is replaced, and a later matching child overwrites an earlier one.
        if (resource != null && resource.GetType() == typeof(TreeNode))
        {
            // create a dummy Player Avatar for testing
            TreeNode data = (TreeNode)resource;
            foreach (TreeNode childNode in data.children)
            {
                if (childNode.TagIs("PlayerAvatar"))
                {
                      mfakeAvatar = new GSFPlayerAvatar();
                      mfakeAvatar.SerializeFrom(childNode);
                }
                else if (childNode.TagIs("Zone"))
                {
                    mfakeZone = new GSFZone();
                    mfakeZone.SerializeFrom(childNode);
                }
            }
        }
    }
	
}
