// Stands in for SimpleJSON's lazy node for a missing key: equals null, and writing into it creates it in the parent.
using System.Text;

namespace SimpleJSON
{
	internal class JSONLazyCreator : JSONNode
	{
		readonly JSONNode parent;
		readonly string key;
		JSONNode made;

		internal JSONLazyCreator(JSONNode parent, string key) { this.parent = parent; this.key = key; }

		T Make<T>(T node) where T : JSONNode
		{
			if (made is T) return (T)made;
			made = node;
			if (!ReferenceEquals(parent, null)) parent[key] = node;
			return node;
		}

		/// <summary>
		/// Reading Value, AsInt, AsFloat or AsBool leaves the parent unchanged here, whereas
		/// SimpleJSON's lazy node stores a default into the parent.
		/// </summary>
		public override string Value { get { return ""; } set { Make(new JSONData(value)); } }
		internal override void Put(string value, JSONData.Kind kind) { Make(new JSONData(value, kind)).Put(value, kind); }
		public override JSONNode this[string key]
		{
			get { return !ReferenceEquals(made, null) ? made[key] : new JSONLazyCreator(this, key); }
			set { Make(new JSONClass())[key] = value; }
		}
		public override JSONNode this[int index]
		{
			get { return !ReferenceEquals(made, null) ? made[index] : new JSONLazyCreator(null, null); }
			set { Make(new JSONArray())[index] = value; }
		}
		internal override void Add(string key, JSONNode item)
		{
			if (key == null) Make(new JSONArray()).Add(item); else Make(new JSONClass()).Add(key, item);
		}
		public override JSONArray AsArray { get { return Make(new JSONArray()); } }
		internal override void Write(StringBuilder sb) { sb.Append("null"); }
	}
}
