// Stands in for SimpleJSON's JSONNode and JSON (parse, indexers, lazy missing keys, conversions).
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text) { return JSONNode.Parse(text); }
	}

	public class JSONNode
	{
		internal static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual JSONNode this[string key] { get { return new JSONLazyCreator(null, null); } set { } }
		public virtual JSONNode this[int index] { get { return new JSONLazyCreator(null, null); } set { } }
		internal virtual void Add(string key, JSONNode item) { }
		public void Add(JSONNode item) { Add(null, item); }
		internal virtual void Put(string value, JSONData.Kind kind) { }

		/// <summary>
		/// A number with a fraction is cut toward zero here, so "1.9" gives 1, while SimpleJSON
		/// only tries int.TryParse and gives 0.
		/// </summary>
		public int AsInt
		{
			get
			{
				int i; double d;
				if (int.TryParse(Value, NumberStyles.Integer, Inv, out i)) return i;
				return double.TryParse(Value, NumberStyles.Float, Inv, out d) ? (int)d : 0;
			}
			set { Put(value.ToString(Inv), JSONData.Kind.Number); }
		}

		public float AsFloat
		{
			get { float f; return float.TryParse(Value, NumberStyles.Float, Inv, out f) ? f : 0f; }
			set { Put(value.ToString("R", Inv), JSONData.Kind.Number); }
		}

		/// <summary>
		/// A number counts as false here only when it is zero, so "0" gives false, while SimpleJSON
		/// gives true for any non-empty text that is not a bool.
		/// </summary>
		public bool AsBool
		{
			get
			{
				bool b; double d;
				if (bool.TryParse(Value, out b)) return b;
				if (double.TryParse(Value, NumberStyles.Float, Inv, out d)) return d != 0;
				return !string.IsNullOrEmpty(Value);
			}
			set { Put(value ? "true" : "false", JSONData.Kind.Bool); }
		}

		public virtual JSONArray AsArray { get { return this as JSONArray; } }

		public override string ToString() { StringBuilder sb = new StringBuilder(); Write(sb); return sb.ToString(); }
		internal virtual void Write(StringBuilder sb) { Quote(sb, Value); }

		internal static void Quote(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		public static implicit operator JSONNode(string s) { return s == null ? null : new JSONData(s); }
		public static implicit operator string(JSONNode d) { return (d == null) ? null : d.Value; }

		/// <summary>
		/// Comparing with a string compares a JSONData's text here, and two lazy nodes count as
		/// equal, whereas SimpleJSON's operator checks only reference identity, besides null
		/// against a lazy node.
		/// </summary>
		public static bool operator ==(JSONNode a, object b)
		{
			if (b is string) return a is JSONData && a.Value == (string)b;
			bool aNull = ReferenceEquals(a, null) || a is JSONLazyCreator;
			bool bNull = b == null || b is JSONLazyCreator;
			if (aNull && bNull) return true;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static JSONNode Parse(string text)
		{
			if (string.IsNullOrEmpty(text) || text.Trim().Length == 0) return null;
			int pos = 0;
			JSONNode node = ParseValue(text, ref pos);
			SkipSpace(text, ref pos);
			if (pos < text.Length) throw new FormatException("JSON Parse: unexpected '" + text[pos] + "' at " + pos);
			return node;
		}

		static void SkipSpace(string s, ref int pos) { while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++; }

		static JSONNode ParseValue(string s, ref int pos)
		{
			SkipSpace(s, ref pos);
			if (pos >= s.Length) throw new FormatException("JSON Parse: unexpected end");
			char c = s[pos];
			if (c == '{')
			{
				JSONClass obj = new JSONClass();
				pos++; SkipSpace(s, ref pos);
				if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
				while (true)
				{
					SkipSpace(s, ref pos);
					if (pos >= s.Length || s[pos] != '"') throw new FormatException("JSON Parse: key expected at " + pos);
					string key = ParseString(s, ref pos);
					SkipSpace(s, ref pos);
					if (pos >= s.Length || s[pos] != ':') throw new FormatException("JSON Parse: ':' expected at " + pos);
					pos++;
					obj[key] = ParseValue(s, ref pos);
					SkipSpace(s, ref pos);
					if (pos < s.Length && s[pos] == ',') { pos++; continue; }
					if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
					throw new FormatException("JSON Parse: ',' or '}' expected at " + pos);
				}
			}
			if (c == '[')
			{
				JSONArray arr = new JSONArray();
				pos++; SkipSpace(s, ref pos);
				if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
				while (true)
				{
					arr.Add(ParseValue(s, ref pos));
					SkipSpace(s, ref pos);
					if (pos < s.Length && s[pos] == ',') { pos++; continue; }
					if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
					throw new FormatException("JSON Parse: ',' or ']' expected at " + pos);
				}
			}
			if (c == '"') return new JSONData(ParseString(s, ref pos));
			int start = pos;
			while (pos < s.Length && ",]} \t\r\n".IndexOf(s[pos]) < 0) pos++;
			string token = s.Substring(start, pos - start);
			double d;
			if (token == "true" || token == "false") return new JSONData(token, JSONData.Kind.Bool);
			if (token == "null") return new JSONData(token, JSONData.Kind.Null);
			if (double.TryParse(token, NumberStyles.Float, Inv, out d)) return new JSONData(token, JSONData.Kind.Number);
			if (token.Length == 0) throw new FormatException("JSON Parse: value expected at " + start);
			return new JSONData(token);
		}

		static string ParseString(string s, ref int pos)
		{
			StringBuilder sb = new StringBuilder();
			pos++;
			while (pos < s.Length)
			{
				char c = s[pos++];
				if (c == '"') return sb.ToString();
				if (c != '\\') { sb.Append(c); continue; }
				if (pos >= s.Length) break;
				char e = s[pos++];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						if (pos + 4 > s.Length) throw new FormatException("JSON Parse: bad \\u escape");
						sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, Inv));
						pos += 4;
						break;
					default: sb.Append(e); break;
				}
			}
			throw new FormatException("JSON Parse: unterminated string");
		}
	}
}
