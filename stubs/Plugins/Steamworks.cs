// Stand-in for the Steam client wrapper (ManagedSteam's Steamworks component): Steam is not running here, so the overlay is off, Steam keeps no achievement or stat, and no purchase is ever authorised.
using System;
using UnityEngine;

public class Steamworks : MonoBehaviour
{
	/// <summary>
	/// Set while a Steamworks component exists (the game adds one when it runs as a Steam build).
	/// </summary>
	public static Steamworks activeInstance;
	/// <summary>The Steam client's interfaces, there whether or not a component exists.</summary>
	public static readonly ManagedSteam.SteamClient SteamInterface = new ManagedSteam.SteamClient();

	void Awake()
	{
		activeInstance = this;
	}

	void OnDestroy()
	{
		if (activeInstance == this)
		{
			activeInstance = null;
		}
	}

	// No Steam user is logged on, and no app id was given by Steam.
	public ulong GetSteamID()
	{
		return 0;
	}

	public uint GetSteamAppID()
	{
		return 0;
	}

	public bool SetAchievement(string name)
	{
		return false;
	}

	public bool ClearAchievement(string name)
	{
		return false;
	}
}

namespace ManagedSteam
{
	public class SteamClient
	{
		public readonly SteamUtils Utils = new SteamUtils();
		public readonly SteamStats Stats = new SteamStats();
		public readonly SteamUser User = new SteamUser();
	}

	public class SteamUtils
	{
		public bool IsOverlayEnabled()
		{
			return false;
		}
	}

	public class SteamStats
	{
		public bool ResetAllStats(bool achievementsToo)
		{
			return false;
		}
	}

	public class SteamUser
	{
		/// <summary>
		/// Raised when the user answers a purchase in the Steam overlay; with Steam not running it is
		/// never raised.
		/// </summary>
		public event Action<CallbackStructures.MicroTxnAuthorizationResponse> MicroTxnAuthorizationResponse;
	}

	public static class CallbackStructures
	{
		public struct MicroTxnAuthorizationResponse
		{
			// Non-zero when the user authorised the purchase.
			public byte Authorized;
		}
	}
}
