// Stand-in for the SimpleJSON library: a read-only JSON tree whose parsing is done by System.Text.Json.
using System.Globalization;
using System.Text.Json.Nodes;

namespace SimpleJSON {

	public static class JSON {
		/// <summary>Empty text gives null, as in the library; malformed text throws JsonException.</summary>
		public static JSONNode Parse(string text) {
			if (string.IsNullOrWhiteSpace(text))
				return null;
			return JSONNode.Wrap(JsonNode.Parse(text));
		}
	}

	/// <summary>
	/// == is not overloaded, so an absent key or index reads as a plain C# null.
	/// </summary>
	public class JSONNode {
		protected readonly JsonNode node;

		internal JSONNode(JsonNode node) { this.node = node; }

		// A JSON null value is kept as a node, so a key present with null is still != null.
		internal static JSONNode Wrap(JsonNode n) {
			return n is JsonArray ? new JSONArray(n) : new JSONNode(n);
		}

		public JSONNode this[string key] {
			get {
				JsonObject o = node as JsonObject;
				JsonNode v;
				if (o == null || key == null || !o.TryGetPropertyValue(key, out v))
					return null;
				return Wrap(v);
			}
		}

		public JSONNode this[int index] {
			get {
				JsonArray a = node as JsonArray;
				if (a == null || index < 0 || index >= a.Count)
					return null;
				return Wrap(a[index]);
			}
		}

		public int Count {
			get {
				if (node is JsonArray) return ((JsonArray)node).Count;
				if (node is JsonObject) return ((JsonObject)node).Count;
				return 0;
			}
		}

		/// <summary>Numbers and numeric strings; anything else gives 0. Fractions are cut (12.7 gives 12).</summary>
		public int AsInt { get { return (int)AsDouble(); } }

		public float AsFloat { get { return (float)AsDouble(); } }

		/// <summary>Null when this node is not an array, as in the library.</summary>
		public JSONArray AsArray { get { return this as JSONArray; } }

		private double AsDouble() {
			JsonValue v = node as JsonValue;
			double d;
			string s;
			if (v == null)
				return 0;
			if (v.TryGetValue(out d))
				return d;
			if (v.TryGetValue(out s) && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				return d;
			return 0;
		}
	}

	public class JSONArray : JSONNode {
		internal JSONArray(JsonNode node) : base(node) { }
	}
}
