using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// A tagged tree that layouts, skins and config files are read into. Each node has a tag, an
/// optional value and its children.
///
/// Text form, one node a line. FromBytes gives the file's top node (a layout's "UI", a language
/// file's "Root", a zone's "Property"); only a file of several top nodes gives a node without a
/// tag that holds them:
///     Tag = value
///     {
///         Child Tag = value
///     }
/// A line without '=' is a node without a value; "{" and "}" hold the children of the node on the
/// line before them; blank lines and lines starting with "//" are skipped. A value is read as a bool
/// (true/false), an int (or long), a float, a Vector2/3/4 (2 to 4 numbers split by commas), or else
/// as a string; a string in double quotes stays a string (with \" \\ \n \t escapes).
/// </summary>
public class TreeNode
{
	public string tag;

	public List<TreeNode> children = new List<TreeNode>();

	/// <summary>
	/// State a view keeps on the node (a tree view marks expanded nodes); not part of the text.
	/// </summary>
	public Flags flags = new Flags();

	// Text the value was read from, so AsString gives back what the file said
	private string mText;

	private object mValue;

	public TreeNode()
	{
	}

	public TreeNode(string tag)
	{
		this.tag = tag;
	}

	public TreeNode(string tag, object value)
	{
		this.tag = tag;
		mValue = value;
	}

	public object value
	{
		get { return mValue; }
		set { mValue = value; mText = null; }
	}

	public bool hasChildren
	{
		get { return children.Count > 0; }
	}

	public bool TagIs(string name)
	{
		return string.Equals(tag, name, StringComparison.OrdinalIgnoreCase);
	}

	public bool ValueIs(string name)
	{
		return string.Equals(AsString(), name, StringComparison.OrdinalIgnoreCase);
	}

	public TreeNode AddChild(TreeNode child)
	{
		children.Add(child);
		return child;
	}

	public TreeNode AddChild(string tag)
	{
		return AddChild(new TreeNode(tag));
	}

	public TreeNode AddChild(string tag, object value)
	{
		return AddChild(new TreeNode(tag, value));
	}

	/// <summary>
	/// The first direct child with the given tag, or null.
	/// </summary>
	public TreeNode GetChild(string tag)
	{
		foreach (TreeNode child in children)
		{
			if (child.TagIs(tag)) return child;
		}
		return null;
	}

	/// <summary>
	/// The first node with the given tag among the children, then (if recursive) their descendants,
	/// depth first; null if there is none.
	/// </summary>
	public TreeNode FindChild(string tag)
	{
		return FindChild(tag, true);
	}

	public TreeNode FindChild(string tag, bool recursive)
	{
		TreeNode found = GetChild(tag);
		if (found != null || !recursive) return found;

		foreach (TreeNode child in children)
		{
			found = child.FindChild(tag, true);
			if (found != null) return found;
		}
		return null;
	}

