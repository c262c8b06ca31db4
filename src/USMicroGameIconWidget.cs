/*
 * Animates a game icon made of "Color", "Symbol" and "High Light" sub-pictures by pushing the same
 * signed step to their scale and glow scripts. StartGlowAnimation arms a one-second countdown that
 * calls Start; Start begins a pulse in which mGlowMaxTime rises past 0.99, reverses and falls
 * below 0, after which every picture is reset and one queued glow callback runs. ID lives on the
 * Color picture's USSimonInputBtn, so OnInit must have found that picture first.
 */
using System.Collections.Generic;
using UnityEngine;

public class USMicroGameIconWidget : UIScript
{
	public delegate void AnimaitonCallback();

	public UIGlowAnimationPicture mBackgroundFlash;

	public UISubPicture mColorIcon;

	protected UISubPicture mPictureIcon;

	protected UISubPicture mGlowPicture;

	protected bool mGlowAnimation;

	protected bool mFlashAnimation;

	public GameObject sfxObj;

	public float mAnimationTimes;

	public float AnimationSpeed = 10f;

	public Queue<AnimaitonCallback> GlowAnimationQueue = new Queue<AnimaitonCallback>();

	public Queue<AnimaitonCallback> FlashAnimationQueue = new Queue<AnimaitonCallback>();

	protected bool mCountDown;

	protected float mGlowMaxTime;

	public float mCountDownTimer = 1f;

	protected float mFlashMaxTime = 1.2f;

	public int ID
	{
		get
		{
			return mColorIcon.GetScript<USSimonInputBtn>().id;
		}
		set
		{
			mColorIcon.GetScript<USSimonInputBtn>().id = value;
		}
	}

	public UISkin mPictureSkin
	{
		set
		{
			mPictureIcon.skin = value;
			mPictureIcon.SetDirty();
		}
	}

	public void StartGlowAnimation()
	{
		mCountDown = true;
	}

	public virtual void Start()
	{
		mGlowMaxTime = 0f;
		AnimationSpeed = 10f;
		mAnimationTimes = 0f;
		mGlowAnimation = true;
		// Sound is optional: without sfxObj or an AudioSource on it, the pulse starts silently.
		if (!(sfxObj != null))
		{
			return;
		}
		AudioSource audioSource = sfxObj.GetComponent<AudioSource>();
		if (audioSource != null)
		{
			audioSource.Play();
		}
	}

	public void SetInputReceive(bool receive)
	{
		if (receive)
		{
			mColorIcon.eventHandling = (uint)UIWidget.EventHandling.All;
		}
		else
		{
			mColorIcon.eventHandling = (uint)UIWidget.EventHandling.None;
		}
	}

	public void StartFlashAnimation()
	{
	}

	public void ReverseDirection()
	{
		AnimationSpeed *= -1f;
	}

	public override void OnInit()
	{
		mBackgroundFlash = owner.FindWidget("Win Glow") as UIGlowAnimationPicture;
		mColorIcon = owner.FindWidget("Color") as UISubPicture;
		if (mColorIcon != null)
		{
			mColorIcon.visible = true;
			mColorIcon.AddScript<USScaleSubPicture>();
			mColorIcon.AddScript<USSimonInputBtn>();
		}
		mPictureIcon = owner.FindWidget("Symbol") as UISubPicture;
		if (mPictureIcon != null)
		{
			mPictureIcon.visible = true;
			// Symbol is drawn at layer 1 and High Light at 2, above the Color picture whose layer
			// is left as is.
			mPictureIcon.layer = 1;
			mPictureIcon.AddScript<USScaleSubPicture>();
		}
		mGlowPicture = owner.FindWidget("High Light") as UISubPicture;
		if (mGlowPicture != null)
		{
			mGlowPicture.visible = true;
			mGlowPicture.layer = 2;
			mGlowPicture.AddScript<USGlowSubPicture>();
		}
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		base.OnUpdate(dimensionsChanged);
		if (mCountDown)
		{
			mCountDownTimer -= Time.deltaTime;
			if (mCountDownTimer < 0f)
			{
				mCountDown = false;
				mCountDownTimer = 1f;
				Start();
			}
		}
		float smoothDeltaTime = Time.smoothDeltaTime;
		if (mGlowAnimation)
		{
			mGlowMaxTime += AnimationSpeed * smoothDeltaTime;
			mColorIcon.GetScript<USScaleSubPicture>().OnUpdateSync(AnimationSpeed * smoothDeltaTime);
			mPictureIcon.GetScript<USScaleSubPicture>().OnUpdateSync(AnimationSpeed * smoothDeltaTime);
			mGlowPicture.GetScript<USGlowSubPicture>().OnUpdateSync(AnimationSpeed * smoothDeltaTime);
			// At speed 10 and 60 fps each step is about 0.17, so the pulse rises for about 6
			// frames and falls for about 6; only the downward crossing of 0 counts, ending the
			// pulse after one round.
			if (mGlowMaxTime > 0.99f || mGlowMaxTime < 0.0)
			{
				ReverseDirection();
				if (mGlowMaxTime < 0.0)
				{
					mAnimationTimes += 1f;
				}
			}
			if (mAnimationTimes >= 1f)
			{
				// The callback runs after this reset, so a callback that calls Start begins from a
				// clean state.
				mGlowMaxTime = 0f;
				AnimationSpeed = 10f;
				mGlowAnimation = false;
				mColorIcon.GetScript<USScaleSubPicture>().reset();
				mPictureIcon.GetScript<USScaleSubPicture>().reset();
				mGlowPicture.GetScript<USGlowSubPicture>().ResetAlpha(0f);
				if (GlowAnimationQueue.Count > 0)
				{
					AnimaitonCallback glowCallback = GlowAnimationQueue.Dequeue();
					glowCallback();
				}
			}
		}
		else if (mFlashAnimation && mFlashMaxTime < 0f)
		{
			mFlashAnimation = false;
			mFlashMaxTime = 1.2f;
			if (FlashAnimationQueue.Count > 0)
			{
				AnimaitonCallback flashCallback = FlashAnimationQueue.Dequeue();
				flashCallback();
			}
		}
	}
}
