/*
 * Casts the fishing line and shows the bobber. Begin stores the params and starts CastLine, which
 * schedules sounds, syncs the cast with the bobber position and waits out the cast animation. It
 * then plays the splash, creates the bobber and line, and loops the idle animation. CleanUp
 * destroys the bobber and line, and Awake caches the avatar's animation component that the
 * coroutine uses.
 */
using UnityEngine;
using System.Collections;

public class WaitingForBite : MonoBehaviour {

	public GameObject bobberAsset;

	private CharacterAnimations mCharAnim;
	private GameObject mBobber;
	private GameObject mLine;
	private FishingWaterSetup.Params mParams;

	public void Begin(FishingWaterSetup.Params param)
	{
		mParams = param;
		StartCoroutine(CastLine());
	}

	public void CleanUp()
	{
		Destroy(mBobber);
		Destroy(mLine);
	}

	public void CreateBobberAndLine()
	{
		// The bobber prefab's FishingRodTip gives the line's far end.
		mBobber = GameObject.Instantiate(bobberAsset);
		FishingRodTip tip = mBobber.GetComponent<FishingRodTip>();
		mBobber.transform.parent = gameObject.transform;
		mBobber.transform.position = mParams.bobberPosition;

		mLine = new GameObject("fishing line");
		mLine.transform.parent = gameObject.transform;
		Catenary curve = mLine.AddComponent<Catenary>();
		
		GameObject actionItem = ActionItemManager.Instance.GetActionItemObject(AvatarManager.Instance.activeAvatarObject);
		
		// With no held action item, the line is created but gets no endpoints or material.
		if(actionItem != null)
		{
			FishingRodTip fishTip = actionItem.GetComponent<FishingRodTip>();

			curve.T1 = fishTip.rodTipTransform;
			curve.T2 = tip.rodTipTransform;
			curve.W = 0.01f;
			curve.CE = Color.white;
			curve.CS = Color.white;

			curve.catenaryMaterial = Resources.Load("AWResources/FishingLine") as Material;

			float distance = Vector3.Distance(curve.T1.position, curve.T2.position);
			
			curve.L = distance + 0.03f;
		}

		// the catenary gets put on the wrong layer
		ChangeLayerInChildren(gameObject, RaycastLayer.Avatar);
	}

	void ChangeLayerInChildren(GameObject gameObj, int layer)
	{
	    gameObj.layer = layer;
	    foreach (Transform transform in gameObj.transform) 
		{
	        ChangeLayerInChildren(transform.gameObject, layer);
	    }
	}

	void Awake()
	{
		mCharAnim = AvatarManager.Instance.activeAvatarObject.GetComponent<CharacterAnimations>();
	}

	IEnumerator CastLine()
	{
		// Both sounds start after a 0.5 s delay.
		SoundManager.Instance.PlayClipWithDelay(SoundManager.Instance.GetClip("SFX_rod_swing"), SoundManager.VolumeSource.Sounds, 0.5f);
		SoundManager.Instance.PlayClipWithDelay(SoundManager.Instance.GetClip("SFX_cast"), SoundManager.VolumeSource.Sounds, 0.5f);

		SyncManager.Instance.SyncActionNotify(null, null, null, "FishingCastAction", string.Empty, 
		                                      AffinityConversion.ToAffinityPosition(mParams.bobberPosition), null, true, false);

		// Waits the full cast clip length before the splash and bobber appear.
		yield return StartCoroutine(PlayAnimation("fishingCast001", true, WrapMode.Once));

		SoundManager.Instance.Play("SFX_cast_splash", SoundManager.VolumeSource.Sounds);
		CreateBobberAndLine();

		SyncManager.Instance.SyncActionNotify(null, null, null, "ItemAction", "fishingIdle001", null, null, false, false);
		// With wait false, this returns at once while the looping idle clip keeps playing.
		yield return StartCoroutine(PlayAnimation("fishingIdle001", false, WrapMode.Loop));
	}

	IEnumerator PlayAnimation(string clipName, bool wait, WrapMode wrapMode)
	{
		float clipLength = mCharAnim.PlayAnimation(clipName, 0.0f, wrapMode);

		if(wait)
			yield return new WaitForSeconds(clipLength);
	}
}
