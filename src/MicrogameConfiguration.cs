/*
 * Holds a microgame's settings and fills them from a config tree node, matching child tags
 * case-insensitively. A setting keeps its default when its tag is absent, and a missing or unknown
 * trigger_type is logged as an error.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public class MicrogameConfiguration : IMicrogameConfiguration
{
	public int numHitsToWin = 1;

	public string audio_bgm = string.Empty;

	public int numErrorsAllowed;

	public string layout = string.Empty;

	public string instruction;

	private TriggerType mTriggerType = TriggerType.OnEnterRegion;

	private float mTriggerDistance = 2f;

	private bool mDisablePlayer = true;

	public float TriggerDistance
	{
		get
		{
			return mTriggerDistance;
		}
		set
		{
			mTriggerDistance = value;
		}
	}

	public TriggerType triggerType
	{
		get
		{
			return mTriggerType;
		}
	}

	public bool disablePlayer
	{
		get
		{
			return mDisablePlayer;
		}
	}

	public virtual void Serialize(TreeNode pConfigNode)
	{
		bool hasTriggerType = false;
		if (pConfigNode != null)
		{
			foreach (TreeNode child in pConfigNode.children)
			{
				if (child.tag.ToLower() == "trigger_distance")
				{
					// TryParse writes 0 when parsing fails, so a malformed value replaces the
					// default of 2 here. The int and bool settings below behave the same way, with
					// a failed bool becoming false.
					float.TryParse(child.value.ToString(), out mTriggerDistance);
				}
				else if (child.tag.ToLower() == "trigger_type")
				{
					// IsDefined matches member names exactly, so the case-insensitive Parse runs
					// only for an exact name. Any other value keeps OnEnterRegion and leaves
					// hasTriggerType false.
					if (System.Enum.IsDefined(typeof(TriggerType), child.value.ToString()))
					{
						mTriggerType = (TriggerType)System.Enum.Parse(typeof(TriggerType), child.value.ToString(), true);
						hasTriggerType = true;
					}
				}
				else if (child.tag.ToLower() == "num_hits_to_win")
				{
					int.TryParse(child.value.ToString(), out numHitsToWin);
				}
				else if (child.tag.ToLower() == "num_errors_allowed")
				{
					int.TryParse(child.value.ToString(), out numErrorsAllowed);
				}
				else if (child.tag.ToLower() == "bgm_audio")
				{
					// Unescape turns escape sequences written in the value into their actual
					// characters.
					audio_bgm = Regex.Unescape(child.value.ToString());
				}
				else if (child.tag.ToLower() == "layout")
				{
					layout = child.value.ToString();
				}
				else if (child.tag.ToLower() == "instruction_text")
				{
					instruction = child.value.ToString();
				}
				else if (child.tag.ToLower() == "disable_player")
				{
					bool.TryParse(child.value.ToString(), out mDisablePlayer);
				}
			}
		}
		if (!hasTriggerType)
		{
			Debugger.LogError("Microgame is missing trigger_type, potential issue here");
		}
	}
}
