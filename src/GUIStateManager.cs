/*
 * Holds one global current UI state and, for each state, a table of widget names with the actions
 * to run on them. Setting currentState first runs the old state's actions with activate false,
 * then the new state's actions with activate true. It then stores the new state and raises
 * StatusChanged with the old and new values.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Singleton class for managing switching between different states. Will show or hide the widgets supplied for each state.
/// </summary>
public class GUIStateManager{
	public delegate void OnStatusChange(State pOld, State pNew);
	public enum Action{ChangeVisibility, Click, Event, Custom, ChangeValue, Move}
	public enum State {Main, TaskRecruit, Task, TaskBubble, DressSwitchAvatar};
	
	public static readonly GUIStateManager Instance = new GUIStateManager();
	
	public event OnStatusChange StatusChanged;		
	
	/// <summary>
	/// Starts at Main, the first enum value, whose table is empty.
	/// </summary>
	State				mCurrentState;
	
	/// <summary>
	/// TaskRecruit and TaskBubble are missing from this table, so they can never become current.
	/// Entering Task shows JobFrame_Layout, moves three top-left HUD items 75 units right and fills
	/// the job texts. Leaving Task hides the frame, TimerText and BeginTask and moves the HUD items
	/// back; the text resets are skipped on exit because ChangeValue acts only on entry.
	/// </summary>
	private Dictionary<State, Dictionary<UIName, GUIStateAction[]> > stateWidgets = new Dictionary<State, Dictionary<UIName, GUIStateAction[]> >(){
				{State.Main, new Dictionary<UIName, GUIStateAction[]>()
				},
				{State.Task, new Dictionary<UIName, GUIStateAction[]>(){
					{new UIName("root uiwidget JobFrame_Layout"), new GUIStateAction[]{new GUIStateAction(Action.ChangeVisibility)}},
					{new UIName(new List<string>(){"root uiwidget HUD_Layout", "TopLeftButtons", "AW Currency"}), new GUIStateAction[]{new GUIStateAction(Action.Move, new Vector2(75, 0))}},
					{new UIName(new List<string>(){"root uiwidget HUD_Layout", "TopLeftButtons", "Money"}), new GUIStateAction[]{new GUIStateAction(Action.Move, new Vector2(75, 0))}},
					{new UIName(new List<string>(){"root uiwidget HUD_Layout", "TopLeftButtons", "MoneyBarFrame"}), new GUIStateAction[]{new GUIStateAction(Action.Move, new Vector2(75, 0))}},
					{new UIName(new List<string>(){"root uiwidget JobFrame_Layout", "Collected{#}"}), new GUIStateAction[]{new GUIStateAction(Action.ChangeValue, "0", false)}},
					{new UIName(new List<string>(){"root uiwidget JobFrame_Layout", "TimerText"}), new GUIStateAction[]{new GUIStateAction(Action.ChangeValue, "0", false), new GUIStateAction(Action.ChangeVisibility, true, false)}},
					{new UIName(new List<string>(){"root uiwidget JobFrame_Layout", "TaskPercentage"}), new GUIStateAction[]{new GUIStateAction(Action.ChangeValue, "0", false)}},
					{new UIName(new List<string>(){"root uiwidget JobFrame_Layout", "UserScoreText"}), new GUIStateAction[]{new GUIStateAction(Action.ChangeValue, "0", false)}},
					{new UIName(new List<string>(){"root uiwidget JobFrame_Layout", "TaskTitleText"}), new GUIStateAction[]{new GUIStateAction(Action.ChangeValue, string.Empty, false)}},
					{new UIName(new List<string>(){"root uiwidget JobFrame_Layout", "BeginTask"}), new GUIStateAction[]{new GUIStateAction(Action.ChangeVisibility, true, false)}}
				}},				
				{State.DressSwitchAvatar, new Dictionary<UIName, GUIStateAction[]>()
				}								
		};

    public State currentState
    {
        get{ return this.mCurrentState; }
        set{
			// Setting the same state again, or a state not in the table, is ignored and raises no
			// event.
			if(this.mCurrentState == value){
				return;	
			}
			if(this.stateWidgets.ContainsKey(value) == false){
				return;	
			}
            // The old state's actions are undone before the new state's actions apply, and
            // mCurrentState still holds the old value while both run.
            this.SetStateVisibility(this.mCurrentState, false);
			this.SetStateVisibility(value, true);
			State oldState = this.mCurrentState;			
			this.mCurrentState = value;
			
			if(this.StatusChanged != null){
				this.StatusChanged(oldState, value);	
			}
        }
    }
		
	private void SetStateVisibility(State state, bool activate){
		if(this.stateWidgets.ContainsKey(state) == false){
			return;
		}
		foreach(KeyValuePair<UIName, GUIStateAction[] > pair in stateWidgets[state]){
			// Names that resolve to no widget are skipped, so their actions do not run on this
			// transition.
			List<UIWidget> widets = pair.Key.FindWidget();
			if(widets == null || widets.Count <= 0){
				continue;	
			}
			GUIStateAction[] actions = pair.Value;
			// Actions run from the end of each array, so in Task, TimerText gets its visibility
			// change before its text change.
			for(int i=actions.Length-1;i>=0;--i){
				actions[i].Execute(widets, activate);
			}
		}			
	}
}
