// Stands in for SimpleJSON's JSONClass: a JSON object whose missing keys read as lazy nodes.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	public class JSONClass : JSONNode
	{
		readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

		public override int Count { get { return dict.Count; } }
		public override JSONNode this[string key]
		{
			get { JSONNode n; return dict.TryGetValue(key, out n) ? n : new JSONLazyCreator(this, key); }
			set { dict[key] = value ?? new JSONData("null", JSONData.Kind.Null); }
		}
		/// <summary>
		/// A null key becomes the count as text; SimpleJSON uses a new GUID.
		/// </summary>
		internal override void Add(string key, JSONNode item) { this[key ?? Count.ToString()] = item; }
		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, JSONNode> kv in dict)
			{
				if (!first) sb.Append(',');
				first = false;
				Quote(sb, kv.Key);
				sb.Append(':');
				kv.Value.Write(sb);
			}
			sb.Append('}');
		}
	}
}
