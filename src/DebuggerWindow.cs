/*
 * Shows the Debugger log as a scrollable text panel inside the UI framework. UpdateWindow toggles
 * the window. Opening forces the UI root visible, brings the window to the front and requests the
 * skin; the skin callback, OnSkinLoaded, builds the clear and close buttons and the two sliders.
 * Closing restores the root's earlier visibility. OnFill turns log entries into text rows, newest
 * first, using the vertical slider to pick the starting entry and the horizontal slider to cut
 * characters off the left.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebuggerWindow : UIWindow
{
	private UISlider mSlider;
	private UISlider mHorizSlider;
	/// <summary>
	/// UI root visibility captured when the window opens and restored when it closes.
	/// </summary>
	private bool mIsUIRootVisible = true;
	
	public DebuggerWindow() {}
	
	/// <summary>
	/// Slider moves only mark the window dirty, so OnFill runs again with the new slider value.
	/// </summary>
	void OnSliderValue (UIWidget widget)	{ SetDirty(); }
	void OnHorizSliderValue (UIWidget widget) { SetDirty(); }
	
	protected override void OnInit ()
	{
		region.SetRight (0f, 400f);
		name = "Debugger";
		text = "Debugger";
		titlebarHeight = 40f;
		serializable = false;
		resizable = true;
		visible = false;
		mTitle.AddScript<USFPS>();
	}
	
	public void UpdateWindow()
	{		
		// Left and right both use anchor 0, with offsets 400 apart, so the window is 400 wide
		// starting at the left padding.
		region.SetLeft( 0, UIManager.Instance.padding.x);
		region.SetTop( 0, UIManager.Instance.padding.y);
		region.SetRight( 0, UIManager.Instance.padding.x + 400);
		region.SetBottom( 1f, UIManager.Instance.padding.w);
		
		if ( !visible) 
		{
			mIsUIRootVisible = UIManager.Instance.root.visible;
			UIManager.Instance.root.visible = true;
			AddScript<USFadeIn>();
			UIManager.Instance.InsertFrontFrameAt(this, 0);
			// Buttons and sliders are created only in OnSkinLoaded, so until the skin arrives the
			// sliders are null and OnFill draws only the base content.
			UIManager.Instance.GetSkin("UI/Skins/Neon.txt", true, OnSkinLoaded);
		}
		else
		{
			UIManager.Instance.root.visible = mIsUIRootVisible;
			AddScript<USFadeOutAndDestroy>();
		}
	}
	
	void OnSkinLoaded(UISkin debuggerSkin)
	{
		skin = debuggerSkin;
		font = UIManager.Instance.GetFont("FONT 14 Ganz AW Book");
		mBackground.alpha = 0.7f;
		UIButton clearBtn = AddWidget<UIButton>("Debugger Clear Button");
		clearBtn.region.SetTop( 0, -titlebarHeight);
		clearBtn.region.SetBottom( 0, 0f);
		clearBtn.region.SetLeft( 0, 0f);
		clearBtn.region.SetRight( 0, 60f);
		clearBtn.text = "Clear";
		clearBtn.skin = skin;
		clearBtn.font = font;
		clearBtn.backColor = Color.yellow;
		clearBtn.textColor = new Color(1,0.5f,0.5f);
		clearBtn.AddScript<USEventListener>().onMouseClick = ClearLog;
		
		UIButton closeBtn = AddWidget<UIButton>("Debugger Close Button");
		closeBtn.region.SetTop( 0, -titlebarHeight);
		closeBtn.region.SetBottom( 0, 0f);
		closeBtn.region.SetLeft( 1, -titlebarHeight);
		closeBtn.text = "X";
		closeBtn.skin = skin;
		closeBtn.font = font;
		closeBtn.backColor = Color.red;
		closeBtn.textColor = new Color(1,0.5f,0.5f);
		closeBtn.AddScript<USCloseButton>();
		
		mSlider = AddWidget<UISlider>("Debugger Vertical Slider");
		mSlider.region.right.Set( 0, 20);
		mSlider.region.bottom.Set( 1f, -20f);
		mSlider.skin = skin;
		USEventListener sliderListener = mSlider.AddScript<USEventListener>();
		sliderListener.onValueChange = OnSliderValue;
		
		mHorizSlider = AddWidget<UISlider>("Debugger Horizontal Slider");		
		mHorizSlider.region.left.Set(0, 20);
		mHorizSlider.region.top.Set(1f, -20f);
		mHorizSlider.region.bottom.Set(1f, 0f);
		mHorizSlider.skin = skin;
		USEventListener horizSliderListener = mHorizSlider.AddScript<USEventListener>();
		horizSliderListener.onValueChange = OnHorizSliderValue;
	}
	
	/// <summary>
	/// Empties the shared log list and marks the window dirty so the cleared log is drawn.
	/// </summary>
	void ClearLog (UIWidget widget, KeyCode key, Vector2 pos)	{ Debugger.Instance.list.Clear(); SetDirty(); }	
	
	public override bool OnMouseButton (KeyCode key, Vector2 pos, bool isDown)
	{
		// A left-button press on the visible window brings it to the front; the event is still
		// passed on to the base class.
		if (visible && key == KeyCode.Mouse0 && isDown)
		{
			UIManager.Instance.InsertFrontFrameAt(this, 0);
		}
		return base.OnMouseButton (key, pos, isDown);
	}
		
	public override void OnFill (int currentLayer, UIFont givenFont, List<UITextQueue.Entry> entries)
	{
		// The base class is given the window's own font, not givenFont.
		base.OnFill(currentLayer, font, entries);
		
		// Hack: Everything is completely off if you move this window before the sliders get made
		if (mHorizSlider == null || mSlider == null) return;
		
		if (currentLayer == layer && font != null && givenFont == font)
		{
			float y = subRegion.rect.yMax - 23f;
			
			// First calculate the longest string
			int width = 0;
			// The pixel width of the longest entry sets the range of the horizontal scroll.
			foreach (Debugger.Entry ent in Debugger.Instance.list) width = Mathf.Max (width, font.GetSize (ent.text, 0, ent.text.Length));
			
			int xOffset = (int)(width * mHorizSlider.value);
			
			// Example: 200 entries with the vertical slider at 0.25 gives count 150, so drawing
			// starts at entry 149 and moves to older entries; with the slider at 1, nothing is
			// drawn.
			int count = (int) (Debugger.Instance.list.Count * (1-mSlider.value));
			
			while (count > 0)
			{
				Debugger.Entry ent = Debugger.Instance.list[--count];
				string s = string.Empty;
				bool do_break = false;
				
				for (int j = 0; j < ent.text.Length && !do_break; j++)
				{
					// Keeps the text from the first character whose preceding prefix is at least
					// xOffset wide. At offset 0 the whole line stays; a line too short to reach
					// the offset becomes empty but still takes a row.
					if (font.GetSize(ent.text, 0, j) >= xOffset) { s = ent.text.Substring(j); do_break = true; }
				}
				
				UITextQueue.Entry e = new UITextQueue.Entry();
				e.text = s;
				e.alignment = TextAnchor.MiddleLeft;
				e.shadow = false;
				e.textColor = ent.color;
				// Text alpha follows the region's calculated alpha, so rows fade along with the
				// window.
				e.textColor.a = region.calculatedAlpha;
				e.shadowColor = Color.black;
				e.shadowColor.a = region.calculatedAlpha;
				e.rect = subRegion.rect;
				e.rect.yMax = y;
				// Each row is font.size tall and is placed one step further from yMax, starting 23
				// units in.
				e.rect.yMin = y = y - font.size;
				e.rect.xMin = mSlider.region.rect.xMax + 3f;
				e.rect.xMax = subRegion.rect.xMax - 3f;				
				entries.Add(e);
				
				// Stops once another row would no longer fit within font.size of yMin.
				if (y < subRegion.rect.yMin + font.size) break;
			}
		}
	}
}