	/// <summary>
	/// The value of the first node with the given tag, converted to T; default(T) if there is none.
	/// </summary>
	public T FindChild<T>(string tag)
	{
		TreeNode node = FindChild(tag);
		if (node == null || node.value == null) return default(T);
		if (node.value is T) return (T)node.value;
		if (typeof(T) == typeof(string)) return (T)(object)node.AsString();
		return (T)Convert.ChangeType(node.value, typeof(T), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Every node with the given tag in the whole subtree, depth first.
	/// </summary>
	public List<TreeNode> FindChildGroup(string tag)
	{
		List<TreeNode> group = new List<TreeNode>();
		CollectGroup(tag, group);
		return group;
	}

	private void CollectGroup(string tag, List<TreeNode> group)
	{
		foreach (TreeNode child in children)
		{
			if (child.TagIs(tag)) group.Add(child);
			child.CollectGroup(tag, group);
		}
	}

	public List<TreeNode> GetChildsByTagName(string tag)
	{
		List<TreeNode> list = new List<TreeNode>();
		foreach (TreeNode child in children)
		{
			if (child.TagIs(tag)) list.Add(child);
		}
		return list;
	}

	public TreeNode Clone()
	{
		TreeNode node = new TreeNode(tag, mValue);
		node.mText = mText;
		foreach (TreeNode child in children)
		{
			node.children.Add(child.Clone());
		}
		return node;
	}

	#region Values

	public string AsString()
	{
		if (mText != null) return mText;
		if (mValue == null) return string.Empty;
		return FormatValue(mValue);
	}

	public int AsInt()
	{
		if (mValue == null) return 0;
		if (mValue is string) return int.Parse((string)mValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
		return Convert.ToInt32(mValue, CultureInfo.InvariantCulture);
	}

	public float AsFloat()
	{
		if (mValue == null) return 0f;
		if (mValue is string) return float.Parse((string)mValue, NumberStyles.Float, CultureInfo.InvariantCulture);
		return Convert.ToSingle(mValue, CultureInfo.InvariantCulture);
	}

	public bool AsBool()
	{
		if (mValue == null) return false;
		if (mValue is string) return bool.Parse((string)mValue);
		return Convert.ToBoolean(mValue, CultureInfo.InvariantCulture);
	}

	public Vector2 AsVector2()
	{
		Vector4 v = AsVector4();
		return new Vector2(v.x, v.y);
	}

	public Vector3 AsVector3()
	{
		Vector4 v = AsVector4();
		return new Vector3(v.x, v.y, v.z);
	}

	public Vector4 AsVector4()
	{
		if (mValue is Vector4) return (Vector4)mValue;
		if (mValue is Vector3) { Vector3 v = (Vector3)mValue; return new Vector4(v.x, v.y, v.z, 0f); }
		if (mValue is Vector2) { Vector2 v = (Vector2)mValue; return new Vector4(v.x, v.y, 0f, 0f); }
		if (mValue is Color) { Color c = (Color)mValue; return new Vector4(c.r, c.g, c.b, c.a); }
		if (mValue is Quaternion) { Quaternion q = (Quaternion)mValue; return new Vector4(q.x, q.y, q.z, q.w); }
		if (mValue == null) return new Vector4(0f, 0f, 0f, 0f);
		float f = AsFloat();
		return new Vector4(f, 0f, 0f, 0f);
	}

	/// <summary>
	/// Read from 3 numbers (r, g, b; alpha 1) or 4 (r, g, b, a).
	/// </summary>
	public Color AsColor()
	{
		if (mValue is Color) return (Color)mValue;
		Vector4 v = AsVector4();
		return new Color(v.x, v.y, v.z, mValue is Vector3 ? 1f : v.w);
	}

	public Quaternion AsQuaternion()
	{
		if (mValue is Quaternion) return (Quaternion)mValue;
		Vector4 v = AsVector4();
		return new Quaternion(v.x, v.y, v.z, v.w);
	}

	private static string FormatFloat(float f)
	{
		return f.ToString("R", CultureInfo.InvariantCulture);
	}

	private static string FormatValue(object value)
	{
		if (value is string) return (string)value;
		if (value is bool) return ((bool)value) ? "true" : "false";
		if (value is float) return FormatFloat((float)value);
		if (value is double) return ((double)value).ToString("R", CultureInfo.InvariantCulture);
		if (value is Vector2) { Vector2 v = (Vector2)value; return FormatFloat(v.x) + ", " + FormatFloat(v.y); }
		if (value is Vector3) { Vector3 v = (Vector3)value; return FormatFloat(v.x) + ", " + FormatFloat(v.y) + ", " + FormatFloat(v.z); }
		if (value is Vector4) { Vector4 v = (Vector4)value; return FormatFloat(v.x) + ", " + FormatFloat(v.y) + ", " + FormatFloat(v.z) + ", " + FormatFloat(v.w); }
		if (value is Color) { Color c = (Color)value; return FormatFloat(c.r) + ", " + FormatFloat(c.g) + ", " + FormatFloat(c.b) + ", " + FormatFloat(c.a); }
		if (value is Quaternion) { Quaternion q = (Quaternion)value; return FormatFloat(q.x) + ", " + FormatFloat(q.y) + ", " + FormatFloat(q.z) + ", " + FormatFloat(q.w); }
		if (value is IFormattable) return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
		return value.ToString();
	}

	#endregion

	#region Text form

	public static TreeNode FromBytes(byte[] bytes)
	{
		string text = Encoding.UTF8.GetString(bytes);
		if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);

		TreeNode root = new TreeNode();
		Stack<TreeNode> parents = new Stack<TreeNode>();
		parents.Push(root);
		TreeNode last = null;

		foreach (string rawLine in text.Split('\n'))
		{
			string line = rawLine.Trim();
			if (line.Length == 0 || line.StartsWith("//")) continue;

			if (line == "{")
			{
				if (last != null) parents.Push(last);
				last = null;
			}
			else if (line == "}")
			{
				if (parents.Count > 1) parents.Pop();
				last = null;
			}
			else
			{
				int eq = line.IndexOf('=');
				last = new TreeNode(eq < 0 ? line : line.Substring(0, eq).TrimEnd());
				if (eq >= 0) last.ReadValue(line.Substring(eq + 1).Trim());
				parents.Peek().children.Add(last);
			}
		}
		return root.children.Count == 1 ? root.children[0] : root;
	}

	private void ReadValue(string text)
	{
		if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
		{
			mValue = Unquote(text.Substring(1, text.Length - 2));
			return;
		}

		mText = text;
		bool b;
		if (bool.TryParse(text, out b))
		{
			mValue = b;
			return;
		}

		int i;
		long l;
		float f;
		if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) mValue = i;
		else if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) mValue = l;
		else if (IsNumber(text, out f)) mValue = f;
		else
		{
			string[] parts = text.Split(',');
			float[] n = new float[parts.Length];
			bool numbers = parts.Length >= 2 && parts.Length <= 4;
			for (int k = 0; numbers && k < parts.Length; k++)
			{
				numbers = IsNumber(parts[k].Trim(), out n[k]);
			}

			if (!numbers) mValue = text;
			else if (parts.Length == 2) mValue = new Vector2(n[0], n[1]);
			else if (parts.Length == 3) mValue = new Vector3(n[0], n[1], n[2]);
			else mValue = new Vector4(n[0], n[1], n[2], n[3]);
		}
	}

