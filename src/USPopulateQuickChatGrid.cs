/*
 * Builds the quick-chat menu: seven localized phrases become clickable grid rows with alternating
 * backgrounds, each carrying a USQuickChat script that sends its phrase. When the grid is
 * populated, the QuickChat frame slides up by 250 over 1.2 seconds, and only after that slide
 * finishes is its green close button wired. Clicking that button slides the frame down by 250 and
 * then destroys the enclosing layout frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class USPopulateQuickChatGrid : USPopulateGrid
{
    private UIWidget mRootParent;
    private UIButton mCloseButton;
    
    List<string> phrases = new List<string>();

	protected override void OnFinishedLoading(System.Object param)
	{
		// Add "quick phrases"
        phrases.Add(Localization.Instance.Get("LOC_Quick_Chat1"));
        phrases.Add(Localization.Instance.Get("LOC_Quick_Chat2"));
        phrases.Add(Localization.Instance.Get("LOC_Quick_Chat3"));
        phrases.Add(Localization.Instance.Get("LOC_Quick_Chat4"));
        phrases.Add(Localization.Instance.Get("LOC_Quick_Chat5"));
        phrases.Add(Localization.Instance.Get("LOC_Quick_Chat6"));
        phrases.Add(Localization.Instance.Get("LOC_Quick_Chat7"));
		
        mRootParent = owner.FindParentWidget("QuickChat");
        if (mRootParent != null)
        {
            // PopulateGrid and the close handler both fetch this tween script back from
            // mRootParent.
            USTweenMultiFrames tween = mRootParent.AddScript<USTweenMultiFrames>();
            tween.tweenEdge.Set(15);
        }
        
		// Populate
		InitGrid();
	}
	
	protected override void PopulateGrid()
	{
        bool alt = false;
		foreach (string phrase in phrases)
		{			
			UIWidget item = mGrid.AddWidget<UIWidget>("Grid Item", false);
			item.SerializeFrom(mGrid.gridItemTemplate);
			
			// find the item pic
			UISubPicture itemPic = (item.FindWidget("QuickChatItem")) as UISubPicture;
			if (itemPic == null)
			{
				Debugger.LogError("Could not find ChatItem widget!");
			}
			else
			{
                // Every second row (2nd, 4th, 6th) gets the Panel MenuRow face; the other rows
                // keep the template's face.
                if (alt)
                {
                    itemPic.SetFace("Panel MenuRow", false);
                    alt = false;
                }
                else
                {
                    alt = true;
                }
                itemPic.AddScript<USDestroyFrameParent>();
				itemPic.AddScript<USQuickChat>();
			}
			
			// find the chat text and set it
			UITextArea text = (item.FindWidget("QuickChatText")) as UITextArea;
			if (text == null)
            {
                Debug.LogWarning("Could not find Chat text!");
            }
			else
            {
			    text.text = phrase;
            }
		}
		
        USTweenMultiFrames slider = mRootParent.GetScript<USTweenMultiFrames>();
        slider.Start(new Vector2(0, 0), new Vector2(0, 250), 1.2f, TweenInterpolation.BackEaseOut, 0.0f,
            () => {
            // The close button is found along a fixed widget path under QuickChat, once the
            // slide-in has finished.
            mCloseButton = ((owner.FindParentWidget("QuickChat")).FindWidget("Window").FindWidget("Panel Button").FindWidget("Button Area").FindWidget("Green Button")) as UIButton;
            mCloseButton.AddScript<USEventListener>().onMouseClick = onButtonClickCB;
            slider.previousPos = new Vector2(0, 0);
            });        
    }

    public void onButtonClickCB(UIWidget widget, KeyCode key, Vector2 pos)
    {
        USTweenMultiFrames slider = mRootParent.GetScript<USTweenMultiFrames>();
        slider.Start(new Vector2(0, 0), new Vector2(0, -250), 1.2f, TweenInterpolation.BackEaseIn, 0.0f,
            () => { 
            UIWidget widgetParent = owner;
            // Climbs from the owner to the nearest UIFrame whose name contains root or Layout;
            // that frame is destroyed unless it is the UI root.
            while(!(widgetParent is UIFrame) || !(widgetParent.name.Contains("root") || widgetParent.name.Contains("Layout")))
            {
                if (widgetParent.parent != null)
                widgetParent = widgetParent.parent;
            }
            
            if (widgetParent != UIManager.Instance.root)
            {
                widgetParent.DestroySelf();
            }
            slider.previousPos = new Vector2(0, 0);
            });
    }
}
