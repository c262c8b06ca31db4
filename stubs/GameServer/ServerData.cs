// Stand-in game server: its data file (data.json), read into the game's own GSF classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

/// <summary>
/// The data file: "syncPort", "statusPort" and "statusPage" (the status page's text), "accounts" (name, password and the "login" answer) and "responses"
/// (answers keyed by GSFUserMessageTypes name), "npcQuests" (an NPC's quests, by the NPC's id, in
/// the order it offers them) and "questRules" (a quest's rule property, by the quest's id). An answer is a JSON object whose members are the
/// public fields of the service's GSFResponse; ids are written "class,type,server,number", bytes in base64.
/// </summary>
public class ServerData
{
	public class Account
	{
		public string name;
		public string password;
		public JsonElement login;
	}

	public int syncPort;
	public int statusPort;
	public string statusPage = string.Empty;
	public List<Account> accounts = new List<Account>();
	public Dictionary<string, JsonElement> responses = new Dictionary<string, JsonElement>();
	public Dictionary<long, List<GSFQuest>> npcQuests = new Dictionary<long, List<GSFQuest>>();
	public Dictionary<long, GSFRuleProperty> questRules = new Dictionary<long, GSFRuleProperty>();

	public static ServerData Load(string file)
	{
		ServerData data = new ServerData();
		using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
		{
			JsonElement root = doc.RootElement;
			data.syncPort = root.GetProperty("syncPort").GetInt32();
			data.statusPort = root.GetProperty("statusPort").GetInt32();
			data.statusPage = root.GetProperty("statusPage").GetString();
			foreach (JsonElement a in root.GetProperty("accounts").EnumerateArray())
			{
				Account account = new Account();
				account.name = a.GetProperty("name").GetString();
				account.password = a.GetProperty("password").GetString();
				account.login = a.GetProperty("login").Clone();
				data.accounts.Add(account);
			}
			foreach (JsonProperty p in root.GetProperty("responses").EnumerateObject())
			{
				data.responses[p.Name] = p.Value.Clone();
			}
			foreach (JsonProperty p in root.GetProperty("npcQuests").EnumerateObject())
			{
				data.npcQuests[Oid(p.Name).ToLong()] = (List<GSFQuest>)ToObject(p.Value, typeof(List<GSFQuest>));
			}
			foreach (JsonProperty p in root.GetProperty("questRules").EnumerateObject())
			{
				data.questRules[Oid(p.Name).ToLong()] = (GSFRuleProperty)ToObject(p.Value, typeof(GSFRuleProperty));
			}
		}
		return data;
	}

	public Account FindAccount(string name)
	{
		return accounts.Find(a => a.name == name);
	}

	/// <summary>
	/// The answer the file holds for a message type, or an empty one of the given type.
	/// </summary>
	public object Response(int msgType, Type responseType)
	{
		foreach (FieldInfo field in typeof(GSFUserMessageTypes).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			JsonElement json;
			if (field.IsLiteral && field.Name != "MAX_TYPE" && field.GetRawConstantValue().Equals(msgType) && responses.TryGetValue(field.Name, out json))
			{
				return ToObject(json, responseType);
			}
		}
		return Create(responseType);
	}

	public static object ToObject(JsonElement json, Type type)
	{
		if (json.ValueKind == JsonValueKind.Null)
		{
			return null;
		}
		Type underlying = Nullable.GetUnderlyingType(type);
		if (underlying != null)
		{
			type = underlying;
		}
		if (type == typeof(GSFOID))
		{
			if (json.ValueKind == JsonValueKind.Number)
			{
				return new GSFOID(json.GetInt64());
			}
			return Oid(json.GetString());
		}
		if (type == typeof(string))
		{
			return json.GetString();
		}
		if (type == typeof(byte[]))
		{
			return json.GetBytesFromBase64();
		}
		if (type.IsEnum)
		{
			return Enum.Parse(type, json.GetString());
		}
		if (type == typeof(DateTime))
		{
			return json.GetString() == "now" ? DateTime.UtcNow : DateTime.Parse(json.GetString(), CultureInfo.InvariantCulture);
		}
		if (type.IsPrimitive)
		{
			return Convert.ChangeType(json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.False ? (object)json.GetBoolean() : json.GetDouble(), type, CultureInfo.InvariantCulture);
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			IList list = (IList)Activator.CreateInstance(type);
			foreach (JsonElement item in json.EnumerateArray())
			{
				list.Add(ToObject(item, type.GetGenericArguments()[0]));
			}
			return list;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
		{
			IDictionary map = (IDictionary)Activator.CreateInstance(type);
			foreach (JsonProperty p in json.EnumerateObject())
			{
				map[p.Name] = ToObject(p.Value, type.GetGenericArguments()[1]);
			}
			return map;
		}
		object obj = Create(type);
		foreach (JsonProperty p in json.EnumerateObject())
		{
			FieldInfo field = type.GetField(p.Name, BindingFlags.Public | BindingFlags.Instance);
			if (field == null)
			{
				throw new InvalidDataException(type.Name + " has no field " + p.Name);
			}
			field.SetValue(obj, ToObject(p.Value, field.FieldType));
		}
		return obj;
	}

	/// <summary>An id written "class,type,server,number".</summary>
	public static GSFOID Oid(string text)
	{
		string[] parts = text.Split(',');
		return new GSFOID(byte.Parse(parts[0]), byte.Parse(parts[1]), byte.Parse(parts[2]), long.Parse(parts[3]));
	}

	/// <summary>
	/// A new instance, made without a constructor where the class has no parameterless one.
	/// </summary>
	public static object Create(Type type)
	{
		return type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
	}
}
