// Stand-in for SimpleJSON: JSON.Parse and the JSONNode tree it returns, with the parsing done by System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		/// <summary>Parses JSON text into a node tree; invalid text throws.</summary>
		public static JSONNode Parse(string aJSON)
		{
			var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			using (JsonDocument doc = JsonDocument.Parse(aJSON, options)) return JSONNode.From(doc.RootElement);
		}
	}

	/// <summary>A parsed JSON value. An object's missing name gives a placeholder node; that node and a JSON null compare equal
	/// to null and convert to a null string. Indexing a value that is not an object (nor a placeholder) gives null.</summary>
	public class JSONNode
	{
		enum Kind { Object, Array, String, Number, Bool, Null, Missing }

		readonly Kind m_Kind;
		readonly string m_Value;
		readonly Dictionary<string, JSONNode> m_Members;

		JSONNode(Kind kind, string value = "", Dictionary<string, JSONNode> members = null) { m_Kind = kind; m_Value = value; m_Members = members; }

		internal static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var members = new Dictionary<string, JSONNode>();
					foreach (JsonProperty p in e.EnumerateObject()) members[p.Name] = From(p.Value);
					return new JSONNode(Kind.Object, "", members);
				case JsonValueKind.Array: return new JSONNode(Kind.Array);
				case JsonValueKind.String: return new JSONNode(Kind.String, e.GetString());
				case JsonValueKind.Number:
					double number = double.Parse(e.GetRawText(), NumberStyles.Float, CultureInfo.InvariantCulture);
					return new JSONNode(Kind.Number, number.ToString(CultureInfo.InvariantCulture));
				case JsonValueKind.True: return new JSONNode(Kind.Bool, true.ToString());
				case JsonValueKind.False: return new JSONNode(Kind.Bool, false.ToString());
				default: return new JSONNode(Kind.Null, "null");
			}
		}

		public JSONNode this[string aKey]
		{
			get
			{
				if (m_Kind == Kind.Missing) return new JSONNode(Kind.Missing);
				if (m_Kind != Kind.Object) return null;
				return m_Members.TryGetValue(aKey, out JSONNode child) ? child : new JSONNode(Kind.Missing);
			}
		}

		static bool IsNullish(object o) { return ReferenceEquals(o, null) || o is JSONNode n && (n.m_Kind == Kind.Null || n.m_Kind == Kind.Missing); }

		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b)) return true;
			bool aNull = IsNullish(a), bNull = IsNullish(b);
			if (aNull && bNull) return true;
			return !aNull && a.Equals(b);
		}

		public static bool operator !=(JSONNode a, object b) { return !(a == b); }

		public override bool Equals(object obj) { return ReferenceEquals(this, obj); }

		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>The text of a string, number or bool; "" for an object or array; null for a JSON null or a missing value.</summary>
		public static implicit operator string(JSONNode d) { return d == null ? null : d.m_Value; }
	}
}
