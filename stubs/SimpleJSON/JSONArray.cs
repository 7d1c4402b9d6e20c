// Stands in for SimpleJSON's JSONArray: an ordered list of nodes, enumerable with foreach.
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	public class JSONArray : JSONNode, IEnumerable<JSONNode>
	{
		readonly List<JSONNode> list = new List<JSONNode>();

		public override int Count { get { return list.Count; } }
		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < list.Count ? list[index] : new JSONLazyCreator(null, null); }
			set
			{
				if (ReferenceEquals(value, null)) value = new JSONData("null", JSONData.Kind.Null);
				if (index >= 0 && index < list.Count) list[index] = value; else list.Add(value);
			}
		}
		internal override void Add(string key, JSONNode item) { list.Add(item ?? new JSONData("null", JSONData.Kind.Null)); }
		public IEnumerator<JSONNode> GetEnumerator() { return list.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0) sb.Append(',');
				list[i].Write(sb);
			}
			sb.Append(']');
		}
	}
}
