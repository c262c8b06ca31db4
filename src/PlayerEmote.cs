/*
 * Defines emotes as lists of components (animation, audio and chat bubble) built from a TreeNode
 * description, plus a controller that loads and plays them on its game object. LoadEmotes first
 * loads a bundle of preloaded sounds and registers its clips with SoundManager, then parses the
 * tree. LoadNPCEmotes parses at once and drops emotes whose animation clip is missing. DoEmote
 * runs the components of a named emote and returns the longest duration any of them reports; after
 * a click, that duration also sets how long the local player can't move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named emote with an optional face icon; its components are run in the order they were added.
/// </summary>
public class Emote
{
	public string name;

	public string iconFace;

	private List<IEmoteComponent> components;

	public List<IEmoteComponent> Components
	{
		get
		{
			return components;
		}
	}

	public Emote()
	{
		components = new List<IEmoteComponent>();
	}

	public void AddComponent(IEmoteComponent component)
	{
		components.Add(component);
	}
}
public class EmoteAnimationComponent : IEmoteComponent
{
	public string animationClipName;

	public Animation animation;

	/// <summary>
	/// Sends the clip name upwards from the Animation's object so a handler there or on a parent
	/// plays it; returns 0, so an animation never lengthens the emote's reported duration.
	/// </summary>
	public float Execute(long playerId)
	{
		if (animation != null)
		{
			animation.SendMessageUpwards("OnEmoteAnimation", animationClipName, SendMessageOptions.DontRequireReceiver);
		}
		return 0f;
	}
}
internal class EmoteAudioComponent : IEmoteComponent
{
	public AudioClip clip;

	public string emoteName;

	public bool IsDialog;

	/// <summary>
	/// A positive playerId plays a synced 3D sound looked up by emote name and returns what
	/// SyncPlay3DEmote returns. Otherwise the local clip plays and its length is returned.
	/// DoEmote's default oid of -1 takes the local path.
	/// </summary>
	public float Execute(long playerId)
	{
		if (playerId > 0)
		{
			return SoundManager.Instance.SyncPlay3DEmote(emoteName, playerId, SoundManager.VolumeSource.Sounds);
		}
		if (clip == null)
		{
			return 0f;
		}
		// IsDialog is set at load time when the audio name contains DIAG, which routes playback to
		// the Dialogue volume.
		SoundManager.Instance.PlayEmoteOnSelf(clip, (!IsDialog) ? SoundManager.VolumeSource.Sounds : SoundManager.VolumeSource.Dialogue, false);
		return clip.length;
	}
}
public class EmoteBubbleComponent : IEmoteComponent
{
	public string labelText;

	public Transform modelTransform;

	public bool isNPC;

	public float timePerWord = 0.5f;

	private bool mFollowObject = true;

	/// <summary>
	/// Non-NPC bubbles last 3 seconds unless a Timer child overrides it; for NPCs Execute
	/// recomputes the time on every call, so a Timer tag has no effect there.
	/// </summary>
	private float mTimer = 3f;

	public float Execute(long playerId)
	{
		if (labelText == null)
		{
			return 0f;
		}
		if (isNPC)
		{
			// Split() splits on whitespace: "Hello there friend" gives 3 × 0.5 = 1.5 s, and a
			// single word gives 0.5, raised to the 1 s minimum. Repeated spaces yield empty
			// entries that also count as words.
			mTimer = labelText.Split().Length * timePerWord;
			if (mTimer < 1f)
			{
				mTimer = 1f;
			}
		}
		new ChatMessage(labelText, modelTransform, mTimer, 0.5f, mFollowObject, isNPC);
		// The bubble's display time is not returned, so it never extends the emote duration.
		return 0f;
	}

	public void SerializeFrom(TreeNode root)
	{
		if (!root.TagIs("ChatBubble"))
		{
			return;
		}
		foreach (TreeNode child in root.children)
		{
			if (child.TagIs("Timer"))
			{
				mTimer = child.AsFloat();
			}
			else if (child.TagIs("FollowObject"))
			{
				mFollowObject = child.AsBool();
			}
		}
	}
}
public class EmoteController : MonoBehaviour
{
	public bool isNPC;

	/// <summary>
	/// Holds the tree between LoadEmotes and the asynchronous bundle callback that parses it.
	/// </summary>
	private TreeNode mLoadEmoted;

	private Dictionary<string, Emote> mEmoteDictionary = new Dictionary<string, Emote>();

	/// <summary>
	/// True while the sound bundle request is pending, so OnDestroy can drop the callback and keep
	/// it from running after this object is destroyed.
	/// </summary>
	private bool loadingAudio;

	public Dictionary<string, Emote> emoteDictionary
	{
		get
		{
			return mEmoteDictionary;
		}
	}

	private void OnDestroy()
	{
		if (loadingAudio)
		{
			DownloadManager.Instance.RemoveCallbackFromQueue(OnAudioLoaded);
		}
	}

	private void OnAudioLoaded(string path, object obj, object param)
	{
		loadingAudio = false;
		// A null or non-GameObject result still falls through to parsing, just without registering
		// any clips.
		if (obj != null && obj is GameObject)
		{
			GameObject soundsRoot = (GameObject)obj;
			for (int i = 0; i < soundsRoot.transform.childCount; i++)
			{
				GameObject soundObject = soundsRoot.transform.GetChild(i).gameObject;
				// Each child of the bundle root registers its AudioSource clip under the child's
				// name, which audio parts can then find through GetClip.
				SoundManager.Instance.AddClip(soundObject.name, soundObject.GetComponent<AudioSource>().clip, soundObject.name);
			}
		}
		LoadEmotesFromTreeNode(mLoadEmoted, false);
	}

	private bool LoadEmotesFromTreeNode(TreeNode treeNode, bool checkAnimation)
	{
		// Unity's overloaded null check; a destroyed controller parses nothing and reports
		// failure.
		if (base.gameObject == null)
		{
			return false;
		}
		if (treeNode == null || treeNode.children == null)
		{
			Debug.LogError("TreeNode in LoadEmotes is null");
			return false;
		}
		bool result = true;
		foreach (TreeNode child in treeNode.children)
		{
			if (!child.TagIs("Emote"))
			{
				continue;
			}
			Emote emote = new Emote();
			emote.name = child.AsString();
			bool emoteValid = true;
			foreach (TreeNode part in child.children)
			{
				if (part.TagIs("Face"))
				{
					emote.iconFace = part.AsString();
				}
				if (part.TagIs("Animation"))
				{
					EmoteAnimationComponent emoteAnimationComponent = new EmoteAnimationComponent();
					emoteAnimationComponent.animation = base.gameObject.GetComponentInChildren<Animation>();
					emoteAnimationComponent.animationClipName = part.AsString();
					// Only NPC loading checks the clip exists. Any missing clip or duplicate makes
					// result false; a missing clip skips only this emote.
					if (!checkAnimation || emoteAnimationComponent.animation.GetClip(emoteAnimationComponent.animationClipName) != null)
					{
						emote.AddComponent(emoteAnimationComponent);
					}
					else
					{
						emoteValid = false;
						result = false;
					}
				}
				else if (part.TagIs("Audio"))
				{
					EmoteAudioComponent comp = new EmoteAudioComponent();
					// A blank or whitespace-only audio value leaves clip null. The component is
					// still added, so synced remote playback by emote name works and local
					// playback returns 0.
					if (!string.IsNullOrEmpty(part.AsString().Trim()))
					{
						comp.clip = SoundManager.Instance.GetClip(part.AsString());
						if (comp.clip == null)
						{
							// A clip not yet registered is requested asynchronously, with .mp3
							// appended unless already present ("Wave" becomes "Wave.mp3").
							// AudioLoadedCallback fills comp.clip later, and until then local
							// playback returns 0.
							SoundManager.Instance.LoadAudioClip(part.AsString() + ((!part.AsString().Contains(".mp3")) ? ".mp3" : string.Empty), AudioLoadedCallback, comp, false);
						}
					}
					if (part.AsString().Contains("DIAG"))
					{
						comp.IsDialog = true;
					}
					comp.emoteName = emote.name;
					emote.AddComponent(comp);
				}
				else if (part.TagIs("ChatBubble"))
				{
					EmoteBubbleComponent emoteBubbleComponent = new EmoteBubbleComponent();
					emoteBubbleComponent.labelText = part.AsString();
					emoteBubbleComponent.modelTransform = base.gameObject.transform;
					if (isNPC)
					{
						emoteBubbleComponent.isNPC = true;
					}
					if (part.children != null)
					{
						emoteBubbleComponent.SerializeFrom(part);
					}
					emote.AddComponent(emoteBubbleComponent);
				}
			}
			if (!emoteValid)
			{
				continue;
			}
			// If two emotes share a name the first one kept stays, and each later one is logged
			// and makes the result false.
			if (!mEmoteDictionary.ContainsKey(emote.name))
			{
				mEmoteDictionary.Add(emote.name, emote);
				continue;
			}
			Debug.LogError("Emote " + emote.name + " is duplicated.");
			result = false;
		}
		return result;
	}

	public void LoadEmotes(TreeNode treeNode)
	{
		mLoadEmoted = treeNode;
		loadingAudio = true;
		// When LoadAsset reports that no request was queued, parsing happens immediately and no
		// callback is awaited.
		if (!DownloadManager.LoadAsset("PreloadedSoundsEmote.unity3d", OnAudioLoaded, typeof(GameObject), null, true))
		{
			LoadEmotesFromTreeNode(mLoadEmoted, false);
			loadingAudio = false;
		}
	}

	public bool LoadNPCEmotes(TreeNode treeNode)
	{
		mLoadEmoted = treeNode;
		return LoadEmotesFromTreeNode(mLoadEmoted, true);
	}

	public void LoadAssetErrorCallback(string path, object asset, object param)
	{
		// A failed asset load still parses the stored tree, without the bundle's clips.
		LoadEmotesFromTreeNode(mLoadEmoted, false);
	}

	public float DoEmote(string name, bool clickedByMe = false, long oid = -1)
	{
		return DoEmote(name, clickedByMe, oid, false);
	}

	public float DoEmote(string name, bool clickedByMe, long oid, bool force)
	{
		float duration = 0f;
		if (mEmoteDictionary.ContainsKey(name))
		{
			Emote emote = mEmoteDictionary[name];
			// Broadcasts only for the controller on the local player's object, not for NPCs or
			// other avatars.
			if (PlayerController.Instance != null && PlayerController.Instance.gameObject == base.gameObject)
			{
				NotificationService<Emote>.Notify("PlayerEmote", emote);
			}
			if (clickedByMe)
			{
				// Blocks movement here; the Wait coroutine below restores it after the emote
				// duration.
				PlayerController.Instance.readyToMove = false;
			}
			bool canPlay = true;
			// Unless forced and outside a minigame, the whole emote is skipped if any of its
			// animation clips is already playing, so a repeated click doesn't restart it.
			if (!force)
			{
				foreach (IEmoteComponent component in emote.Components)
				{
					if (!MiniGameManager.Instance.isInMinigame && component is EmoteAnimationComponent && (component as EmoteAnimationComponent).animation != null && (component as EmoteAnimationComponent).animation.IsPlaying((component as EmoteAnimationComponent).animationClipName))
					{
						canPlay = false;
						break;
					}
				}
			}
			if (canPlay)
			{
				foreach (IEmoteComponent component in emote.Components)
				{
					// Inside a minigame no component runs and the duration stays 0, so a click
					// only blocks movement until the next wait finishes.
					if (!MiniGameManager.Instance.isInMinigame)
					{
						float componentDuration = component.Execute(oid);
						if (componentDuration > duration)
						{
							duration = componentDuration;
						}
					}
				}
			}
			if (clickedByMe)
			{
				// For example, an animation (0) plus a 2.4 s local audio clip blocks movement for
				// 2.4 s.
				StartCoroutine(Wait(duration));
			}
		}
		else
		{
			Debug.LogWarning("Emote was not found! " + name);
		}
		return duration;
	}

	private IEnumerator Wait(float time)
	{
		yield return new WaitForSeconds(time);
		PlayerController.Instance.readyToMove = true;
	}

	/// <summary>
	/// param is the component handed to LoadAudioClip, so the loaded clip lands on the emote that
	/// requested it.
	/// </summary>
	private void AudioLoadedCallback(string path, object asset, object param)
	{
		(param as EmoteAudioComponent).clip = (AudioClip)asset;
	}
}
