/// <summary>
/// Warning panel for a subscription that is close to expiry. It appears at most once for each panel
/// instance, when EStoreManager reports too few days left, and puts the day count into the header
/// text. Closing it destroys the panel; the resubscribe button closes it too and then opens the
/// store.
/// </summary>
public class USEstoreUnsubPanel : UIScript
{
	private EventDelegate _panelResubEvent;

	private EventDelegate _panelCloseEvent;

	private UITextArea _headerText;

	private bool _panelAlreadyShown;

	public override void OnInit()
	{
		base.OnInit();
		_panelResubEvent = new EventDelegate();
		_panelResubEvent.eventName = "UnsubPanelResubButton: Click";
		_panelResubEvent.callback = OnResubClick;
		EventReceiver.RegisterEvent(_panelResubEvent);
		_panelCloseEvent = new EventDelegate();
		_panelCloseEvent.eventName = "CloseUnsubWarning: Click";
		_panelCloseEvent.callback = OnClosePanel;
		EventReceiver.RegisterEvent(_panelCloseEvent);
		_headerText = owner.FindWidget("Text Header", true) as UITextArea;
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		base.OnUpdate(dimensionsChanged);
		if (!_panelAlreadyShown && ShouldShow())
		{
			_panelAlreadyShown = true;
			owner.visible = true;
			// The header's own text serves as the format string: "{0} days left" with 3 becomes "3
			// days left". Because _panelAlreadyShown is set, the placeholder is only filled once.
			_headerText.text = string.Format(_headerText.text, EStoreManager.Instance.DaysBeforeExpiry);
		}
	}

	private bool ShouldShow()
	{
		return !owner.visible && EStoreManager.Instance.ShouldShowUnsubPanel();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		EventReceiver.UnregisterEvent(_panelResubEvent);
		EventReceiver.UnregisterEvent(_panelCloseEvent);
	}

	private void OnResubClick(object param)
	{
		OnClosePanel(param);
		EStoreLaunchUIManager.Instance.Start(string.Empty, string.Empty, string.Empty);
	}

	private void OnClosePanel(object param)
	{
		owner.visible = false;
		DestroySelf();
	}
}
