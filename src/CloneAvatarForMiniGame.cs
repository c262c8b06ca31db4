/*
 * Gives this object its own copy of the player's animated model, named playerAnimation, for a mini
 * game. The source is the live player's playerAnimation child or, without a PlayerController, a
 * Player_Base(Clone) object. On first loading with no source found, the active avatar is assembled
 * off screen and cloned when that load calls back. Clone swaps in the copy, moves it to this
 * object's layer, copies animation components onto this object's parent, then raises
 * onFinishedClone.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloneAvatarForMiniGame : MonoBehaviour 
{
	public delegate void OnFinishedClone(Animation ani);
	public OnFinishedClone onFinishedClone{get;set;}

	private const string			PLAYER_ANI_NAME = "playerAnimation";
	private const string			BASE_PLAYER_OBJ = "Player_Base(Clone)";

	private GameObject				mPlayerAniObj;
	private CharacterAnimations		mCharAnim;

	public Animation playerAnimation
	{
		get
		{
			if(mPlayerAniObj != null && mPlayerAniObj.GetComponent<Animation>() != null)
				return mPlayerAniObj.GetComponent<Animation>();
			else
				return null;
		}
	}

	public CharacterAnimations characterAnimations
	{
		get
		{
			return mCharAnim;
		}
	}

	private void Awake () 
	{
		CloneAvatar();
	}

	private void CloneAvatar()
	{
		Transform tPlayerBase = null;
		if(null != PlayerController.Instance)
		{
			tPlayerBase = PlayerController.Instance.transform.Find(PLAYER_ANI_NAME);
		}
		else if(!ClientManager.Instance.firstLoading)
		{
			// Outside first loading with no PlayerController, this object's own placeholder child
			// only gates the clone; Clone then reads the source by object name.
			tPlayerBase = this.transform.FindChild(PLAYER_ANI_NAME);
		}

		// Outside first loading, no source means no clone, and onFinishedClone never fires.
		if(null == tPlayerBase	&& !ClientManager.Instance.firstLoading)
		{
			return;
		}

		if(null == tPlayerBase)
		{
			if(ClientManager.Instance.player != null && ClientManager.Instance.player.activePlayerAvatar != null)
			{
				AvatarManager.Instance.baseAvatarObject = null;
				// The clone and its callback follow from AvatarLoaded once the assembler calls it;
				// with no player or avatar, nothing is cloned.
				AvatarAssembler tAvatarAssembler = new AvatarAssembler(ClientManager.Instance.player.activePlayerAvatar,RaycastLayer.OffScreen);
				tAvatarAssembler.LoadAvatar(AvatarLoaded);
			}
		}
		else
		{
			Clone();
		}
	}

	private void Clone()
	{
		Transform tPlayerBase = null;
		if(null != PlayerController.Instance)
		{
			tPlayerBase = PlayerController.Instance.transform.Find(PLAYER_ANI_NAME);
		}
		else
		{
			tPlayerBase = GameObject.Find(BASE_PLAYER_OBJ).transform.Find(PLAYER_ANI_NAME);
		}

		Transform tTmp = this.transform.FindChild(PLAYER_ANI_NAME);
		if(tTmp != null)
		{
			mPlayerAniObj = tTmp.gameObject;
		}

		// With no placeholder child, the clone is added as a new child; both paths then get the
		// layers, the animation setup and the callback below.
		if(null == mPlayerAniObj)
		{
			GameObject tNewObj = GameObject.Instantiate(tPlayerBase.gameObject);
			tNewObj.name = PLAYER_ANI_NAME;
			tNewObj.transform.parent = this.transform;
			mPlayerAniObj = tNewObj;
		}
		else
		{
			// The copy takes the placeholder's world position, rotation, local scale and name,
			// then replaces it; assigning parent keeps that world pose.
			GameObject tNewObj = GameObject.Instantiate(tPlayerBase.gameObject, mPlayerAniObj.transform.position, mPlayerAniObj.transform.rotation);
			tNewObj.name = mPlayerAniObj.name;
			tNewObj.transform.localScale = mPlayerAniObj.transform.localScale;
			GameObject.Destroy(mPlayerAniObj);
			mPlayerAniObj = tNewObj;
			mPlayerAniObj.transform.parent = this.transform;
		}

		// Every object in the copy takes this object's layer, overriding the source's layers.
		ChangeLayerInChildren(mPlayerAniObj,mPlayerAniObj.transform.parent.gameObject.layer);

		// parent.parent of the copy is this object's parent, so this object needs a parent, and
		// the animation components go there rather than here.
		if(mPlayerAniObj.transform.parent.parent.gameObject.GetComponent<CharacterAnimations>() != null)
		{
			mCharAnim = mPlayerAniObj.transform.parent.parent.gameObject.GetComponent<CharacterAnimations>();
		}
		else
		{
			mCharAnim = mPlayerAniObj.transform.parent.parent.gameObject.AddComponent<CharacterAnimations>();
			// Name lists come from the component on the source's parent, which must carry
			// CharacterAnimations in this branch.
			CharacterAnimations tCharAnim = tPlayerBase.transform.parent.gameObject.GetComponent<CharacterAnimations>();

			mCharAnim.IdleNames.AddRange(tCharAnim.IdleNames);
			mCharAnim.RunName = tCharAnim.RunName;
			mCharAnim.SecondaryIdleNames.AddRange(tCharAnim.SecondaryIdleNames);
			mCharAnim.WalkName = tCharAnim.WalkName;
			mCharAnim.JumpAnimNames.AddRange(tCharAnim.JumpAnimNames);
			mCharAnim.JumpApexNames.AddRange(tCharAnim.JumpApexNames);
			mCharAnim.JumpFallingNames.AddRange(tCharAnim.JumpFallingNames);
			mCharAnim.JumpLandingNames.AddRange(tCharAnim.JumpLandingNames);
			mCharAnim.JumpRisingNames.AddRange(tCharAnim.JumpRisingNames);
		}
	
		// Every animation set on the source's parent gets a new counterpart, added each time Clone
		// runs.
		CharacterAnimationSet[] tCharAnims = tPlayerBase.transform.parent.gameObject.GetComponents<CharacterAnimationSet>();

		foreach(CharacterAnimationSet tAnimSet in tCharAnims)
		{
			CharacterAnimationSet tASet = mPlayerAniObj.transform.parent.parent.gameObject.AddComponent<CharacterAnimationSet>();

			tASet.IdleNames.AddRange(tAnimSet.IdleNames);
			tASet.name = tAnimSet.name;
			tASet.RunName = tAnimSet.RunName;
			tASet.SecondaryIdleNames.AddRange(tAnimSet.SecondaryIdleNames);
			tASet.WalkName = tAnimSet.WalkName;
			tASet.JumpAnimNames.AddRange(tAnimSet.JumpAnimNames);
			tASet.JumpApexNames.AddRange(tAnimSet.JumpApexNames);
			tASet.JumpFallingNames.AddRange(tAnimSet.JumpFallingNames);
			tASet.JumpLandingNames.AddRange(tAnimSet.JumpLandingNames);
			tASet.JumpRisingNames.AddRange(tAnimSet.JumpRisingNames);
			tASet.Turn180LeftName = tAnimSet.Turn180LeftName;
			tASet.Turn180RightName = tAnimSet.Turn180RightName;
		}

		// Listeners hear from both paths, but only when the clone carries an Animation.
		if(null != onFinishedClone && null != mPlayerAniObj.GetComponent<Animation>() )
		{
			onFinishedClone(mPlayerAniObj.GetComponent<Animation>());
		}


	}


	/// <summary>
	/// Dresses the copy in the clothes worn by the first list entry, so the list needs one entry
	/// and the copy must exist.
	/// </summary>
	void LoadAvatarAssetsList(List<AvatarAssets> avatarsAssetList, object param)
	{
		DressAvatarManager.Instance.DressAttire(mPlayerAniObj, avatarsAssetList[0].currentlyWorn.Clothes,true);
	}

	/// <summary>
	/// Assembler callback; the loaded avatar and param are not used, since Clone finds its source
	/// by name.
	/// </summary>
	void AvatarLoaded(GameObject avatar, object param)
	{
		Clone();
	}

	void ChangeLayerInChildren(GameObject gameObj, int layer)
	{
		gameObj.layer = layer;
		foreach(Transform trans in gameObj.transform)
		{
			ChangeLayerInChildren(trans.gameObject, layer);
		}
	}
}
