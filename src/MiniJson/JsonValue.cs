// The project's JSON value: null, boolean, number, string, array or object (keys keep their insertion order).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MiniJson
{
	public enum JsonType { Null, Boolean, Number, String, Array, Object }

	/// <summary>
	/// One class holds every kind of value; type_ decides which field is used: text_ for numbers
	/// and strings, bool_ for booleans, array_ or object_ for the containers. Unused fields stay
	/// null or false.
	/// </summary>
	public class JsonValue
	{
		protected JsonType type_;
		// Number values keep their text, so every getter reads numbers and numeric strings alike.
		protected string text_;
		protected bool bool_;
		protected List<JsonValue> array_;
		protected OrderedDictionary<string, JsonValue> object_;

		// A new value is an empty object; JsonValue.Array() makes an empty array.
		public JsonValue()
		{
			type_ = JsonType.Object;
			object_ = new OrderedDictionary<string, JsonValue>();
		}

		/// <summary>
		/// Only the container that matches the type is created, so array_ or object_ is non-null
		/// just for arrays and objects.
		/// </summary>
		protected JsonValue(JsonType type, string text, bool b)
		{
			type_ = type;
			text_ = text;
			bool_ = b;
			if (type == JsonType.Array) array_ = new List<JsonValue>();
			if (type == JsonType.Object) object_ = new OrderedDictionary<string, JsonValue>();
		}

		public static JsonValue Object() { return new JsonValue(); }
		public static JsonValue Array() { return new JsonValue(JsonType.Array, null, false); }
		/// <summary>
		/// A null string becomes the shared JSON null, so it writes as null rather than as an empty
		/// string.
		/// </summary>
		public static JsonValue FromString(string s) { return s == null ? JsonNull.GetInstance() : new JsonValue(JsonType.String, s, false); }
		public static JsonValue FromBool(bool b) { return new JsonValue(JsonType.Boolean, null, b); }
		public static JsonValue FromNumber(string text) { return new JsonValue(JsonType.Number, text, false); }
		public static JsonValue FromNumber(long n) { return FromNumber(n.ToString(CultureInfo.InvariantCulture)); }
		public static JsonValue FromNumber(ulong n) { return FromNumber(n.ToString(CultureInfo.InvariantCulture)); }
		public static JsonValue FromNumber(double d)
		{
			// JSON has no literal for NaN or infinity, so they are stored as 0; "R" keeps enough
			// digits to read the same double back.
			if (double.IsNaN(d) || double.IsInfinity(d)) d = 0;
			return FromNumber(d.ToString("R", CultureInfo.InvariantCulture));
		}
		public static JsonValue FromNumber(float f)
		{
			// The float is formatted as a float, so 0.1f gives "0.1" rather than the longer text
			// of its double widening.
			if (float.IsNaN(f) || float.IsInfinity(f)) f = 0;
			return FromNumber(f.ToString("R", CultureInfo.InvariantCulture));
		}

		public JsonType GetJsonType() { return type_; }
		public bool IsNull() { return type_ == JsonType.Null; }
		public bool IsArray() { return type_ == JsonType.Array; }
		public bool IsObject() { return type_ == JsonType.Object; }

		public Type GetValueType()
		{
			switch (type_)
			{
				case JsonType.Boolean: return typeof(bool);
				case JsonType.String: return typeof(string);
				// The kind of number is guessed from its text: a point or exponent means double,
				// so "1e3" is double and "12" is long.
				case JsonType.Number: return text_.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0 ? typeof(double) : typeof(long);
				case JsonType.Array: return typeof(List<JsonValue>);
				case JsonType.Object: return typeof(JsonValue);
				default: return null;
			}
		}

		// A missing key or index gives the null value, never C# null.
		public JsonValue Get(string key)
		{
			JsonValue v;
			if (type_ == JsonType.Object && key != null && object_.TryGetValue(key, out v)) return v;
			return JsonNull.GetInstance();
		}

		public JsonValue Get(int index)
		{
			if (type_ == JsonType.Array && index >= 0 && index < array_.Count) return array_[index];
			// On an object the index counts keys in insertion order, e.g. {"a":1,"b":2} at index 1
			// gives 2.
			if (type_ == JsonType.Object && index >= 0 && index < object_.Count) return object_.GetAt(index).Value;
			return JsonNull.GetInstance();
		}

		public JsonValue this[string key]
		{
			get { return Get(key); }
			// Setting adds or replaces the key; on anything but an object it does nothing.
			set { Add(key, value); }
		}

		public JsonValue this[int index]
		{
			get { return Get(index); }
		}

		public int GetLength()
		{
			if (type_ == JsonType.Array) return array_.Count;
			if (type_ == JsonType.Object) return object_.Count;
			return 0;
		}

		public string[] GetKeys()
		{
			// The keys are copied into a new array in insertion order; a non-object gives an empty
			// one.
			if (type_ != JsonType.Object) return new string[0];
			string[] keys = new string[object_.Count];
			object_.Keys.CopyTo(keys, 0);
			return keys;
		}

		public bool ContainsKey(string key) { return type_ == JsonType.Object && key != null && object_.ContainsKey(key); }

		public virtual void Add(string key, JsonValue value)
		{
			// A non-object or a null key is ignored without error, and C# null is stored as the
			// JSON null value.
			if (type_ != JsonType.Object || key == null) return;
			object_[key] = value ?? JsonNull.GetInstance();
		}
		public void Add(string key, string value) { Add(key, FromString(value)); }
		/// <summary>
		/// int widens to the long overload of FromNumber.
		/// </summary>
		public void Add(string key, int value) { Add(key, FromNumber(value)); }
		public void Add(string key, long value) { Add(key, FromNumber(value)); }
		public void Add(string key, ulong value) { Add(key, FromNumber(value)); }
		public void Add(string key, float value) { Add(key, FromNumber(value)); }
		public void Add(string key, double value) { Add(key, FromNumber(value)); }
		public void Add(string key, bool value) { Add(key, FromBool(value)); }
		public void Add(string key, object value) { Add(key, FromObject(value)); }

		public virtual void Add(JsonValue value)
		{
			if (type_ != JsonType.Array) return;
			array_.Add(value ?? JsonNull.GetInstance());
		}
		public void Add(string value) { Add(FromString(value)); }
		public void Add(int value) { Add(FromNumber(value)); }
		public void Add(long value) { Add(FromNumber(value)); }
		public void Add(float value) { Add(FromNumber(value)); }
		public void Add(double value) { Add(FromNumber(value)); }
		public void Add(bool value) { Add(FromBool(value)); }
		/// <summary>
		/// Only a value whose static type is object lands here; FromObject then sorts it by its
		/// runtime type.
		/// </summary>
		public void Add(object value) { Add(FromObject(value)); }

		// Enums and integers as numbers, floating point as numbers, anything else as its text.
		public static JsonValue FromObject(object value)
		{
			if (value == null) return JsonNull.GetInstance();
			// A JsonValue is returned as the same instance, so it is shared, not copied.
			if (value is JsonValue) return (JsonValue)value;
			if (value is string) return FromString((string)value);
			if (value is bool) return FromBool((bool)value);
			if (value is float) return FromNumber((float)value);
			// decimal goes through double, so digits beyond double precision are lost.
			if (value is double || value is decimal) return FromNumber(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			// An enum is turned into its underlying integer first, so a member with value 2 is
			// stored as the number 2.
			if (value is Enum) value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
			if (value is ulong) return FromNumber((ulong)value);
			// char is kept out of the integer path, so 'A' becomes the string "A" rather than 65;
			// a value that is not IConvertible falls through to its ToString text.
			if (value is IConvertible && !(value is char)) return FromNumber(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			return FromString(value.ToString());
		}

		public void Remove(string key)
		{
			if (type_ == JsonType.Object && key != null) object_.Remove(key);
		}

		public void RemoveAt(int index)
		{
			if (type_ == JsonType.Array && index >= 0 && index < array_.Count) array_.RemoveAt(index);
		}

		// Numbers and numeric strings read alike; anything else reads as 0.
		private bool TryNumber(out double d, out long l, out bool integral)
		{
			d = 0; l = 0; integral = false;
			// A boolean reads as 1 or 0.
			if (type_ == JsonType.Boolean) { l = bool_ ? 1 : 0; d = l; integral = true; return true; }
			if (type_ != JsonType.Number && type_ != JsonType.String) return false;
			string s = text_.Trim();
			// Integer text is tried first so large integers stay exact; "2.5" or "1e3" fail the
			// long parse and read as the doubles 2.5 and 1000. Spaces around a numeric string are
			// trimmed.
			if (long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l)) { d = l; integral = true; return true; }
			if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return true;
			return false;
		}

		public long GetLong()
		{
			double d; long l; bool integral;
			if (!TryNumber(out d, out l, out integral)) return 0;
			// A non-integral value is cut toward zero: 2.9 gives 2 and -2.9 gives -2.
			return integral ? l : (long)d;
		}

		/// <summary>
		/// unchecked keeps the low 32 bits, so 4294967297 reads as 1.
		/// </summary>
		public int GetInt() { return unchecked((int)GetLong()); }

		public ulong GetULong()
		{
			ulong u;
			// Unsigned text is read directly, so values above long.MaxValue stay exact; otherwise
			// the long is reinterpreted, so -1 gives 18446744073709551615.
			if ((type_ == JsonType.Number || type_ == JsonType.String) &&
				ulong.TryParse(text_.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out u)) return u;
			return unchecked((ulong)GetLong());
		}

		public double GetDouble()
		{
			double d; long l; bool integral;
			return TryNumber(out d, out l, out integral) ? d : 0;
		}

		public float GetFloat() { return (float)GetDouble(); }

		public bool GetBoolean()
		{
			if (type_ == JsonType.Boolean) return bool_;
			bool b;
			// A string "true" or "False" is read case-insensitively by bool.TryParse; other values
			// are true when their number is non-zero, so "1" is true while "abc", arrays and
			// objects are false.
			if (type_ == JsonType.String && bool.TryParse(text_.Trim(), out b)) return b;
			return GetDouble() != 0;
		}

		public bool GetBool() { return GetBoolean(); }

		// Strings as they are, numbers and booleans as their text, arrays and objects as JSON text, null as "".
		public string GetString()
		{
			switch (type_)
			{
				case JsonType.String:
				case JsonType.Number: return text_;
				case JsonType.Boolean: return bool_ ? "true" : "false";
				case JsonType.Null: return string.Empty;
				// Arrays and objects come back as compact JSON text.
				default: return JsonUtility.ToString(this);
			}
		}

		internal string RawText() { return text_; }
		internal bool RawBool() { return bool_; }
		internal List<JsonValue> RawArray() { return array_; }
		internal OrderedDictionary<string, JsonValue> RawObject() { return object_; }

		// A string as its text (a config value holding JSON reads back through ToObjectFromJS), anything else as JSON text.
		public override string ToString() { return type_ == JsonType.String ? text_ : JsonUtility.ToString(this); }
	}

	// The shared null value: what a missing key gives. It never changes.
	public class JsonNull : JsonValue
	{
		private static readonly JsonNull instance_ = new JsonNull();

		/// <summary>
		/// The private constructor allows only the single instance that every missing key or index
		/// returns.
		/// </summary>
		private JsonNull() : base(JsonType.Null, null, false) { }

		public static JsonNull GetInstance() { return instance_; }

		/// <summary>
		/// Because that instance is shared, both Add overrides ignore their input, and the string
		/// indexer's setter, which calls Add, does nothing either.
		/// </summary>
		public override void Add(string key, JsonValue value) { }
		public override void Add(JsonValue value) { }
	}
}
