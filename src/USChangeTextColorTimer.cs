/*
 * Sets the owning text area's colour back to black once a timer named after the owner fires, then
 * detaches itself; if no such timer is found, nothing is scheduled.
 */
using UnityEngine;

public class USChangeTextColorTimer : UIScript
{
	private const int Seconds = 2;
	
	public override void OnInit()
	{
		
		TimerMessage timer = TimerMessage.Get(owner.name + "Timer");
		
		if(timer == null)
		{
			return;
		}
		
		timer.Initialize( ChangeColor, Seconds);
	}
	
	private void ChangeColor()
	{
		UITextArea textArea = owner as UITextArea;
		
		if (textArea == null)
		{
			return;
		}

		textArea.textColor = new Color(0f,0f,0f);
		owner.RemoveScript<USChangeTextColorTimer>();
	}
}
