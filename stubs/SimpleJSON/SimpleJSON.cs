// Stand-in for the SimpleJSON library: the node members the game calls, parsing and writing handed to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>
	/// A JSON value. A missing key and a JSON null read as nodes that == null, as in SimpleJSON.
	/// </summary>
	public abstract class JSONNode
	{
		#region Members
		public virtual JSONNode this[string aKey] { get { return null; } set { } }

		public virtual JSONNode this[int aIndex] { get { return null; } }

		public virtual int Count { get { return 0; } }

		/// <summary>
		/// The value text; "" for objects and arrays.
		/// </summary>
		public virtual string Value { get { return string.Empty; } }

		public virtual void Add(JSONNode aItem) { }

		/// <summary>
		/// Nodes that compare equal to null: a missing key, a JSON null.
		/// </summary>
		protected virtual bool IsNull { get { return false; } }

		/// <summary>
		/// Reads the value as a number: a string value parses too ("3" gives 3), anything else gives 0.
		/// </summary>
		public int AsInt { get { return (int)AsDouble; } }

		public JSONArray AsArray { get { return this as JSONArray; } }

		private double AsDouble
		{
			get
			{
				double v;
				double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
				return v;
			}
		}
		#endregion

		#region Writing
		internal abstract void WriteTo(Utf8JsonWriter writer);

		/// <summary>
		/// Writes the node as JSON text.
		/// </summary>
		public override string ToString()
		{
			using(MemoryStream stream = new MemoryStream())
			{
				using(Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				{
					WriteTo(writer);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}
		#endregion

		#region Parsing
		/// <summary>
		/// Parses JSON text. Text that is not valid JSON (a bare token such as booster_bomb) gives null.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			try
			{
				using(JsonDocument document = JsonDocument.Parse(aJSON))
				{
					return FromElement(document.RootElement);
				}
			}
			catch(JsonException)
			{
				return null;
			}
		}

		private static JSONNode FromElement(JsonElement element)
		{
			switch(element.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass obj = new JSONClass();
					foreach(JsonProperty property in element.EnumerateObject())
					{
						obj[property.Name] = FromElement(property.Value);
					}
					return obj;
				case JsonValueKind.Array:
					JSONArray array = new JSONArray();
					foreach(JsonElement item in element.EnumerateArray())
					{
						array.Add(FromElement(item));
					}
					return array;
				case JsonValueKind.String:
					return new JSONData(element.GetString());
				case JsonValueKind.Null:
					return new JSONData(null);
				default:
					// Numbers, true and false keep their text and are written back unquoted.
					return new JSONData(element.GetRawText(), false);
			}
		}
		#endregion

		#region Operators
		public static implicit operator JSONNode(string s)
		{
			return new JSONData(s);
		}

		public static implicit operator string(JSONNode d)
		{
			return (d == null) ? null : d.Value;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			if(b == null)
			{
				return ReferenceEquals(a, null) || a.IsNull;
			}
			if(ReferenceEquals(a, null))
			{
				JSONNode node = b as JSONNode;
				return !ReferenceEquals(node, null) && node.IsNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		#endregion
	}

	/// <summary>
	/// A JSON object. Reading a missing key gives a node that == null and creates the key when assigned through.
	/// </summary>
	public class JSONClass : JSONNode
	{
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				if(m_Dict.TryGetValue(aKey, out node))
				{
					return node;
				}
				return new JSONLazyCreator(this, aKey);
			}
			set
			{
				m_Dict[aKey] = ReferenceEquals(value, null) ? new JSONData(null) : value;
			}
		}

		public override int Count { get { return m_Dict.Count; } }

		internal override void WriteTo(Utf8JsonWriter writer)
		{
			writer.WriteStartObject();
			foreach(KeyValuePair<string, JSONNode> pair in m_Dict)
			{
				writer.WritePropertyName(pair.Key);
				pair.Value.WriteTo(writer);
			}
			writer.WriteEndObject();
		}
	}

	/// <summary>
	/// A JSON array.
	/// </summary>
	public class JSONArray : JSONNode
	{
		private List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNode this[int aIndex] { get { return m_List[aIndex]; } }

		public override int Count { get { return m_List.Count; } }

		public override void Add(JSONNode aItem)
		{
			m_List.Add(ReferenceEquals(aItem, null) ? new JSONData(null) : aItem);
		}

		internal override void WriteTo(Utf8JsonWriter writer)
		{
			writer.WriteStartArray();
			foreach(JSONNode item in m_List)
			{
				item.WriteTo(writer);
			}
			writer.WriteEndArray();
		}
	}

	/// <summary>
	/// A string, number or boolean value; a null value is JSON null.
	/// </summary>
	public class JSONData : JSONNode
	{
		private string m_Data;
		private bool m_Quoted;

		public JSONData(string aData) : this(aData, true) { }

		internal JSONData(string aData, bool quoted)
		{
			m_Data = aData;
			m_Quoted = quoted;
		}

		public override string Value { get { return m_Data; } }

		protected override bool IsNull { get { return m_Data == null; } }

		internal override void WriteTo(Utf8JsonWriter writer)
		{
			if(m_Data == null)
			{
				writer.WriteNullValue();
			}
			else if(m_Quoted)
			{
				writer.WriteStringValue(m_Data);
			}
			else
			{
				writer.WriteRawValue(m_Data);
			}
		}
	}

	/// <summary>
	/// What a missing key reads as: == null; Add makes the key an array, assigning a key makes it an object.
	/// </summary>
	internal class JSONLazyCreator : JSONNode
	{
		private JSONNode m_Parent;
		private string m_Key;

		public JSONLazyCreator(JSONNode aParent, string aKey)
		{
			m_Parent = aParent;
			m_Key = aKey;
		}

		protected override bool IsNull { get { return true; } }

		public override void Add(JSONNode aItem)
		{
			JSONArray array = new JSONArray();
			array.Add(aItem);
			m_Parent[m_Key] = array;
		}

		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this, aKey); }
			set
			{
				JSONClass obj = new JSONClass();
				obj[aKey] = value;
				m_Parent[m_Key] = obj;
			}
		}

		internal override void WriteTo(Utf8JsonWriter writer)
		{
			writer.WriteNullValue();
		}
	}

	/// <summary>
	/// SimpleJSON's entry point.
	/// </summary>
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}
}
