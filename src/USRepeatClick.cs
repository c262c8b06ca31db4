/*
 * While the left mouse button pressed on the owner stays down, each update sends the owner another
 * click, so holding the button repeats the click.
 */
using UnityEngine;

public class USRepeatClick : UIScript 
{
	bool sendClick;
	public override void OnUpdate (bool dimensionsChanged)
	{
		if(sendClick && Mouse.Instance.IsButtonDown(KeyCode.Mouse0))
		{

			owner.OnMouseClick(KeyCode.Mouse0,Mouse.Instance.position);
		}
	}
	public override void OnMouseButton (KeyCode key, Vector2 pos, bool isDown)
	{
		if(key==KeyCode.Mouse0)
		{
			if(isDown)
			{
				sendClick=true;
			}
			else
			{
				sendClick=false;
			}
		}

	}
}
