/*
 * Asks the mini game service for the current zone's games. When the reply arrives, it fills
 * numbered buttons with the names from the service's games list and gives each name to the
 * button's start script.
 */
using System.Collections.Generic;

public class QAToolsMiniGames : QAToolsUI
{
	public override void PrepareCallBacks()
	{
		MiniGameServiceManager.Instance.GetZoneGames(ZoneManager.Instance.currentZone.oid, GetZoneGamesHandler);
	}

	/// <summary>
	/// The list argument is not read; the names come from the gamesList keys. The pre-increment
	/// numbers buttons from 1, so the first key fills "MiniGameButton1". Keys without a matching
	/// button are skipped.
	/// </summary>
	private void GetZoneGamesHandler(List<GSFGame> games)
	{
		int buttonNumber = 0;
		UIWidget uIWidget = UIManager.Instance.root.FindWidget("root MiniGames");
		if (uIWidget != null)
		{
			foreach (string key in MiniGameServiceManager.Instance.gamesList.Keys)
			{
				UIButton uIButton = uIWidget.FindWidget("MiniGameButton" + ++buttonNumber) as UIButton;
				if (uIButton != null)
				{
					uIButton.visible = true;
					uIButton.text = key;
					QAUSStartMiniGame script = uIButton.GetScript<QAUSStartMiniGame>();
					if (script != null)
					{
						script.gameName = key;
					}
				}
			}
		}
	}
}
