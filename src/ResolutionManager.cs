using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screen settings: the list of resolutions the settings window offers ("WIDTHxHEIGHT"), the
/// chosen one, full screen and the player-name display. Once the UI has seen the screen change in a
/// frame, "ResizeDone" is sent at the end of that frame.
/// </summary>
public class ResolutionManager
{
	public static readonly ResolutionManager Instance	= new ResolutionManager();

	private const int DEFAULT_WIDTH					= 1024;
	private const int DEFAULT_HEIGHT				= 768;

	public List<string> resolutions					= new List<string>();
	public int currentResolution					= -1;
	public bool isFullScreen						= false;
	public bool playerNames							= true;

	/// <summary>
	/// Set by the UI when it has laid itself out for a new screen size.
	/// </summary>
	public bool UIUpdated							= false;

	public ResolutionManager()
	{
	}

	/// <summary>
	/// The window sizes offered, of which those that fit the display are listed.
	/// </summary>
	private static readonly int[,] mSizes = {
		{ 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 800 }, { 1280, 1024 },
		{ 1366, 768 }, { 1440, 900 }, { 1600, 900 }, { 1680, 1050 }, { 1920, 1080 }
	};

	/// <summary>
	/// Fills the resolution list with the sizes that fit the display.
	/// </summary>
	public void Start()
	{
		resolutions.Clear();
		int maxWidth = Screen.currentResolution.width;
		int maxHeight = Screen.currentResolution.height;
		for (int i = 0; i < mSizes.GetLength(0); ++i)
		{
			if (maxWidth <= 0 || (mSizes[i, 0] <= maxWidth && mSizes[i, 1] <= maxHeight))
			{
				resolutions.Add(mSizes[i, 0] + "x" + mSizes[i, 1]);
			}
		}
		currentResolution = resolutions.IndexOf(Screen.width + "x" + Screen.height);
	}

	/// <summary>
	/// Runs at the end of each frame.
	/// </summary>
	public void Stop()
	{
		if (UIUpdated)
		{
			UIUpdated = false;
			currentResolution = resolutions.IndexOf(Screen.width + "x" + Screen.height);
			NotificationService<bool>.Notify("ResizeDone", true);
		}
	}

	public void SetResolution()
	{
		SetResolution(true);
	}

	/// <summary>
	/// Applies the saved size; full screen only when allowed and chosen.
	/// </summary>
	public void SetResolution(bool allowFullScreen)
	{
		int width = DEFAULT_WIDTH;
		int height = DEFAULT_HEIGHT;
		OptionsLoader.Options options = OptionsLoader.Instance.options;
		if (options != null && options.AllGameOptions != null && options.AllGameOptions.resWidth > 0 && options.AllGameOptions.resHeight > 0)
		{
			width = options.AllGameOptions.resWidth;
			height = options.AllGameOptions.resHeight;
		}
		Screen.SetResolution(width, height, allowFullScreen && isFullScreen);
		currentResolution = resolutions.IndexOf(width + "x" + height);
	}

	public void ToggleFullScreen()
	{
		isFullScreen = !isFullScreen;
		OptionsLoader.Options options = OptionsLoader.Instance.options;
		if (options != null && options.AllGameOptions != null)
		{
			options.AllGameOptions.isFullScreen = isFullScreen ? 1 : 0;
		}
		SetResolution(true);
	}
}
