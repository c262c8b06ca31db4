/*
 * Button label script driven by a static flag shared by every instance; QAToolsMenu toggles the
 * flag.
 */
using UnityEngine;

public class QAUSEnterBuildingButton : UIScript
{
	private UIButton mOwner;

	private static bool mPressed = false;

	public static bool pressed
	{
		get
		{
			return mPressed;
		}
		set
		{
			mPressed = value;
		}
	}

	public override void OnInit()
	{
		if (owner is UIButton)
		{
			mOwner = (UIButton)owner;
		}
		else
		{
			DestroySelf();
		}
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		if (mOwner != null)
		{
			// The label reads "Disable Enter Building" while the flag is false and "Enable Enter
			// Building" while it is true.
			mOwner.text = ((!pressed) ? "Disable Enter Building" : "Enable Enter Building");
		}
	}
}
