/*
 * Shows one prefab step of a reward sequence. The constructor reads the step's settings from its
 * tree node. Begin picks a coin-size variant of the prefab path and shows the prefab either at
 * once or after a delay. It also creates a helper object carrying RewardSequenceMonoAnim and
 * listens for "AnimEnded" plus the step's name, which leads to AnimEnded. The prefab is a child of
 * the manager's package found by path; it is shown by activating it and playing its Animation
 * components, and AnimEnded stops the same animations and hides it again. Stop sets closed and
 * runs AnimEnded early, so End and Finished are reached only while closed is false.
 */
using UnityEngine;
using System;

public class RewardSequenceObjectPrefab : RewardSequenceBaseObject
{
	#region private fields

	//										path name for the prefab that we're spawning
	private string                           mPrefabURL = string.Empty;
	//											length of the animation
	private float                            mAnimLength;
	//											animation name
	private string                           mAnimClip = string.Empty;
	//											Don't destroy gameobject after removing it from the queue
	private bool                             mDontDestroy;

	/// <summary>
	/// Award-point thresholds for swapping "Small" in the prefab path for "Medium" or "Large"; a
	/// value of 0 turns that size off.
	/// </summary>
	private int                              mCoinsMedium    = 0;
	private int                              mCoinsLarge     = 0;

	/// <summary>
	/// The package child itself, not a copy; it is activated when shown and deactivated at the end
	/// unless mDontDestroy is set.
	/// </summary>
	private GameObject                       mGameObject;
	/// <summary>
	/// Holds the RewardSequenceMonoAnim timer from Begin until AnimEnded destroys it.
	/// </summary>
	private GameObject                       mAnimObject;
	//											Should this prefab be added to the player object
	private bool                             addToPlayer = false;

	/// <summary>
	/// Wait before showing the prefab, counted up in mCurrentDelay from the deltaTime values Update
	/// receives; 0 shows the prefab inside Begin.
	/// </summary>
	private float                            mDelay          = 0;
	private float                            mCurrentDelay   = 0;

	//											tells us if this object has finished waiting and has been removed from queue
	private bool                             closed = false;

	#endregion

	#region public methods
	public RewardSequenceObjectPrefab( TreeNode treeNode, string pName ) : base( treeNode, pName )
	{
		if ( treeNode.hasChildren )
		{
			foreach ( TreeNode node in treeNode.children )
			{
				if ( node.TagIs( "Prefab" ) )
				{
					// A Prefab value that is a key in rewardVariables is replaced by that key's
					// value, so a SetVariable step constructed earlier can redirect it. AnimClip
					// below works the same way.
					mPrefabURL = node.AsString();

					if ( RewardSequenceManager.Instance.rewardVariables.ContainsKey( mPrefabURL ) )
					{
						string str;
						if ( RewardSequenceManager.Instance.rewardVariables.TryGetValue( mPrefabURL, out str ) )
							mPrefabURL = str;
					}
				}
				else if( node.TagIs ( "AnimClip" ) )
				{
					mAnimClip = node.AsString();
					
					if ( RewardSequenceManager.Instance.rewardVariables.ContainsKey( mAnimClip ) )
					{
						string str;
						if ( RewardSequenceManager.Instance.rewardVariables.TryGetValue( mAnimClip, out str ) )
							mAnimClip = str;
					}
				}
				else if( node.TagIs ( "AddToPlayer" ) )
				{
					addToPlayer = node.AsBool();
				}
				else if( node.TagIs( "AnimLength" ) )
				{
					mAnimLength = node.AsFloat();
				}
				else if( node.TagIs( "DontDestroy" ) )
				{
					mDontDestroy = node.AsBool();
				}
				else if( node.TagIs( "SmallCoins" ) )
				{
				}
				else if( node.TagIs( "MediumCoins" ) )
				{
					mCoinsMedium = node.AsInt();
				}
				else if( node.TagIs( "LargeCoins" ) )
				{
					mCoinsLarge = node.AsInt();
				}
				else if( node.TagIs( "Delay" ) )
				{
					mDelay = node.AsFloat();
				}
			}
		}

		// Level-up sequences publish this step's animation length to the manager.
		if(parentName.ToLower().Contains("levelup"))
		{
			RewardSequenceManager.Instance.levelUpLength = mAnimLength;
		}
	}
	
