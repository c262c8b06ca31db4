using UnityEngine;

/// <summary>
/// Script of the login screen's "Play Now" button: takes the name and password from the layout's
/// fields to ClientManager.Login, with the login buttons disabled until the login ends (ClientManager
/// re-enables them by the names in disableButton).
/// </summary>
public class USLogin : UIScript
{
	private const string cLayoutRoot = "root uiwidget Log_In_Layout";

	/// <summary>
	/// The button disabled while the login runs; this one unless the layout names another.
	/// </summary>
	public string disableButton = string.Empty;

	public override void OnInit()
	{
		base.OnInit();
		if (string.IsNullOrEmpty(disableButton))
		{
			disableButton = owner.name;
		}
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("DisableButton"))
		{
			disableButton = node.AsString();
		}
	}

	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		onClickCallback();
	}

	public override void OnKey(KeyCode key, bool isDown)
	{
		if (isDown && (key == KeyCode.Return || key == KeyCode.KeypadEnter))
		{
			onClickCallback();
		}
	}

	/// <summary>
	/// The Play Now click. With both fields empty and a token from the hosting site, the login is
	/// made with that token; otherwise the fields are checked first.
	/// </summary>
	public void onClickCallback()
	{
		if (string.IsNullOrEmpty(FieldText("Username Text")) && string.IsNullOrEmpty(FieldText("Password Text"))
			&& !string.IsNullOrEmpty(GameSettings.Token))
		{
			DisableButtons();
			ClientManager.Instance.Login(string.Empty, string.Empty, GameSettings.Token);
			return;
		}
		ValidateLogin();
	}

	/// <summary>
	/// Logs in with the typed name and password; an empty name or password is refused with a
	/// message and no login.
	/// </summary>
	public void ValidateLogin()
	{
		string userName = FieldText("Username Text").Trim();
		string password = FieldText("Password Text");

		if (userName.Length == 0)
		{
			ShowWarning("Please enter your user name.");
			return;
		}
		if (password.Length == 0)
		{
			ShowWarning("Please enter your password.");
			return;
		}

		DisableButtons();
		ClientManager.Instance.Login(userName, password, string.Empty);
	}

	private string FieldText(string fieldName)
	{
		UIWidget layout = UIManager.Instance.root.FindWidget(cLayoutRoot);
		if (layout == null)
		{
			return string.Empty;
		}
		UIWidget field = layout.FindWidget(fieldName);
		string text = null;
		if (field is UIEditableArea)
		{
			text = ((UIEditableArea)field).text;
		}
		else if (field is UIInput)
		{
			text = ((UIInput)field).text;
		}
		return text != null ? text : string.Empty;
	}

	private void DisableButtons()
	{
		UIWidget layout = UIManager.Instance.root.FindWidget(cLayoutRoot);
		if (layout == null)
		{
			return;
		}
		UIWidget button = layout.FindWidget(disableButton);
		if (button != null)
		{
			button.eventHandling = (uint)UIWidget.EventHandling.None;
		}
	}

	private void ShowWarning(string text)
	{
		if (MessageDialogManager.Instance != null)
		{
			MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Log In", text);
		}
	}
}
