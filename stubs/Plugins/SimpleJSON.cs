// Stand-in for the SimpleJSON plug-in's JSONNode and JSON.Parse: the parsing and the JSON text are System.Text.Json's.
using System.Globalization;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public class JSONNode
	{
		private readonly JsonNode mNode;

		internal JSONNode(JsonNode node)
		{
			mNode = node;
		}

		/// <summary>
		/// The member of an object by name; a missing member, a JSON null or a node that is no object
		/// gives null.
		/// </summary>
		public JSONNode this[string key]
		{
			get
			{
				JsonObject obj = mNode as JsonObject;
				JsonNode child;
				if (obj == null || !obj.TryGetPropertyValue(key, out child) || child == null)
				{
					return null;
				}
				return new JSONNode(child);
			}
		}

		/// <summary>
		/// A string's text; any other node's JSON text.
		/// </summary>
		public string Value
		{
			get
			{
				JsonValue value = mNode as JsonValue;
				string text;
				if (value != null && value.TryGetValue(out text))
				{
					return text;
				}
				return mNode.ToJsonString();
			}
		}

		/// <summary>
		/// The value as a whole number ("12", 12 and 12.7 give 12); 0 when it is no number.
		/// </summary>
		public int AsInt
		{
			get
			{
				double number;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (int)number : 0;
			}
		}

		public override string ToString()
		{
			return mNode.ToJsonString();
		}

		public static implicit operator string(JSONNode node)
		{
			return node == null ? null : node.Value;
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			JsonNode node = JsonNode.Parse(text);
			return node == null ? null : new JSONNode(node);
		}
	}
}