	public override void Begin()
	{
		base.Begin();
		
		if( mSkip )
			return;
		
		// A step that does not wait ends right away, so the queue moves on while the prefab keeps
		// playing; closed keeps a stopped step from ending again.
		if( !closed && !this.mWaitToFinish ) 
		{
			End();
		}

		RewardSequenceManager.Instance.mCurrentQueableObject = this;

		// Large is tested first. With MediumCoins 100, LargeCoins 500 and 250 award points, the
		// path gets Medium. The replacement changes mPrefabURL in place.
		if ( mCoinsLarge > 0 && TaskController.Instance.currentTask.AwardPoints >= mCoinsLarge )
		{
			mPrefabURL = mPrefabURL.Replace( "Small", "Large" );
		}
		else if ( mCoinsMedium > 0 && TaskController.Instance.currentTask.AwardPoints >= mCoinsMedium )
		{
			mPrefabURL = mPrefabURL.Replace( "Small", "Medium" );
		}
		
		if ( mDelay == 0 )
		{
			// A failed lookup has already ended the step, so no timer or listener is set up.
			if ( !ActivatePrefab() )
				return;
		}

		// The listener key matches the notifyName given to the timer below.
		NotificationService<bool>.AddListener( "AnimEnded" + name, AnimEnded );
		mAnimObject = new GameObject( "AnimObject" );
		RewardSequenceMonoAnim rsma = mAnimObject.AddComponent<RewardSequenceMonoAnim>();
		rsma.length = mAnimLength;
		rsma.notifyName = name;
		// With a delay, the timer's per-tick callback drives Update, which shows the prefab once
		// the delay has passed.
		if ( mDelay != 0 )
			rsma.callback = Update;
	}

	public override void Stop()
	{
		base.Stop();
		
		closed = true;
		
		if ( mAnimObject != null )
		{
			// Runs the normal cleanup early; because closed is already true, it stops and hides
			// the prefab without calling End or Finished.
			AnimEnded( true );
			mAnimObject.active = false;
		}
	}
	#endregion

	#region private methods

	private void Update( float deltaTime )
	{
		// Once the delay is reached, further ticks do nothing, so the prefab is shown once. With
		// Delay 0.5 and ticks of 0.2, it appears on the third tick, at 0.6.
		if ( mCurrentDelay >= mDelay )
			return;

		mCurrentDelay += deltaTime;
		if ( mCurrentDelay >= mDelay )
			ActivatePrefab();
	}

