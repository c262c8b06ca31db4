/*
 * A queued step that adds a component of type T to a supplied object, the active avatar or a new
 * persistent TransitionObject. It then ends on the next "TransitionComplete", destroying the
 * object only if it created it.
 */
using UnityEngine;

public class TransitionScript<T> : QueueableObject
{
	private GameObject mGameObject;
	private bool mDestroyObject;
	private bool mUseAvatarObject;

	public TransitionScript() {}

	public TransitionScript(GameObject obj)
	{
		mGameObject = obj;
	}

	public TransitionScript(bool useAvatarObject)
	{
		mUseAvatarObject = useAvatarObject;
	}

	public override void Begin()
	{
		NotificationService<object>.AddListener("TransitionComplete", HandleTransitionComplete);

		if (mUseAvatarObject)
		{
			mGameObject = AvatarManager.Instance.activeAvatarObject;
		}

		if (mGameObject == null)
		{
			mGameObject = new GameObject("TransitionObject");
			UnityEngine.Object.DontDestroyOnLoad(mGameObject);
			mDestroyObject = true;
		}

		// T must be a Component type for AddComponent to succeed.
		mGameObject.AddComponent(typeof(T));
	}

	private void HandleTransitionComplete(object obj)
	{		
		NotificationService<object>.RemoveListener("TransitionComplete", HandleTransitionComplete);

		End();

		if (mDestroyObject)
		{
			UnityEngine.Object.Destroy(mGameObject);
		}
	}
}
