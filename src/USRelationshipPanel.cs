/*
 * Drives a relationship panel that slides in and out on an event named by the Event node. OnInit
 * stores the singleton, registers handlers for window-opened clicks and for tween-in completion,
 * and puts the parent frame at the front; OnDestroy undoes all three. TogglePanelVisible either
 * opens the panel, minimising the dock, hiding the portrait, closing other windows and showing the
 * RP tracker HUD, or only marks it closing, and fires the event in both cases.
 */
using System;
using UnityEngine;

public class USRelationshipPanel : UIScript
{
	private static USRelationshipPanel _instance;
	private string _event;
	private bool _onScreen;
	private bool _closing;
	private EventDelegate _windowOpenedEvent;
	private EventDelegate _panelTweenInCompleteEvent;
	private UIFrame _parent;

	public static USRelationshipPanel Instance
	{
		get{ return _instance; }
	}

	public bool PanelVisible
	{
		get{ return _onScreen; }
	}

	public bool PanelClosing
	{
		get{ return _closing; }
	}

	public override void OnInit ()
	{
		_instance = this;

		_windowOpenedEvent = new EventDelegate ();
		_windowOpenedEvent.eventName = "WindowOpened: Click";
		_windowOpenedEvent.callback = OnWindowOpened;
		_windowOpenedEvent.param = null;
		EventReceiver.RegisterEvent(_windowOpenedEvent);

		_panelTweenInCompleteEvent = new EventDelegate ();
		_panelTweenInCompleteEvent.eventName = "RelationshipTweenInComplete";
		_panelTweenInCompleteEvent.callback = OnRelationshipTweenInComplete;
		_panelTweenInCompleteEvent.param = null;
		EventReceiver.RegisterEvent(_panelTweenInCompleteEvent);		

		_parent = owner.parent as UIFrame;
		UIManager.Instance.InsertFrontFrameAt(_parent, 0);
	}

	public override void OnDestroy ()
	{
		_instance = null;

		EventReceiver.UnregisterEvent (_windowOpenedEvent);
		EventReceiver.UnregisterEvent (_panelTweenInCompleteEvent);

		UIManager.Instance.RemoveFrontFrame (_parent);
	}

	private void OnRelationshipTweenInComplete(object param)
	{
		if(_onScreen)
		{
			// The dock is restored only if HUDManager did not handle an interaction.
			if(!HUDManager.Instance.HandleInteraction())
			{
				USUserToggleDock.RestoreDock();
			}
			USUserTogglePortrait.RestorePortrait ();

			SoundManager.Instance.LoadAudioClip ("dock_up.mp3", OnAudioLoaded);
			HUDManager.Instance.ToggleRPTrackerHUD (false);

			_onScreen = false;
			_closing = false;
		}
		// RPTweenDone is sent and the frame destroyed even when the panel was not on screen.
		NotificationService<bool>.Notify ("RPTweenDone", true);
		Destroy ();
	}

	public void Destroy()
	{
		UIWidget frame = owner;
		// Walks up from the owner to the nearest UIFrame. The UI root frame itself is never
		// destroyed.
		while (!(frame is UIFrame)) {
			if (frame.parent != null) {
				frame = frame.parent;
			}
		}
		
		if (frame != UIManager.Instance.root) {
			frame.DestroySelf ();
		}
	}
		
	private void OnWindowOpened(object param)
	{
		if(!_onScreen)
			return;
		string eventName = param as string;
		// A window-opened event with no name, or with any name other than this panel's owner,
		// closes the panel; the panel's own open event is ignored.
		if(eventName == null || (eventName != null && !eventName.Equals(owner.name)))
		{
			SoundManager.Instance.LoadAudioClip ("dock_up.mp3", OnAudioLoaded);
			_onScreen = false;
			_closing = false;
			HUDManager.Instance.ToggleRPTrackerHUD (false);

			Destroy ();
		}
	}

	public void TogglePanelVisible()
	{
		TogglePanelVisible (false);
	}

	public void TogglePanelVisible(bool immediate)
	{
		owner.BringToFront();
		if(!_onScreen)
		{
			USUserToggleDock.MinimizeDock();
			USUserTogglePortrait.HidePortrait ();
			WindowManager.Instance.CloseOthers(owner.name, "HUDIconGroup");

			SoundManager.Instance.LoadAudioClip("dock_down.mp3", OnAudioLoaded);

			_onScreen = true;
			HUDManager.Instance.ToggleRPTrackerHUD (true);
			EventReceiver.TriggerEvent(_event, null);
		}
		else
		{
			// Closing only sets the flag and fires the event. The on-screen state is reset later,
			// when OnRelationshipTweenInComplete runs.
			_closing = true;
			EventReceiver.TriggerEvent(_event, null);
		}
	}

	private void OnAudioLoaded(string path, object asset, object param)
	{
		SoundManager.Instance.Play((AudioClip)asset, SoundManager.VolumeSource.Sounds, false);
	}
	
	public override void OnSerializeFrom (TreeNode node)
	{
		if(node.TagIs("Event"))
		{
			_event = node.AsString();
		}
	}

}
