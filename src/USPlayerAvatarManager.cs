/*
 * UI script that keeps a static instance and, on each UI update, finds the "Portrait Camera"
 * object and copies this widget's region rect into its PlayerAvatarCam.pixelRect. It writes a zero
 * rect when the grandparent widget is hidden.
 */
using UnityEngine;

public class USPlayerAvatarManager : UIScript 
{
	private static USPlayerAvatarManager mInstance = null;
	public static USPlayerAvatarManager Instance
    {
		get { return mInstance; }
	}
	
	GameObject portraitCam;
	
	PlayerAvatarCam pac;

    public bool isOffscreen
    {
        // The widget counts as offscreen when its right edge is at or left of zero.
        get { return (owner.region.calculatedRight <= 0); }
    }
	
	public override void OnInit()
	{
		// The last script initialised becomes the instance, and OnDestroy clears it only if it is
		// still this one.
		mInstance = this;
	}
	
	public override void OnDestroy()
	{
		if( this == mInstance )
		{
			mInstance = null;
		}
	}
	
	public override void OnUpdate(bool dimensionsChanged)
	{
		DestroySelf();
		
		//Workaround to store new pixel area in the Camera script everytime
		//UI is updated
		
		if( portraitCam == null )
			portraitCam = GameObject.Find("Portrait Camera");
		
		if( portraitCam == null )
			return;

		pac = portraitCam.GetComponent<PlayerAvatarCam>();

        if (owner.parent.parent.visible)
        {
            Rect r = new Rect(owner.region.rect);
            pac.pixelRect = r;

        }
        else
        {
            pac.pixelRect = new Rect(0, 0, 0, 0);
        }
	}
}
