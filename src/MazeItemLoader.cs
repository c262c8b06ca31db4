using UnityEngine;
using UnityEngine.SceneManagement;


public class MazeItemLoader : BaseLoadScript
{
	const string mQueueName = "MazeItemLoaderQueue";
	
	// Create the list of load commands
	public MazeItemLoader()
	{
		mLoadQueue = new LoadQueue(mQueueName);
	}
	
	// Enqueue and begin the list of commands
	public override void StartLoadQueue()
	{
		// Load the model
		AddCommand(new LoadStartEditMazeCommand(), true);
	}
}
