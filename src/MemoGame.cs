/*
 * Sets up the memory microgame: Awake fills the fruit and card-face tables that MemoCell reads,
 * then loads the layout asynchronously. LayoutLoaded builds the widgets, hooks the exit button,
 * pauses the player, deactivates the player camera and listens for the board's "All Pairs Found"
 * notice. Win turns that notice into the win message before destroying the widget and this object.
 */
using UnityEngine;

public class MemoGame : MicroGameBehaviour {
	private const string FruitLetters = "ABCDEFGH";

	private void Awake()
	{
		winMessage = "WinMemoGame";
		loseMessage = "LooseMemoGame";

		// Clearing first matters because both tables are static and would still hold a previous
		// game's entries, and Add throws on a duplicate key.
		MemoCell.Fruit.Clear();
		for (int index = 0; index < FruitLetters.Length; index++)
		{
			// Keys run 0 to 7, one per letter, and MemoPupulator picks the pair icons from these
			// keys.
			MemoCell.Fruit.Add((uint)index, "Icon icon-fruit-50-" + FruitLetters[index]);
		}

		MemoCell.CellFace.Clear();
		MemoCell.CellFace.Add(MemoCell.CellState.Hidden, "Icon CardBack_Normal");
		MemoCell.CellFace.Add(MemoCell.CellState.Highlighted, "Icon CardBack_Rollover");
		MemoCell.CellFace.Add(MemoCell.CellState.Holding, "Icon CardFront_Highlight");
		MemoCell.CellFace.Add(MemoCell.CellState.Uncovered, "Icon CardFront_Normal");

		DownloadManager.LoadAsset("UI/Layouts/Task/MicroMemoTest_Layout.txt", new DownloadManager.LoadAssetCallback(LayoutLoaded), typeof(TreeNode), null, true);
	}
	
	public void SetConfiguration (IMicrogameConfiguration pconfig)
	{
	}

	public void LayoutLoaded(string path, object treeNode, object windowType)
	{
		UIManager.Instance.SerializeFrom(treeNode as TreeNode);
		microgameWidget = UIManager.Instance.root.FindWidget("root uiwidget MicroMemoTest_Layout");

		UIButton exitButton = microgameWidget.FindWidget("Exit Button") as UIButton;
		exitButton.AddScript<USEvent>().OnMouseClickEvent = new CallbackDelegate<UIWidget>((UIWidget widget) =>
		{
			CloseMG();
		});

		USPausePlayer.PausePlayer();
		PlayerControllerCamera playerCamera = Object.FindObjectOfType(typeof(PlayerControllerCamera)) as PlayerControllerCamera;
		CameraController.Instance.Deactivate(playerCamera);

		NotificationService<string>.AddListener("All Pairs Found", new CallbackDelegate<string>(Win));
	}

	/// <summary>
	/// The player that LayoutLoaded paused moves again as the game goes, won or left, and the
	/// board's win no longer reaches it.
	/// </summary>
	private void OnDestroy()
	{
		USResumePlayer.ResumePlayer(true);
		NotificationService<string>.RemoveListener("All Pairs Found", new CallbackDelegate<string>(Win));
	}

	public void End()
	{
		// Leaving without winning reports abortMessage instead of winMessage.
		NotificationService<string>.Notify(abortMessage, NotificationMode.DONT_REQUIRE_LISTENER.ToString());
		microgameWidget.DestroySelf();
		Object.Destroy(gameObject);
	}

	public void Win(string mess)
	{
		// Removing the listener first stops a repeated notice from calling Win on a destroyed
		// game.
		NotificationService<string>.RemoveListener("All Pairs Found", new CallbackDelegate<string>(Win));
		NotificationService<string>.Notify(winMessage, NotificationMode.DONT_REQUIRE_LISTENER.ToString());
		microgameWidget.DestroySelf();
		Object.Destroy(gameObject);
	}
}
