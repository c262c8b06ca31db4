/*
 * Drives the animated XP and RP bars of the reward sequence. PreprocessMeters stores the player's
 * experience and an NPC relationship in static fields, then asks the user server for the current
 * level's experience range, which arrives later. Each new ProgressMeter copies the static values
 * for its type and hooks the shared "Meter" ProgressMesh to the matching bar widget. StartMeter
 * turns points into fractions to animate, and the mesh calls back LevelUp and SpinDone.
 */
using UnityEngine;

public class ProgressMeter
{
    /// <summary>
    /// Chooses the bar widget and the set of static values: XP is the player's experience, RP the
    /// NPC relationship.
    /// </summary>
    public enum RadialType
    {
        XP,
        RP
    }
    private GameObject meterInstance;
    private GameObject meter;
	/// <summary>
	/// Not set here; StartMeter adds it to startingPoints to find where the animation ends.
	/// </summary>
	public int pointsEarned;
    public int startingPoints;
    public int pointsMin;
    public int pointsMax;
    
    /// <summary>
    /// Filled by PreprocessMeters and copied by the constructor; XP min and max change only when
    /// the server reply arrives, so a meter built before it keeps the older range.
    /// </summary>
    public static int prevStartingPointsXP;
	public static int prevPointsMinXP;
	public static int prevPointsMaxXP;
	
	public static int prevStartingPointsRP;
	public static int prevPointsMinRP;
	public static int prevPointsMaxRP;

	/// <summary>
	/// Optional relationship that overrides the current task's NPC; PreprocessMeters clears it at
	/// the end, so it affects only one call.
	/// </summary>
	public static NPCManager.NPCRelationship mRelation;
    private static RenderTexture mMeterTextureSurface = null;
    public static RenderTexture MeterTextureSurface
    {
        get { return mMeterTextureSurface; }
        set { mMeterTextureSurface = value; }
    }
    private UISubPicture renderTexture;
	private RadialType type;
	
	public ProgressMeter( RadialType pType )
	{
		type = pType;
		if ( type == RadialType.RP )
		{
			startingPoints = prevStartingPointsRP;
			pointsMin = prevPointsMinRP;
			pointsMax = prevPointsMaxRP;
		}
		else
		{
			startingPoints = prevStartingPointsXP;
			pointsMin = prevPointsMinXP;
			pointsMax = prevPointsMaxXP;
	
		}
        CreateRender();
	}

	public static void PreprocessMeters()
	{
		// preprocess information
		NPCManager.NPCRelationship npcRelation = mRelation;
		// With neither a preset relationship nor a current task, the RP values keep what an
		// earlier call stored.
		if ( npcRelation == null && TaskController.Instance.currentTask != null )
		{
			npcRelation = TaskController.Instance.currentTask.NpcController.GetLevelPoints();
		}
		if ( npcRelation != null )
		{
			prevStartingPointsRP = npcRelation.points;
			prevPointsMinRP = npcRelation.min;
			prevPointsMaxRP = npcRelation.max;
		}
		
		// player level and experience points
		prevStartingPointsXP = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.EXPERIENCE);

