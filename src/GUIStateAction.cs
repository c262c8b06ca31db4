/*
 * Describes one change applied to UI widgets when a GUIStateManager state is entered (activate
 * true) or left (activate false). The action kind is fixed at construction, along with an optional
 * parameter whose expected type depends on that kind. Subclasses override the single-widget
 * Execute to supply Custom behaviour.
 */
using System.Collections.Generic;

public class GUIStateAction
{		
	public readonly GUIStateManager.Action action;
	public readonly object parameter;
	public bool		actionOnDeactivate = true;
	
	public GUIStateAction(GUIStateManager.Action pAction) : this(pAction, null){}
	
	public GUIStateAction(GUIStateManager.Action pAction, object pParameter) : this(pAction, pParameter, true){}
	
	public GUIStateAction(GUIStateManager.Action pAction, bool pActionOnDeactivate) : this(pAction, null, pActionOnDeactivate){}
	
	public GUIStateAction(GUIStateManager.Action pAction, object pParameter, bool pActionOnDeactivate)
	{
		this.action = pAction;
		this.parameter = pParameter;
		this.actionOnDeactivate = pActionOnDeactivate;
	}
	
	public void Execute(List<UIWidget> wdgts, bool activate)
	{
		for(int i=wdgts.Count-1;i>=0; --i){
			this.Execute(wdgts[i], activate);
		}
	}
	
	public virtual void Execute(UIWidget wdgt, bool activate)
	{
		// With a bool parameter, entering sets visibility to that value and leaving sets its
		// inverse. Without one, entering shows the widget and leaving hides it.
		if(this.action == GUIStateManager.Action.ChangeVisibility){
			if(activate){
				wdgt.visible = this.parameter is bool ? (bool)this.parameter : true;	
			}else{
				wdgt.visible = !(this.parameter is bool ? (bool)this.parameter : true);
			}				
		}else if(this.action == GUIStateManager.Action.Click){
			// Click fires on both entry and exit.
			wdgt.OnMouseClick(UnityEngine.KeyCode.Mouse0, UnityEngine.Vector2.zero);
		}
		else if(this.action == GUIStateManager.Action.Move){
			// Entering adds the Vector2 offset and leaving subtracts it, so an offset of (75, 0)
			// shifts a widget 75 right inside the state and back on exit.
			if(activate){
				wdgt.position += ((UnityEngine.Vector2)this.parameter);
			}else{
				wdgt.position -= ((UnityEngine.Vector2)this.parameter);
			}
		}else if(this.action == GUIStateManager.Action.Event){
			// Expects a string array: the first name is triggered on entry and the second on exit.
			string[] eventNames = this.parameter as string[];
			if(eventNames == null){
				return;
			}
			EventReceiver.TriggerEvent(activate ? eventNames[0] : eventNames[1], null);
		}
		else if(this.action == GUIStateManager.Action.ChangeValue){
			// Applied only on entry, and only to a UITextArea with a string parameter; any other
			// case returns without a change.
			if(activate == false){
				return;
			}
			
			string value = this.parameter as string;
			UITextArea textArea = wdgt as UITextArea;
			
			if(value == null){
				return;	
			}
			
			if(textArea == null){
				return;	
			}
			
			textArea.text = value;					
		}
	}
}