	private bool ActivatePrefab()
	{
		// Both failure paths end the step when it waits and finish the queue when it is last,
		// because no animation will be shown to end it later.
		if ( RewardSequenceManager.Instance.package == null )
		{
			Debug.LogWarning( "missing package in reward sequence" );
			if(!closed)
			{						
				if( mWaitToFinish )
					End();

				if( mLastInQueue )
					Finished();
			}
			return false;
		}

		Transform child = RewardSequenceManager.Instance.package.transform.FindChild( mPrefabURL );
		if ( child == null )
		{
			Debug.LogWarning( "missing prefab in reward sequence: " + mPrefabURL );
			if(!closed)
			{						
				if( mWaitToFinish )
					End();
				
				if( mLastInQueue )
					Finished();
			}
			return false;
		}
		mGameObject = child.gameObject;

		// Player copies are left to live on the player; AnimEnded does not stop or hide them
		// because mGameObject is the package original.
		if(addToPlayer)
		{
			// The copy is parented to the player at its local origin and gets no sound or
			// animation here.
			GameObject go = GameObject.Instantiate(mGameObject);
			go.transform.parent = PlayerController.Instance.gameObject.transform;
			go.transform.localPosition = Vector3.zero;
			go.SetActiveRecursively( true );
			return true;
		}
		else
		{
			mGameObject.SetActiveRecursively( true );
			// The sound is cleared after playing, so it plays at most once per object.
			if ( mSound != string.Empty )
			{
				SoundManager.Instance.Play( mSound, SoundManager.VolumeSource.Sounds, null );
				mSound = string.Empty;
			}
			
			Animation[] animations = mGameObject.GetComponentsInChildren<Animation>();
			// Without a clip name, every Animation plays its default clip; with one, only
			// Animations that contain that clip play it. When the first search returns none,
			// GetComponents on the object is tried.
			if ( mAnimClip.Equals( string.Empty ) ) 
			{
				if ( animations.Length > 0 )
				{
					for ( int i = 0; i < animations.Length; ++i )
					{
						animations[i].Play();
					}
				}
				else 
				{
					animations = mGameObject.GetComponents<Animation>();
					if ( animations.Length > 0 )
					{
						for ( int i = 0; i < animations.Length; ++i )
						{
							animations[i].Play();
						}
					}
				}
			}
			else 
			{
				if ( animations.Length > 0 )
				{
					for ( int i = 0; i < animations.Length; ++i )
					{
						if ( animations[i].GetClip( mAnimClip ) != null )
						{
							animations[i].Play( mAnimClip );
						}
					}
				}
				else 
				{
					animations = mGameObject.GetComponents<Animation>();
					if ( animations.Length > 0 )
					{
						for ( int i = 0; i < animations.Length; ++i )
						{
							if ( animations[i].GetClip( mAnimClip ) != null )
							{
								animations[i].Play( mAnimClip );
							}
						}
					}
				}
			}
		}
		
		return true;
	}

	private void AnimEnded( bool ended )
	{
		// Removing the listener first makes this handler run once per Begin.
		NotificationService<bool>.RemoveListener( "AnimEnded" + name, AnimEnded );
		
		// mGameObject is still null when ActivatePrefab has not succeeded, for instance when the
		// delay has not yet run out.
		if ( mGameObject == null )
		{
			Debug.LogWarning( "Missing Prefab in the Reward Sequence package " + mPrefabURL );
			UnityEngine.Object.Destroy( mAnimObject );
			if(!closed)
			{						
				if( mWaitToFinish )
					End();
				
				if( mLastInQueue )
					Finished();
			}
			return;
		}

		// Stops what ActivatePrefab played, using the same clip and fallback rules.
		Animation[] animations = mGameObject.GetComponentsInChildren<Animation>();
		if ( mAnimClip.Equals( string.Empty ) ) 
		{
			if ( animations.Length > 0 )
			{
				for ( int i = 0; i < animations.Length; ++i )
				{
					animations[i].Stop();
				}
			}
			else 
			{
				animations = mGameObject.GetComponents<Animation>();
				if ( animations.Length > 0 )
				{
					for ( int i = 0; i < animations.Length; ++i )
					{
						animations[i].Stop();
					}
				}
			}
		}
		else 
		{
			if ( animations.Length > 0 )
			{
				for ( int i = 0; i < animations.Length; ++i )
				{
					if ( animations[i].GetClip( mAnimClip ) != null )
					{
						animations[i].Stop( mAnimClip );
					}
				}
			}
			else 
			{
				animations = mGameObject.GetComponents<Animation>();
				if ( animations.Length > 0 )
				{
					for ( int i = 0; i < animations.Length; ++i )
					{
						if ( animations[i].GetClip( mAnimClip ) != null )
						{
							animations[i].Stop( mAnimClip );
						}
					}
				}
			}
		}
		
		// DontDestroy keeps the prefab visible after the step ends.
		if ( !mDontDestroy )
		{
			if ( mGameObject != null )
				mGameObject.SetActiveRecursively( false );
		}

		UnityEngine.Object.Destroy( mAnimObject );
		if(!closed)
		{						
			if( mWaitToFinish )
				End();
			
			if( mLastInQueue )
				Finished();
		}
	}
	#endregion
}