		// A level below 1 is raised to 1, so level 0 still asks for level 1's range.
		short nextLevel = (short)Mathf.Max( PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.LEVEL), 1 );

		ClientManager.Instance.session.SendMessage( ServiceClass.UserServer, 
													213, 
													new GSFGetRequiredExperienceSvc.GSFRequest( nextLevel ),
	                                                PreprocessMetersHandler, 
	                                                OnPreprocessMetersErrorHandler);

		mRelation = null;
	}
	
	private static void PreprocessMetersHandler( GSFSession session, GSFResponseMessage message, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetRequiredExperienceSvc.GSFResponse response = message.Body as GSFGetRequiredExperienceSvc.GSFResponse;
		// Only meters constructed after this reply pick up the new range, because the constructor
		// copies the values.
		prevPointsMinXP = response.minExperience;
		prevPointsMaxXP = response.maxExperience;
	}
	
	private static void OnPreprocessMetersErrorHandler( GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext )
	{
		Debugger.LogError( GSFErrorMessageHelper.GetErrorResponseMessage(error) );
	}
	
    public void CreateRender()
    {
        // Every meter uses one scene object named "Meter" and its single ProgressMesh, so the
        // callbacks below are set on that same mesh.
        meter = GameObject.Find("Meter");
        if (meter == null)
        {
            meter = new GameObject("Meter");
            GameObject.DestroyImmediate(meter.GetComponent<MeshCollider>());
      
        }
        ProgressMesh progressMesh = meter.GetComponent<ProgressMesh>();
        if (progressMesh == null)
        {
            progressMesh = meter.AddComponent<ProgressMesh>();
            
        }
		if ( type == RadialType.XP )
		{
			renderTexture = UIManager.Instance.root.FindWidget(RewardSequenceObjectProgressMeter.mActualRoot).FindWidget("Experience Bar") as UISubPicture;
 			USResizableOwner resizableOwner = renderTexture.AddScript<USResizableOwner>();
 			progressMesh.SetSpinCallback(LevelUp,SpinDone,renderTexture,resizableOwner);
		}
		else
		{
			renderTexture = UIManager.Instance.root.FindWidget(RewardSequenceObjectProgressMeter.mActualRoot).FindWidget("Skills Bar") as UISubPicture;
 			// The RP bar reuses an owner script already on the widget and adds one only when none
 			// exists.
 			USResizableOwner resizableOwner = renderTexture.GetScript<USResizableOwner>();
 			if ( resizableOwner == null )
 				resizableOwner = renderTexture.AddScript<USResizableOwner>();
 			progressMesh.SetSpinCallback(LevelUp,SpinDone,renderTexture,resizableOwner);
		}
    }
    public void Init()
    {
    }

    public void StartMeter(bool increase)
    {

        if (meter != null)
        {
            USSliderBar.mXPBarTrigger = true;

            float fromRadial = 0;
            float toRadial = 0;

            if (increase)
            {
                // With min 100, max 200, start 150 and 30 earned, the bar runs from 0.5 to 0.8; a
                // zero-width range shows a full bar.
                if (pointsMax - pointsMin != 0)
                {
                    fromRadial = (startingPoints - pointsMin) / (float)(pointsMax - pointsMin);
                    toRadial = (startingPoints + pointsEarned - pointsMin) / (float)(pointsMax - pointsMin);
                }
                else
                {
                    fromRadial = 1.0f;
                    toRadial = 1.0f;
                }

            }
            else
            {
                // Both ends are equal, so the bar holds still two points below the start: min 100,
                // max 200, start 150 gives 0.48.
                fromRadial = (startingPoints - pointsMin - 2) / (float)(pointsMax - pointsMin);
                toRadial = (startingPoints - pointsMin - 2) / (float)(pointsMax - pointsMin);
            }

            ProgressMesh progressMesh = meter.GetComponent<ProgressMesh>();
            progressMesh.progressSpeed = 0.1f;
            progressMesh.Run(fromRadial, toRadial);
            progressMesh.totalTime = 1f;

        }
       
    }

    public void Destroy()
    {
        // Acts only when meterInstance is set, then destroys it and the shared meter object.
        if (meterInstance != null)
        {
            GameObject.Destroy(meter);
            GameObject.Destroy(meterInstance);
            meterInstance = null;
        }
    }


    /// <summary>
    /// Given to the ProgressMesh in CreateRender as the end-of-spin callback.
    /// </summary>
    public void SpinDone()
    {
        NotificationService<bool>.Notify("SpinDone", true);
    }


	private USResizableOwner GetParentResizable( string mRootName )
	{
		// Walks up from the named widget's parent and stops at the top or the first UIFrame. It
		// returns the nearest ancestor with a USResizableOwner, or null.
		for ( UIWidget current = UIManager.Instance.root.FindWidget(RewardSequenceObjectProgressMeter.mActualRoot).FindWidget( mRootName ).parent; current != null && !( current is UIFrame ); current = current.parent )
		{
			if ( current.scripts != null && current.GetScript<USResizableOwner>() != null )
			{
				return current.GetScript<USResizableOwner>();
			}
		}
		return null;
	}

    public void LevelUp()
    {
    
        // A stopped sequence or a missing root ends the call before the label changes or LevelUp
        // is sent.
        if (RewardSequenceAsyncManager.Instance.mStopped)
            return;
        
        UIWidget levelUpContainerWidget = UIManager.Instance.root.FindWidget(RewardSequenceObjectProgressMeter.mActualRoot);
        
        if (levelUpContainerWidget == null)
            return;
        
        if (type == RadialType.XP)
        {
			UIWidget levelNumber = levelUpContainerWidget.FindWidget("LevelNumber");
	        UICustomBitmapFont newCustomFont = levelNumber as UICustomBitmapFont; 
		
			// The label's text must parse as an integer or int.Parse throws; each call shows one
			// level higher.
			newCustomFont.SetChars( ( int.Parse( newCustomFont.text ) + 1 ).ToString() );
			USResizableOwner resizableOwner = GetParentResizable( "LevelNumber" );
			Vector2 centerXY = new Vector2(0,0) ;
			if ( resizableOwner != null )
			{       	
				USResizableOwner.OwnerWidget ow = resizableOwner.GetOwnerWidget( newCustomFont, null );
				// The size is half the original rectangle times the resize factor: width 80 at
				// resize 1.5 gives 60.
				centerXY = new Vector2 ( ow.mOriginalRect.width * ow.resize.x / 2, ow.mOriginalRect.height*ow.resize.y / 2 );
		        resizableOwner.ChangeWidgetSize("LevelNumber", centerXY.x, centerXY.y);	
			}
        }
        else
        {
			UIWidget levelNumber = levelUpContainerWidget.FindWidget("LevelNumberSp");
	        UICustomBitmapFont newCustomFont = levelNumber as UICustomBitmapFont; 
		
			newCustomFont.SetChars( ( int.Parse( newCustomFont.text ) + 1 ).ToString() );
			USResizableOwner resizableOwner = GetParentResizable( "LevelNumberSp" );
			if ( resizableOwner != null )
			{	
				USResizableOwner.OwnerWidget ow = resizableOwner.GetOwnerWidget( newCustomFont, null );
				Vector2 centerXY = new Vector2( ow.mOriginalRect.width*ow.resize.x / 2, ow.mOriginalRect.height*ow.resize.y / 2 );
		        resizableOwner.ChangeWidgetSize("LevelNumberSp", centerXY.x, centerXY.y);	
			}
        }

       
        NotificationService<bool>.Notify("LevelUp", true);
    }
}
