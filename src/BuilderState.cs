/*
 * Base for builder modes. Each mode sets modeType and implements setup, teardown and the mouse
 * handlers. The base adds a volume change and a lookup of the area the player stands in, which
 * modes cache in the static mPlayerArea.
 */
using UnityEngine;
using System.Collections.Generic;
public abstract class BuilderState
{
    protected const int VOLUME_CHANGE_FACTOR = 4;

	public BuilderOptions.EditMode modeType; 
	
	public bool seamlessTransition = false; // Seamless transition states mean that the states can transition into eachother without doing an actual switch (ex. CloseUp -> LongView is different from Play -> CloseUp)
	
	public abstract void SetupBuilderMode();
    public abstract void EndBuilderMode();
    public abstract void HandleMouseMove();
    public abstract void HandleMouseDrag(Vector2 pos, Vector2 delta, bool dragging);
    public abstract void HandleMouseClick();

    public List<GSFOID> itemList = new List<GSFOID>();

	protected BuilderState()
	{
	}
	
	public static GameObject mPlayerArea = null;

	/// <summary>
	/// Lowering sets volumeFactor to 1/4 = 0.25, applies it, and leaves it at 0.25. Raising applies
	/// a factor of 4, then resets the stored factor to 1.
	/// </summary>
	protected void ChangeVolumeByFactor(bool increase)
	{
	    if (increase)
	    {
            SoundManager.Instance.volumeFactor = 1.0f * VOLUME_CHANGE_FACTOR;
	    }
	    else
	    {
            SoundManager.Instance.volumeFactor = 1.0f / VOLUME_CHANGE_FACTOR;
	    }

        SoundManager.Instance.ApplyAudioSettings(true);

		
		if( increase )
		{
			SoundManager.Instance.volumeFactor = 1f ;
		}

	}

	public static GameObject GetPlayerArea()
	{	
        GameObject playerArea = null;

        if (PlayerController.Instance != null)
        {
			playerArea = PlayerController.Instance.yardArea;
		}
        // The fallback is a 0.5-radius sphere cast from 1 unit above the player, 20 units down, on
        // the Default and Terrain layers. The first yardMovable hit wins; with no hit, or no
        // player, null is returned.
        if (playerArea == null && PlayerController.Instance != null)
        {
            RaycastHit[] raycastHits = Physics.SphereCastAll(PlayerController.Instance.position + Vector3.up, .5f, Vector3.down, 20f, (1 << RaycastLayer.Default | 1 << RaycastLayer.Terrain));            
            foreach (RaycastHit hit in raycastHits)
            {
                if (ObjectIdentifier.ObjectIsOfType(ObjectIdentifier.ObjectType.yardMovable, hit.collider.gameObject))
                {
                    playerArea = hit.collider.gameObject;
                    break;
                }
            }
        }

		return playerArea;
	}
}
