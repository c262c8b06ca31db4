/*
 * Plays a randomly weighted emote for an NPC and shows its prop meshes while it runs.
 * SerializeFrom reads NPCAnimation entries, and UpdateDictionaries lays each one out as a range on
 * a cumulative scale kept per animation key. PlayEmote draws a number on that scale, starts the
 * matching emote through DoEmote, and runs a named coroutine that hides the props once the stored
 * duration has elapsed. StopNow cancels that coroutine and hides the props early. OnInit must run
 * first so that OnAnimation has an Animation component to use.
 */
using System.Collections;
using System.Collections.Generic;

public class NPCEmotes : EmoteController
{
	bool mPlaying = false;
	float duration = 0;
	UnityEngine.Animation animationObject = null;
	/// <summary>
	/// Maps an animation key to its emotes, and each emote holds a contiguous [min, max] slice of
	/// that key's total weight.
	/// </summary>
	Dictionary<string, List<NPCEmote>> mNPCEmotes = new Dictionary<string, List<NPCEmote>>();
	/// <summary>
	/// Running weight total per animation key, and the next emote added for that key starts at this
	/// value.
	/// </summary>
	Dictionary<string, float> mTotal = new Dictionary<string, float>();
	List<string> mCurrentProps = new List<string>();
	
	public NPCEmotes()
		:base()
	{
	}
	
	public void OnInit(UnityEngine.GameObject gameObject)
	{
		isNPC = true;
		animationObject = (UnityEngine.Animation)gameObject.GetComponentInChildren(typeof(UnityEngine.Animation));
	}
	
	private void UpdateDictionaries(string animation, float percentage, string emote, List<string> props)
	{
		NPCEmote anEmote = new NPCEmote();
		float last = 0;
		if (mTotal.ContainsKey(animation))
		{
			last = mTotal[animation];
		}
		// Ranges are cumulative: weights 30 and then 70 give [0,30] and [30,100], with a total of
		// 100.
		anEmote.minPercentage = last;
		anEmote.maxPercentage = last + percentage;
		anEmote.name = emote;
		anEmote.props = props;
		
		if (mNPCEmotes.ContainsKey(animation))
		{
			mNPCEmotes[animation].Add(anEmote);
		}
		else
		{
			List<NPCEmote> anEmotes = new List<NPCEmote>();
			anEmotes.Add(anEmote);
			mNPCEmotes.Add(animation, anEmotes);
		}
		
		if (mTotal.ContainsKey(animation))
		{
			mTotal[animation] = anEmote.maxPercentage;
		}
		else
		{
			mTotal.Add(animation, anEmote.maxPercentage);
		}
	}
	
	public float PlayEmote(string animation)
	{
		return PlayEmote(animation, false);
	}
	
	public float PlayEmote(string animation, bool force)
	{
		float playLength = 0.0f;
		float rand = 0;
		if (mTotal.ContainsKey(animation))
		{
			// With no entries for the key, rand stays 0 and the loop below is skipped, so 0 is
			// returned.
			rand = UnityEngine.Random.Range(0.0f, mTotal[animation]);
		}
		
		if (mNPCEmotes.ContainsKey(animation))
		{
			foreach(NPCEmote anEmote in mNPCEmotes[animation])
			{
				// Neighbouring ranges share an end point, so a draw on a boundary goes to the
				// earlier emote. In the example above, a draw of 30 picks the first emote.
				if (rand >= anEmote.minPercentage && rand <= anEmote.maxPercentage)
				{
					if (mPlaying)
						StopNow();
					
					mCurrentProps = anEmote.props;
					foreach (string prop in anEmote.props)
					{
						UnityEngine.Transform mesh = transform.Find(prop);
						if (mesh != null)
							SetProps(mesh, true);
					}
					DoEmote(anEmote.name, false, -1, force);
					mPlaying = true;
					// Started by name so that StopNow can cancel it with StopCoroutine(string),
					// which only affects coroutines started by name.
					StartCoroutine("WaitAndDisable", duration);
					
					// duration holds whatever OnAnimation last stored: the clip length, or 0 for a
					// missing clip.
					playLength = duration;
					return playLength;
				}
			}
		}
		return playLength;
	}
	
	/// <summary>
	/// Applies the state to this transform's object and, recursively, to every descendant.
	/// </summary>
	private void SetProps(UnityEngine.Transform mesh, bool state)
	{
		mesh.gameObject.active = state;
		foreach (UnityEngine.Transform child in mesh)
		{
			SetProps(child, state);
		}
	}
	
	private IEnumerator WaitAndDisable(float duration)
	{
		yield return new UnityEngine.WaitForSeconds(duration);
		mPlaying = false;
		foreach (string prop in mCurrentProps)
		{
			UnityEngine.Transform mesh = transform.Find(prop);
			if (mesh != null)
				SetProps(mesh, false);
		}
	}

	private void OnEmoteAnimation(string animName)
	{
		OnAnimation(animName);
	}

	private void OnAnimation(string animName)
	{
		if (animationObject.GetClip(animName) != null)
		{
			// Layer 1 lets this clip play above any clips on layer 0.
			animationObject[animName].layer = 1;
			animationObject.CrossFade(animName);
			duration = animationObject[animName].length;
		}
		else
		{
			duration = 0;
		}
	}
	
	public void StopNow()
	{
		StopCoroutine("WaitAndDisable");
		foreach (string prop in mCurrentProps)
		{
			UnityEngine.Transform mesh = transform.Find(prop);
			if (mesh != null)
				SetProps(mesh, false);
		}
	}
	
	public bool ContainsEmote(string animation)
	{
		if (mNPCEmotes.ContainsKey(animation))
		{
			return true;
		}
		else
			return false;
	}
	
	public void SerializeFrom(TreeNode root)
	{
		if (root.TagIs("NPCAnimations"))
		{
			foreach (TreeNode child in root.children)
			{
				if (child.TagIs("NPCAnimation"))
				{
					string anim = child.AsString();
					float percentage = 0.0f;
					string emote = string.Empty;
					List<string> props = new List<string>();
					bool didLoad = true;
					foreach (TreeNode baby in child.children)
					{
						if (baby.TagIs("Percentage"))
						{
							percentage = baby.AsFloat();
						}
						else if (baby.TagIs("Prop"))
						{
							props.Add(baby.AsString());
						}
						else if (baby.TagIs("Emote"))
						{
							emote = baby.AsString();
							// When the Emote node has children, LoadNPCEmotes runs on the
							// enclosing NPCAnimation node, and a false result drops the whole
							// entry.
							if (baby.children != null && !LoadNPCEmotes(child))
							{
								didLoad = false;
							}
						}
					}
					if (didLoad)
					{
						UpdateDictionaries(anim, percentage, emote, props);
					}
				}
			}
		}
	}
	
	private class NPCEmote
	{
		public string name;
		public List<string> props;
		public float minPercentage;
		public float maxPercentage;
	}
}
