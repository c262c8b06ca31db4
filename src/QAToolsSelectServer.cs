/*
 * Fills numbered server buttons with addresses and shows the current server; each button's
 * QAUSSetServer script receives its address.
 */
using UnityEngine;

public class QAToolsSelectServer : QAToolsUI
{
	/// <summary>
	/// Editor-only address list; builds use GameSettings.serverIPs.
	/// </summary>
	string[] mServerIPs =
	{
		"192.168.72.98", // qa server
		"192.168.72.100",
		"192.168.56.218",
		"192.168.72.163 ", // mac vm
		"192.168.72.164", // windows vm
		"192.168.54.205",
		"192.168.54.211",
		"192.168.50.66",
		"192.168.50.28",
		"192.168.59.245",
		"10.0.120.113",
		"203.0.113.152", //dev server 02
		"192.168.72.64", //dev server
		"192.168.56.183",
		"192.168.56.186",
		"192.168.72.82",
		"192.168.72.83",
		"192.168.72.163", // mac vm
		"192.168.72.164"  // windows vm
	};

	public override void PrepareCallBacks ()
	{
		UIWidget root = UIManager.Instance.root.FindWidget("root SelectServer");
		if (root != null)
		{
			// The label shows the address in use before any selection.
			EventReceiver.TriggerEvent("SelectedServerText", GameSettings.serverIP);

			if (Application.isEditor)
			{
				SetUpButtons(root, mServerIPs);
			}
			else
			{
				SetUpButtons(root, GameSettings.serverIPs);
			}
		}
	}

	void SetUpButtons(UIWidget root, string[] serverIPs)
	{
		// Buttons are numbered from 1, so address i-1 goes to ServerButton i; addresses without a
		// matching widget get no button.
		for (int i = 1; i <= serverIPs.Length; ++i)
		{
			UIButton button = root.FindWidget("ServerButton" + i) as UIButton;
			if (button != null)
			{
				button.visible = true;
				button.text = serverIPs[i-1];

				QAUSSetServer script = button.GetScript<QAUSSetServer>();
				if (script != null)
				{
					script.serverIP = serverIPs[i-1];
				}
			}
		}
	}
}
