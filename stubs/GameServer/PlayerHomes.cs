// Stand-in game server: each player's home, the items placed in its mazes (the yard and the house) and the rest of the inventory, and the votes cast on a home.
using System.Collections.Generic;

/// <summary>
/// A player's items start as the data file's: GET_MAZE_ITEMS's placed in the mazes, the rest
/// GET_INVENTORY_OBJECTS's. PLACE_MAZE_ITEM puts an inventory item into the maze it names, at
/// its position and rotation, or moves a placed one there; REMOVE_MAZE_ITEM and
/// REMOVE_AND_DETACH_MAZE_ITEM take it back to the inventory. GET_MAZE_ITEMS answers the items
/// placed in the maze asked for, GET_INVENTORY_OBJECTS the others. CREATE_PLAYER_VOTED answers
/// a home's votes (the data file's count and those cast here) and whether the player may still
/// vote on it; VOTE_ON_PLAYER_VOTED counts a player's first vote on a home only. An item won (a
/// prize of the wheel, PrizeWheels, or a collection's gift) joins the inventory.
/// </summary>
public class PlayerHomes
{
	private class Home
	{
		public List<GSFPlayerItem> placed;
		public List<GSFPlayerItem> inventory;
	}

	private readonly ServerData mData;
	private readonly Dictionary<long, Home> mHomes = new Dictionary<long, Home>();
	private readonly Dictionary<long, HashSet<long>> mVoters = new Dictionary<long, HashSet<long>>();
	private long mNextItem = 1000;

	public PlayerHomes(ServerData data)
	{
		mData = data;
	}

	/// <summary>A player's (or an instance's) key; a session that has not logged in is 0.</summary>
	private static long Key(GSFOID id)
	{
		return id == null ? 0 : id.ToLong();
	}

	private Home Of(GSFOID playerId)
	{
		Home home;
		if (!mHomes.TryGetValue(Key(playerId), out home))
		{
			home = new Home();
			home.placed = ((GSFGetMazeItemsSvc.GSFResponse)mData.Response(GSFUserMessageTypes.GET_MAZE_ITEMS, typeof(GSFGetMazeItemsSvc.GSFResponse))).mazeItems ?? new List<GSFPlayerItem>();
			home.inventory = ((GSFGetInventoryObjectsSvc.GSFResponse)mData.Response(GSFUserMessageTypes.GET_INVENTORY_OBJECTS, typeof(GSFGetInventoryObjectsSvc.GSFResponse))).playerItems ?? new List<GSFPlayerItem>();
			mHomes[Key(playerId)] = home;
		}
		return home;
	}

	public GSFGetMazeItemsSvc.GSFResponse MazeItems(GSFOID playerId, GSFOID mazeId)
	{
		GSFGetMazeItemsSvc.GSFResponse items = new GSFGetMazeItemsSvc.GSFResponse();
		lock (mHomes)
		{
			items.mazeItems = Of(playerId).placed.FindAll(i => mazeId == null || i.playerMazeId == mazeId);
		}
		return items;
	}

	public GSFGetInventoryObjectsSvc.GSFResponse Inventory(GSFOID playerId)
	{
		GSFGetInventoryObjectsSvc.GSFResponse items = new GSFGetInventoryObjectsSvc.GSFResponse();
		lock (mHomes)
		{
			items.playerItems = new List<GSFPlayerItem>(Of(playerId).inventory);
		}
		return items;
	}

	/// <summary>An item of the inventory or of a maze goes to the maze at the place asked; false for an item the player does not have.</summary>
	public bool Place(GSFOID playerId, GSFPlaceMazeItemSvc.GSFRequest place)
	{
		lock (mHomes)
		{
			Home home = Of(playerId);
			GSFPlayerItem item = home.placed.Find(i => i.oid == place.inventoryID);
			if (item == null)
			{
				item = home.inventory.Find(i => i.oid == place.inventoryID);
				if (item == null)
				{
					return false;
				}
				home.inventory.Remove(item);
				home.placed.Add(item);
			}
			item.playerMazeId = place.playerMazeID;
			item.inventoryPosition = new GSFInventoryPosition();
			item.inventoryPosition.objectPosition = place.objectPosition;
			item.inventoryPosition.rotation = place.rotation;
			return true;
		}
	}

	/// <summary>
	/// Items won: a new one in the inventory of that many, of the data file's inventory item of that
	/// kind, or else of its item (GET_PUBLIC_ITEMS_BY_OIDS's); the player item given, null for an item
	/// the data file does not have.
	/// </summary>
	public GSFPlayerItem Give(GSFOID playerId, GSFOID itemId, int count)
	{
		GSFPlayerItem won = ((GSFGetInventoryObjectsSvc.GSFResponse)mData.Response(GSFUserMessageTypes.GET_INVENTORY_OBJECTS, typeof(GSFGetInventoryObjectsSvc.GSFResponse))).playerItems.Find(p => p.item.oid == itemId);
		if (won == null)
		{
			won = new GSFPlayerItem();
			won.item = ((GSFGetPublicItemsByOIDsSvc.GSFResponse)mData.Response(GSFUserMessageTypes.GET_PUBLIC_ITEMS_BY_OIDS, typeof(GSFGetPublicItemsByOIDsSvc.GSFResponse))).items.Find(i => i.oid == itemId);
			if (won.item == null)
			{
				return null;
			}
		}
		lock (mHomes)
		{
			won.oid = new GSFOID(4, 24, 0, ++mNextItem);
			won.quantity = count;
			Of(playerId).inventory.Add(won);
		}
		return won;
	}

	/// <summary>A placed item goes back to the inventory; false for one that is not placed.</summary>
	public bool Remove(GSFOID playerId, GSFOID itemId)
	{
		lock (mHomes)
		{
			Home home = Of(playerId);
			GSFPlayerItem item = home.placed.Find(i => i.oid == itemId);
			if (item == null)
			{
				return false;
			}
			home.placed.Remove(item);
			item.playerMazeId = null;
			item.inventoryPosition = null;
			home.inventory.Add(item);
			return true;
		}
	}

	/// <summary>
	/// The home's votes: the data file's count (CREATE_PLAYER_VOTED's) and one for each player
	/// who voted here; a vote counts only the player's first (vote false asks without voting).
	/// </summary>
	public GSFPlayerVoted Votes(GSFOID playerId, GSFOID instanceId, bool vote, out bool canVote)
	{
		GSFCreatePlayerVotedSvc.GSFResponse data = (GSFCreatePlayerVotedSvc.GSFResponse)mData.Response(GSFUserMessageTypes.CREATE_PLAYER_VOTED, typeof(GSFCreatePlayerVotedSvc.GSFResponse));
		GSFPlayerVoted voted = data.playerVoted ?? new GSFPlayerVoted();
		voted.instanceID = instanceId;
		lock (mVoters)
		{
			HashSet<long> voters;
			if (!mVoters.TryGetValue(Key(instanceId), out voters))
			{
				voters = new HashSet<long>();
				mVoters[Key(instanceId)] = voters;
			}
			if (vote)
			{
				voters.Add(Key(playerId));
			}
			voted.totalVotes += voters.Count;
			canVote = !voters.Contains(Key(playerId));
		}
		return voted;
	}
}
