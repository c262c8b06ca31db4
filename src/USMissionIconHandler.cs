/*
 * Hover and click behaviour for one mission icon. OnInit caches the title, body, image and NPC
 * image widgets of the Missions HUD. Hovering fills them from the MissionController entry for
 * missionOID, and leaving empties the texts and hides the pictures. A click moves that mission to
 * the front and shows it.
 */
using UnityEngine;

public class USMissionIconHandler : UIScript
{
    private UITextArea mTitleWidget;
    private UITextArea mDetailsWidget;
    private UIPicture mImageWidget;
    private UIPicture mNpcImageWidget;

    private GSFOID mMissionOID;
    public GSFOID missionOID
    {
        get
        {
            return mMissionOID;
        }
        set
        {
            mMissionOID = value;
        }
    }

    /// <summary>
    /// If the Missions HUD is not found, all four widgets stay null and hovering changes nothing.
    /// </summary>
    public override void OnInit()
    {
        UIWidget hud = UIManager.Instance.root.FindWidget("Missions");
        
        if (hud != null)
        {
            mTitleWidget = hud.FindWidget("Header Text") as UITextArea;
            mDetailsWidget = hud.FindWidget("Body Text") as UITextArea;
            mImageWidget = hud.FindWidget("Image") as UIPicture;
            mNpcImageWidget = hud.FindWidget("NPC Image") as UIPicture;
        }
    }

    public override void OnHover(bool isOverWidget)
    {
        if (isOverWidget)
        {
            if (mTitleWidget != null)
            {
                mTitleWidget.text = MissionController.Instance.missions[mMissionOID].titleText;
            }

            if (mDetailsWidget != null)
            {
                mDetailsWidget.text = MissionController.Instance.missions[mMissionOID].bodyText;
            }

            // An empty npcName shows the mission's own image; any other name shows an NPC portrait
            // instead and hides the image. For example, npcName Guard loads
            // UI/Skins/NPC_Portraits/NPC_Guard.png.
            if (MissionController.Instance.missions[mMissionOID].npcName == string.Empty)
            {
                if (mImageWidget != null)
                {
                    mImageWidget.visible = true;
                    mImageWidget.LoadTexture(MissionController.Instance.missions[mMissionOID].image);
                }

                if (mNpcImageWidget != null)
                {
                    mNpcImageWidget.visible = false;
                }
            }
            else
            {
                if (mImageWidget != null)
                {
                    mImageWidget.visible = false;
                }

                if (mNpcImageWidget != null)
                {
                    mNpcImageWidget.visible = true;
                    mNpcImageWidget.LoadTexture("UI/Skins/NPC_Portraits/NPC_" + MissionController.Instance.missions[mMissionOID].npcName + ".png");
                }
            }
        }
        else
        {
            // Leaving the icon blanks both texts and hides both pictures, whichever one was shown.
            if (mTitleWidget != null)
            {
                mTitleWidget.text = string.Empty;
            }

            if (mDetailsWidget != null)
            {
                mDetailsWidget.text = string.Empty;
            }

            if (mImageWidget != null)
            {
                mImageWidget.visible = false;
            }

            if (mNpcImageWidget != null)
            {
                mNpcImageWidget.visible = false;
            }
        }
    }

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        // The mission is moved to the front of the controller's order before it is shown.
        MissionController.Instance.MoveToFront(mMissionOID);
		MissionController.Instance.ShowMission(mMissionOID);
    }
}
