/*
 * Lets the player click this object to open a start prompt for the mini-game named by gameName. A
 * click asks for the zone's games and waits until that game's data is cached. It then loads the
 * prompt layout, fills in the title and text, and waits for a Start or Decline click. Start loads
 * the mini-game. mIsLoading blocks further clicks until one of the two is chosen.
 */
using UnityEngine;

[RequireComponent (typeof (Renderer))]
public class StartMiniGameTrigger : MonoBehaviour
{
	public string gameName = "scene_cargame";

	private bool mIsLoading = false;

	private EventDelegate mYesEvent;
	private EventDelegate mNoEvent;
	private Color mPreColor = Color.clear;

	void Start()
	{
		if ((null != GetComponent<Renderer>()) && (null != GetComponent<Renderer>().material))
		{
			mPreColor = GetComponent<Renderer>().material.color;
		}
	}

	void OnMouseDown()
	{
		// The click is ignored while a prompt is pending, while a game is running, or when the
		// player is more than 2 units away.
		if(mIsLoading || MiniGameServiceManager.Instance.currentGameId != null || Vector3.Distance(PlayerController.Instance.position, transform.position) > 2.0f)
		{
			return;
		}

		UIWidget jobFrameLayoutWidget = UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout");
		UIWidget npcStoreLayoutWidget = UIManager.Instance.root.FindWidget("root uiwidget NPCStore_Layout");
		if ((jobFrameLayoutWidget != null && jobFrameLayoutWidget.visible) ||
			(npcStoreLayoutWidget != null && npcStoreLayoutWidget.visible))
		{
			return;
		}

		// Dims the object to 30% of its starting colour while pressed; OnMouseUp restores it.
		if ((null != GetComponent<Renderer>()) && (null != GetComponent<Renderer>().material))
		{
			GetComponent<Renderer>().material.color = mPreColor * 0.3f;
		}
		mIsLoading = true;

		MiniGameServiceManager.Instance.GetZoneGames(ZoneManager.Instance.currentZone.oid, GetZoneGamesHandler);
	}

	private void GetZoneGamesHandler(System.Collections.Generic.List<GSFGame> games)
	{
		// The games' texts arrive after their list: each one that comes in looks again.
		NotificationService<string>.AddListener("MiniGameDataComplete", GameDataHandler);
		// Checks once right away, in case the game's entry is already cached.
		GameDataHandler(null);
	}

	private void GameDataHandler(string status)
	{
		if(MiniGameServiceManager.Instance.GetGame(gameName) != null)
		{
			// The listener is removed as soon as the game is found, so the layout loads once per
			// click.
			NotificationService<string>.RemoveListener("MiniGameDataComplete", GameDataHandler);
			DownloadManager.LoadAsset("UI/Layouts/MiniGameStart_Layout.txt", OnLayoutLoaded, typeof(TreeNode));
		}
	}

	private void OnLayoutLoaded(string path, object treenode, object param)
	{
		UIManager.Instance.SerializeFrom(treenode as TreeNode);

		MiniGameServiceManager.GameData game = MiniGameServiceManager.Instance.GetGame(gameName);
		if(game != null)
		{
			EventReceiver.TriggerEvent("Mini-Game Title", game.name);
			EventReceiver.TriggerEvent("Mini-Game Text", game.description);
		}

		// Both events are kept in fields so that whichever button is clicked can unregister both.
		mYesEvent = new EventDelegate();
		mYesEvent.eventName = "Start Game: Click";
		mYesEvent.callback = StartGameHandler;
		EventReceiver.RegisterEvent(mYesEvent);

		mNoEvent = new EventDelegate();
		mNoEvent.eventName = "Decline Game: Click";
		mNoEvent.callback = DeclineGameHandler;
		EventReceiver.RegisterEvent(mNoEvent);
	}

	private void StartGameHandler(object param)
	{
		EventReceiver.UnregisterEvent(mYesEvent);
		EventReceiver.UnregisterEvent(mNoEvent);

		MiniGameManager.Instance.Load(true, gameName);

		NotificationService<string>.Notify("MiniGameLogicTransition", "mgPreMiniGameStart");

		mIsLoading = false;
	}

	private void DeclineGameHandler(object param)
	{
		EventReceiver.UnregisterEvent(mYesEvent);
		EventReceiver.UnregisterEvent(mNoEvent);

		mIsLoading = false;
	}

	void OnMouseUp()
	{
		if ((null != GetComponent<Renderer>()) && (null != GetComponent<Renderer>().material))
		{
			GetComponent<Renderer>().material.color = mPreColor;
		}
	}

}
