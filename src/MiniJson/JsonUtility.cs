// The project's JSON reader and writer, and the helpers that read one field with a default.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJson
{
	/// <summary>
	/// Reading is a recursive descent over the text: each parser takes the shared position by ref
	/// and leaves it just past what it consumed. Writing walks the value tree into one
	/// StringBuilder without any whitespace.
	/// </summary>
	public static class JsonUtility
	{
		// Parses JSON text; gives null when the text is empty or not JSON.
		public static JsonValue ToObject(string text)
		{
			if (string.IsNullOrEmpty(text)) return null;
			try
			{
				int pos = 0;
				JsonValue v = ParseValue(text, ref pos);
				// Only whitespace may follow the value; for example "{}x" stops at position 2 of
				// 3, so the result is null instead of the partial object.
				SkipSpace(text, ref pos);
				return pos == text.Length ? v : null;
			}
			catch (FormatException)
			{
				// The private parsers report malformed text only by throwing FormatException,
				// which becomes null here.
				return null;
			}
		}

		// The JSON text that a JavaScript string escape carried; the parser reads its escapes.
		public static JsonValue ToObjectFromJS(string text) { return ToObject(text); }

		public static string ToString(JsonValue value)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, value, false);
			return sb.ToString();
		}

		// As ToString, with every non-ASCII character written as \uXXXX.
		public static string ToStringForJS(JsonValue value)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, value, true);
			return sb.ToString();
		}

		// Quotes, backslashes and control characters as escapes (the text of a JSON/JavaScript string literal).
		public static string EscapeJavascriptString(string s)
		{
			// Null gives an empty string; no surrounding quotes are added.
			if (s == null) return string.Empty;
			StringBuilder sb = new StringBuilder();
			WriteEscaped(sb, s, false);
			return sb.ToString();
		}

		// Reads escapes (\n, \", \uXXXX ...) back into characters.
		public static string UnEscapeJavascriptString(string s)
		{
			if (string.IsNullOrEmpty(s) || s.IndexOf('\\') < 0) return s ?? string.Empty;
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				// A backslash that is the last character is kept as it is.
				if (c != '\\' || i + 1 >= s.Length) { sb.Append(c); continue; }
				char e = s[++i];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 't': sb.Append('\t'); break;
					case 'r': sb.Append('\r'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						int code;
						if (i + 4 < s.Length && int.TryParse(s.Substring(i + 1, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
						{
							sb.Append((char)code);
							i += 4;
						}
						else sb.Append('\\').Append('u');
						break;
					// Any other escaped character stands for itself, so \", \\ and \/ give the
					// character, and an unknown escape such as \q just drops its backslash.
					default: sb.Append(e); break;
				}
			}
			return sb.ToString();
		}

		public static int GetInt(JsonValue json, string key, int def)
		{
			// Field gives null for a null json, a missing key or a JSON null, so def covers all
			// three; a present value of another type is converted instead, e.g. {"n":"12"} reads
			// 12 and {"n":"abc"} reads 0, not def.
			JsonValue v = Field(json, key);
			return v == null ? def : v.GetInt();
		}

		public static long GetLong(JsonValue json, string key, long def)
		{
			JsonValue v = Field(json, key);
			return v == null ? def : v.GetLong();
		}

		public static float GetFloat(JsonValue json, string key, float def)
		{
			JsonValue v = Field(json, key);
			return v == null ? def : v.GetFloat();
		}

		public static double GetDouble(JsonValue json, string key, double def)
		{
			JsonValue v = Field(json, key);
			return v == null ? def : v.GetDouble();
		}

		public static bool GetBoolean(JsonValue json, string key, bool def)
		{
			JsonValue v = Field(json, key);
			return v == null ? def : v.GetBoolean();
		}

		public static string GetString(JsonValue json, string key, string def)
		{
			JsonValue v = Field(json, key);
			return v == null ? def : v.GetString();
		}

		// Replaces the list's contents with the array's numbers.
		public static void CopyJsonToIntList(JsonValue json, List<int> list)
		{
			if (list == null) return;
			list.Clear();
			if (json == null) return;
			// Items that are not numbers add 0; an object's values are copied by position too,
			// since GetLength and Get(int) work on objects, while a scalar has length 0 and leaves
			// the list empty.
			for (int i = 0; i < json.GetLength(); i++) list.Add(json.Get(i).GetInt());
		}

		private static JsonValue Field(JsonValue json, string key)
		{
			if (json == null) return null;
			JsonValue v = json.Get(key);
			// Get never returns C# null, so a missing key shows up as the JSON null value and is
			// tested with IsNull.
			return v.IsNull() ? null : v;
		}

		private static void Write(StringBuilder sb, JsonValue v, bool ascii)
		{
			if (v == null) { sb.Append("null"); return; }
			switch (v.GetJsonType())
			{
				case JsonType.Null: sb.Append("null"); break;
				case JsonType.Boolean: sb.Append(v.RawBool() ? "true" : "false"); break;
				// A number is written as its stored text, so a parsed "1.50" writes back as
				// "1.50".
				case JsonType.Number: sb.Append(v.RawText()); break;
				case JsonType.String:
					sb.Append('"');
					WriteEscaped(sb, v.RawText(), ascii);
					sb.Append('"');
					break;
				case JsonType.Array:
					sb.Append('[');
					List<JsonValue> items = v.RawArray();
					for (int i = 0; i < items.Count; i++)
					{
						if (i > 0) sb.Append(',');
						Write(sb, items[i], ascii);
					}
					sb.Append(']');
					break;
				case JsonType.Object:
					sb.Append('{');
					bool first = true;
					// Keys come out in the object's insertion order.
					foreach (KeyValuePair<string, JsonValue> kv in v.RawObject())
					{
						if (!first) sb.Append(',');
						first = false;
						sb.Append('"');
						WriteEscaped(sb, kv.Key, ascii);
						sb.Append("\":");
						Write(sb, kv.Value, ascii);
					}
					sb.Append('}');
					break;
			}
		}

		private static void WriteEscaped(StringBuilder sb, string s, bool ascii)
		{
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
						if (c < 0x20 || (ascii && c > 0x7e)) sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
		}

		/// <summary>
		/// The byte-order mark counts as whitespace, so text that starts with one still parses.
		/// </summary>
		private static void SkipSpace(string s, ref int pos)
		{
			while (pos < s.Length && (char.IsWhiteSpace(s[pos]) || s[pos] == '\uFEFF')) pos++;
		}

		private static JsonValue ParseValue(string s, ref int pos)
		{
			SkipSpace(s, ref pos);
			if (pos >= s.Length) throw new FormatException();
			char c = s[pos];
			if (c == '{') return ParseObject(s, ref pos);
			if (c == '[') return ParseArray(s, ref pos);
			if (c == '"') return JsonValue.FromString(ParseString(s, ref pos));
			// Literals match by prefix only; the letters after "trueish" are left unread and then
			// rejected, by ToObject's end check or by the enclosing array or object.
			if (Word(s, ref pos, "true")) return JsonValue.FromBool(true);
			if (Word(s, ref pos, "false")) return JsonValue.FromBool(false);
			if (Word(s, ref pos, "null")) return JsonNull.GetInstance();
			// A number is the longest run of sign, digit, point and exponent characters, checked
			// only by double.TryParse and kept as text; "-1.5e3" stays "-1.5e3", and forms such as
			// "+1" or "01" pass. A character that starts no value leaves the run empty and throws.
			int start = pos;
			while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0) pos++;
			string num = s.Substring(start, pos - start);
			double d;
			if (num.Length == 0 || !double.TryParse(num, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) throw new FormatException();
			return JsonValue.FromNumber(num);
		}

		private static bool Word(string s, ref int pos, string word)
		{
			if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0) return false;
			pos += word.Length;
			return true;
		}

		private static JsonValue ParseObject(string s, ref int pos)
		{
			JsonValue obj = JsonValue.Object();
			pos++;
			SkipSpace(s, ref pos);
			// An empty object is handled before the loop, because the loop requires a key.
			if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
			while (true)
			{
				SkipSpace(s, ref pos);
				if (pos >= s.Length || s[pos] != '"') throw new FormatException();
				string key = ParseString(s, ref pos);
				SkipSpace(s, ref pos);
				if (pos >= s.Length || s[pos] != ':') throw new FormatException();
				pos++;
				// A repeated key replaces the earlier value, since Add assigns through the
				// dictionary's indexer.
				obj.Add(key, ParseValue(s, ref pos));
				SkipSpace(s, ref pos);
				if (pos >= s.Length) throw new FormatException();
				// After a comma the loop needs another key, so a trailing comma as in {"a":1,}
				// throws.
				if (s[pos] == ',') { pos++; continue; }
				if (s[pos] == '}') { pos++; return obj; }
				throw new FormatException();
			}
		}

		private static JsonValue ParseArray(string s, ref int pos)
		{
			JsonValue arr = JsonValue.Array();
			pos++;
			SkipSpace(s, ref pos);
			if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
			while (true)
			{
				arr.Add(ParseValue(s, ref pos));
				SkipSpace(s, ref pos);
				if (pos >= s.Length) throw new FormatException();
				// A trailing comma in an array throws too, because ParseValue then meets ']'.
				if (s[pos] == ',') { pos++; continue; }
				if (s[pos] == ']') { pos++; return arr; }
				throw new FormatException();
			}
		}

		private static string ParseString(string s, ref int pos)
		{
			StringBuilder sb = new StringBuilder();
			// pos starts on the opening quote and ends just past the closing one; raw control
			// characters inside are kept as they are.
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
					case 't': sb.Append('\t'); break;
					case 'r': sb.Append('\r'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						int code;
						if (pos + 4 > s.Length || !int.TryParse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
							throw new FormatException();
						sb.Append((char)code);
						pos += 4;
						break;
					default: sb.Append(e); break;
				}
			}
			// Text ending before the closing quote, or right after a backslash, is invalid.
			throw new FormatException();
		}
	}
}
