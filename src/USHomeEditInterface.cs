/// <summary>
/// The home editing panel of the HUD. IsVisible shows or hides it, and is remembered for a
/// panel loaded later; it shows only while the builder edits (the HUD's restores ask for it in
/// play too).
/// </summary>

public class USHomeEditInterface : UIScript
{
	static USHomeEditInterface mInstance;
	static bool mVisible = false;

	public static bool IsVisible
	{
		get { return mVisible; }
		set
		{
			mVisible = value && BuilderOptions.Instance.builderState is BuilderYardEditMode;
			if (mInstance != null && mInstance.owner != null) mInstance.owner.visible = mVisible;
		}
	}

	public override void OnInit()
	{
		mInstance = this;
	}

	public override void OnPostInit(UIWidget widget)
	{
		owner.visible = mVisible;
	}

	public override void OnDestroy()
	{
		if (mInstance == this) mInstance = null;
	}
}
