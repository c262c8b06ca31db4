#if RELEASE
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Builds the message a header announces. A response of message type N carries X.GSFResponse,
/// where X is the service class of N: GSFGetSiteFrameSvc for GET_SITE_FRAME in the user server's
/// numbers (GSFUserMessageTypes), GSFSyncLoginSvc for LOGIN in the sync server's
/// (GSFSyncMessageTypes). A notify is the *Notify class whose header has its service class and
/// message type.
/// </summary>
public class AWMessageFactory : GSFBitProtocolCodec.IMessageFactory
{
	/// <summary>
	/// Service classes whose names do not spell their message type.
	/// </summary>
	private static readonly Dictionary<int, Type> sUserServicesByNumber = new Dictionary<int, Type>()
	{
		{ GSFUserMessageTypes.GET_CMS_ITEMCATEGORIES, typeof(GSFGetItemCategoriesSvc) },
		{ GSFUserMessageTypes.UPDATE_PLAYER_NAME, typeof(GSFSelectedPlayerNameSvc) },
		{ GSFUserMessageTypes.GET_PLAYER_GAMES_BY_ZONE, typeof(GSFGetZoneGamesSvc) },
		{ GSFUserMessageTypes.GET_STORE_ITEMS_FOR_ITEMS, typeof(GSFSellItemInfoSvc) }
	};

	private static Dictionary<long, Type> sServices;
	private static Dictionary<long, Type> sNotifies;

	public GSFMessage BuildMessage(MessageHeader header)
	{
		if (header.IsNotify)
		{
			Type notifyType = FindNotify(header.svcClass, header.msgType);
			if (notifyType == null)
			{
				return null;
			}
			GSFMessage notify = (GSFMessage)Activator.CreateInstance(notifyType);
			notify.Header = header;
			return notify;
		}
		Type service = FindService(header.svcClass, header.msgType);
		if (service == null || !header.IsResponse)
		{
			return null;
		}
		return new GSFResponseMessage(header, service.GetNestedType("GSFResponse"));
	}

	/// <summary>
	/// The service class (X of X.GSFRequest and X.GSFResponse) of a message type, or null.
	/// </summary>
	public static Type FindService(int svcClass, int msgType)
	{
		lock (sUserServicesByNumber)
		{
			if (sServices == null)
			{
				sServices = MapServices();
			}
		}
		Type service;
		return sServices.TryGetValue(Key(svcClass, msgType), out service) ? service : null;
	}

	/// <summary>
	/// The notify class of a message type, or null.
	/// </summary>
	public static Type FindNotify(int svcClass, int msgType)
	{
		lock (sUserServicesByNumber)
		{
			if (sNotifies == null)
			{
				sNotifies = MapNotifies();
			}
		}
		Type notify;
		return sNotifies.TryGetValue(Key(svcClass, msgType), out notify) ? notify : null;
	}

	private static long Key(int svcClass, int msgType)
	{
		return ((long)svcClass << 32) | (uint)msgType;
	}

	private static Dictionary<long, Type> MapServices()
	{
		Dictionary<string, int> userNumbers = NumbersByName(typeof(GSFUserMessageTypes));
		Dictionary<string, int> syncNumbers = NumbersByName(typeof(GSFSyncMessageTypes));
		Dictionary<long, Type> services = new Dictionary<long, Type>();
		foreach (Type type in typeof(GSFService).Assembly.GetTypes())
		{
			if (!type.IsSubclassOf(typeof(GSFService)) || !type.Name.StartsWith("GSF") || !type.Name.EndsWith("Svc") || type.GetNestedType("GSFResponse") == null)
			{
				continue;
			}
			string name = type.Name.Substring(3, type.Name.Length - 6).ToLowerInvariant();
			int number;
			if (type.IsSubclassOf(typeof(GSFSyncService)))
			{
				if (name.StartsWith("sync"))
				{
					name = name.Substring(4);
				}
				if (syncNumbers.TryGetValue(name, out number))
				{
					services[Key((int)ServiceClass.SyncServer, number)] = type;
				}
			}
			else if (userNumbers.TryGetValue(name, out number))
			{
				services[Key((int)ServiceClass.UserServer, number)] = type;
			}
		}
		foreach (KeyValuePair<int, Type> pair in sUserServicesByNumber)
		{
			services[Key((int)ServiceClass.UserServer, pair.Key)] = pair.Value;
		}
		return services;
	}

	/// <summary>
	/// The int constants of a message type table, keyed by name without underscores in lower case
	/// (GET_SITE_FRAME as getsiteframe).
	/// </summary>
	private static Dictionary<string, int> NumbersByName(Type table)
	{
		Dictionary<string, int> numbers = new Dictionary<string, int>();
		foreach (FieldInfo field in table.GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			if (field.IsLiteral && field.FieldType == typeof(int) && field.Name != "MAX_TYPE")
			{
				numbers[field.Name.Replace("_", "").ToLowerInvariant()] = (int)field.GetRawConstantValue();
			}
		}
		return numbers;
	}

	private static Dictionary<long, Type> MapNotifies()
	{
		Dictionary<long, Type> notifies = new Dictionary<long, Type>();
		foreach (Type type in typeof(GSFNotifyMsg).Assembly.GetTypes())
		{
			if (type.IsAbstract || !type.IsSubclassOf(typeof(GSFNotifyMsg)) || type.GetConstructor(Type.EmptyTypes) == null)
			{
				continue;
			}
			GSFMessage notify = (GSFMessage)Activator.CreateInstance(type);
			notifies[Key(notify.Header.svcClass, notify.Header.msgType)] = type;
		}
		return notifies;
	}
}
#endif
