using UnityEngine;

/// <summary>
/// Script of the intro's tutorial panel, hidden when the intro moves on to its next object.
/// </summary>
public class USIntroTutorial : UIScript
{
	private static USIntroTutorial mInstance;

	public static USIntroTutorial Instance
	{
		get { return mInstance; }
	}

	public override void OnInit()
	{
		mInstance = this;
	}

	public override void OnDestroy()
	{
		if (mInstance == this)
		{
			mInstance = null;
		}
	}

	public void MakeInvisible()
	{
		owner.visible = false;
	}
}