	private static bool IsNumber(string text, out float f)
	{
		f = 0f;
		if (text.Length == 0) return false;
		char c = text[0];
		if (!char.IsDigit(c) && c != '-' && c != '+' && c != '.') return false;
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
	}

	private static string Unquote(string text)
	{
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '\\' && i + 1 < text.Length)
			{
				c = text[++i];
				if (c == 'n') c = '\n';
				else if (c == 't') c = '\t';
			}
			sb.Append(c);
		}
		return sb.ToString();
	}

	/// <summary>
	/// A string is quoted when read bare it would come back as another value or in another form.
	/// </summary>
	private static string WriteValue(object value)
	{
		string text = FormatValue(value);
		if (!(value is string)) return text;

		TreeNode probe = new TreeNode();
		probe.ReadValue(text);
		if (text.Length > 0 && probe.mValue is string && (string)probe.mValue == text && text.IndexOf('\n') < 0 && text.IndexOf('\r') < 0) return text;

		return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\t", "\\t") + "\"";
	}

	private void Write(StringBuilder sb, int depth)
	{
		sb.Append('\t', depth);
		sb.Append(tag);
		if (mValue != null)
		{
			sb.Append(" = ");
			sb.Append(mText != null ? mText : WriteValue(mValue));
		}
		sb.Append('\n');

		if (children.Count > 0)
		{
			sb.Append('\t', depth).Append("{\n");
			foreach (TreeNode child in children)
			{
				child.Write(sb, depth + 1);
			}
			sb.Append('\t', depth).Append("}\n");
		}
	}

	/// <summary>
	/// The node in its text form; a node without a tag (a file's several top nodes) writes only its
	/// children.
	/// </summary>
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		if (tag == null)
		{
			foreach (TreeNode child in children)
			{
				child.Write(sb, 0);
			}
		}
		else
		{
			Write(sb, 0);
		}
		return sb.ToString();
	}

	#endregion
}
