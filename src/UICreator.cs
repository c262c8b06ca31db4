using UnityEngine;

/// <summary>
/// Puts the intro's instruction layout (read ahead by PreloadIntroAssets) on screen, once, and
/// takes it away again when the intro ends.
/// </summary>

public class UICreator : MonoBehaviour
{
	// Root frame the intro instructions layout creates
	const string cRootName = "root uiwidget Intro_Instructions_Layout";

	public void StartScript()
	{
		LoadUnique();
	}

	/// <summary>
	/// Create the intro layout unless it is already there.
	/// </summary>

	public static void LoadUnique()
	{
		if (UIManager.Instance == null || PreloadIntroAssets.introUI == null) return;

		if (UIManager.Instance.root.FindWidget(cRootName, false) == null)
			UIManager.Instance.SerializeFrom(PreloadIntroAssets.introUI);
	}

	public static void CleanUp()
	{
		if (UIManager.Instance == null) return;

		UIWidget widget = UIManager.Instance.root.FindWidget(cRootName, false);
		if (widget != null) widget.DestroySelf();
	}
}
