// Stands in for SimpleJSON's JSONData: a scalar (string, number, bool or null) kept as text.
using System.Text;

namespace SimpleJSON
{
	public class JSONData : JSONNode
	{
		internal enum Kind { String, Number, Bool, Null }
		string value;
		Kind kind;

		public JSONData(string value) { this.value = value; kind = Kind.String; }
		internal JSONData(string value, Kind kind) { this.value = value; this.kind = kind; }

		public override string Value { get { return value; } set { this.value = value; kind = Kind.String; } }
		internal override void Put(string value, Kind kind) { this.value = value; this.kind = kind; }
		internal override void Write(StringBuilder sb)
		{
			if (kind == Kind.String && value != null) Quote(sb, value); else sb.Append(value ?? "null");
		}
	}
}
