/*
 * Keeps a static reference to the first instance that initializes and makes that instance's widget
 * visible. Later instances leave both the reference and their own widget alone. The reference is
 * cleared only when that first instance is destroyed.
 */
using UnityEngine;

public class USToggleInterface : UIScript
{
    private static USToggleInterface mInstance = null;
	
	public static USToggleInterface Instance
	{
		get
		{
			return mInstance;
		}
	}

    public USToggleInterface()
    {
        
    }
    public override void OnInit()
    {
        if (mInstance != null)
        {
            return;
        }
        mInstance = this;
        owner.visible = true;
    }

    public override void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }
}
