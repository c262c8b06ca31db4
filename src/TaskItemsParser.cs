/*
 * Parses a task's item nodes into TaskObjectInfo objects in the constructor and exposes them
 * through Items and Fail. Each item child is read field by field into locals that hold defaults.
 * The item is then checked for its three required fields, given a microgame configuration built
 * from its type and filled from its configuration node, and added to the list. Bad items are
 * logged and skipped, never thrown, so Items can hold the good ones while Fail is true.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Reads a task's "items" node into TaskObjectInfo entries, one per "item" child. Tags are
/// compared in lower case like the delivery targets': id, gsfoid, assetbundle, collectamount,
/// spawnamount, showinui, set (one per spawn set), npcname, icon, sync, follow, cinematic,
/// gameintro, microgame and microgame_configuration. An item without id, gsfoid or assetbundle
/// makes the parse fail.
/// </summary>
public class TaskItemsParser
{
	private List<TaskObjectInfo> mItems = new List<TaskObjectInfo>();
	/// <summary>
	/// Set when any item lacks a required field or when no item is read at all. Items that did
	/// parse stay in Items.
	/// </summary>
	private bool mFail = false;

	public TaskItemsParser(TreeNode node)
	{
		foreach (TreeNode item in node.children)
		{
			// Children with other tags are skipped without a log, unlike unknown fields inside an
			// item, which are logged.
			if (item.tag.ToLower() != "item")
			{
				continue;
			}

			string id = null;
			GSFOID gsfOid = null;
			string assetBundle = null;
			int collectAmount = 0;
			// -1 marks spawnamount as not given, while a written 0 or more is kept as it is.
			int spawnAmount = -1;
			bool showInUI = true;
			List<string> sets = new List<string>();
			string npcName = null;
			string iconPath = null;
			bool sync = true;
			bool follow = false;
			bool cinematic = false;
			string gameIntro = string.Empty;
			MicrogameType microgameType = MicrogameType.None;
			MicrogameConfiguration microgameConfiguration = null;
			// Kept aside because the configuration can only be built once the microgame type is
			// known, and the two tags may come in either order.
			TreeNode configurationNode = null;

			foreach (TreeNode field in item.children)
			{
				// A repeated tag overwrites the earlier value, except set, which adds one set name
				// per occurrence in document order.
				switch (field.tag.ToLower())
				{
					case "id":
						id = field.AsString();
						break;
					case "gsfoid":
						// A gsfoid that cannot be read leaves gsfOid null after ParseGSFOID logs,
						// so the item then fails as missing it.
						gsfOid = ParseGSFOID(field);
						break;
					case "assetbundle":
						assetBundle = field.AsString();
						break;
					case "collectamount":
						collectAmount = field.AsInt();
						break;
					case "spawnamount":
						spawnAmount = field.AsInt();
						break;
					case "showinui":
						showInUI = field.AsBool();
						break;
					case "set":
						sets.Add(field.AsString());
						break;
					case "npcname":
						npcName = field.AsString();
						break;
					case "icon":
						iconPath = field.AsString();
						break;
					case "sync":
						sync = field.AsBool();
						break;
					case "follow":
						follow = field.AsBool();
						break;
					case "cinematic":
						cinematic = field.AsBool();
						break;
					case "gameintro":
						gameIntro = field.AsString();
						break;
					case "microgame":
						microgameType = ParseMicrogameType(field.AsString());
						break;
					case "microgame_configuration":
						configurationNode = field;
						break;
					default:
						Debugger.LogError("Field " + field.tag + " unknown");
						break;
				}
			}

			if (id == null || gsfOid == null || assetBundle == null)
			{
				Debugger.LogError("Task item needs id, gsfoid and assetbundle");
				mFail = true;
				continue;
			}

			// An unknown microgame name has already become None, so such an item gets no
			// configuration. A type that CreateConfiguration does not list gives null, and the
			// item's configuration node is then ignored.
			if (microgameType != MicrogameType.None)
			{
				microgameConfiguration = CreateConfiguration(microgameType);
				if (microgameConfiguration != null && configurationNode != null)
				{
					microgameConfiguration.Serialize(configurationNode);
				}
			}

			// Without a spawn amount, as many are spawned as have to be collected.
			if (spawnAmount < 0)
			{
				spawnAmount = collectAmount;
			}

			TaskObjectInfo info = new TaskObjectInfo(assetBundle, collectAmount, spawnAmount, showInUI, id, npcName, gsfOid, sets, iconPath, sync, microgameType, microgameConfiguration);
			info.Follow = follow;
			info.Cinematic = cinematic;
			info.MinigameInfo.GameIntro = gameIntro;
			mItems.Add(info);
		}

		// An items node with no valid item fails even when nothing was logged, for example one
		// with no item children.
		if (mItems.Count == 0)
		{
			mFail = true;
		}
	}

	public List<TaskObjectInfo> Items
	{
		get { return mItems; }
	}

	public bool Fail
	{
		get { return mFail; }
	}

	/// <summary>
	/// A GSFOID written as its object number (a long), in the node's value.
	/// </summary>
	public static GSFOID ParseGSFOID(TreeNode node)
	{
		long number;
		// The trimmed value must parse as a long. " 42 " gives GSFOID(42), while "12.5" or "4x" is
		// logged and gives null.
		if (node == null || node.value == null || !long.TryParse(node.value.ToString().Trim(), out number))
		{
			Debugger.LogError("Cannot read a gsfoid from " + (node != null ? node.tag : "null"));
			return null;
		}
		return new GSFOID(number);
	}

	private static MicrogameType ParseMicrogameType(string name)
	{
		// Names are matched without regard to case against every MicrogameType, so "memotest"
		// gives Memotest. When nothing matches, the error is logged and None is returned.
		foreach (MicrogameType type in Enum.GetValues(typeof(MicrogameType)))
		{
			if (type.ToString().ToLower() == name.ToLower())
			{
				return type;
			}
		}
		Debugger.LogError("Microgame not found: " + name);
		return MicrogameType.None;
	}

	/// <summary>
	/// Returns a new configuration for every item; None and any type not listed give null.
	/// </summary>
	private static MicrogameConfiguration CreateConfiguration(MicrogameType type)
	{
		switch (type)
		{
			case MicrogameType.SequenceMatcher: return new SequenceMatchGameConfiguration();
			case MicrogameType.Matcher: return new MatchGameConfiguration();
			case MicrogameType.Gesture: return new GestureGameConfiguration();
			case MicrogameType.SequenceSwap: return new SequenceSwapGameConfiguration();
			case MicrogameType.SequenceSimon: return new SequenceSimonGameConfiguration();
			case MicrogameType.BarMatch: return new BarMatchGameConfiguration();
			case MicrogameType.Memotest: return new MemoGameConfiguration();
			case MicrogameType.ConnectTheDots: return new MgConnectTheDotsConfiguration();
			case MicrogameType.PuzzleGame: return new PuzzleGameConfiguration();
			case MicrogameType.NeighborSwap: return new NeighborSwapGameConfiguration();
			case MicrogameType.ItemDelivery: return new ItemDeliveryGameConfiguration();
		}
		return null;
	}
}
