// Stand-in for Jboy (a Unity JSON library): the streaming reader the game's codecs call. The text
// is tokenised up front with System.Text.Json; each Read call takes the next token and checks it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace Jboy
{
	public class JsonReader
	{
		readonly List<KeyValuePair<JsonTokenType, string>> tokens = new List<KeyValuePair<JsonTokenType, string>>();
		int position;

		internal JsonReader(string text)
		{
			var json = new Utf8JsonReader(Encoding.UTF8.GetBytes(text));
			while (json.Read())
			{
				string value = null;
				if (json.TokenType == JsonTokenType.String || json.TokenType == JsonTokenType.PropertyName) value = json.GetString();
				else if (json.TokenType == JsonTokenType.Number) value = Encoding.UTF8.GetString(json.ValueSpan);
				tokens.Add(new KeyValuePair<JsonTokenType, string>(json.TokenType, value));
			}
		}

		public void ReadObjectStart() { Next(JsonTokenType.StartObject); }
		public void ReadObjectEnd() { Next(JsonTokenType.EndObject); }
		public bool ReadBoolean() { return Next(JsonTokenType.True, JsonTokenType.False).Key == JsonTokenType.True; }
		public double ReadNumber() { return double.Parse(Next(JsonTokenType.Number).Value, CultureInfo.InvariantCulture); }
		public string ReadString() { return ReadNull() ? null : Next(JsonTokenType.String).Value; }

		public void ReadPropertyName(string name)
		{
			string found = Next(JsonTokenType.PropertyName).Value;
			if (found != name) throw new FormatException("Jboy: expected property \"" + name + "\" but found \"" + found + "\"");
		}

		internal long ReadInteger()
		{
			return (long)decimal.Parse(Next(JsonTokenType.Number).Value, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		internal void ReadArrayStart() { Next(JsonTokenType.StartArray); }
		internal bool ReadArrayEnd() { return Skip(JsonTokenType.EndArray); }
		internal bool ReadNull() { return Skip(JsonTokenType.Null); }

		internal void ReadEnd()
		{
			if (position < tokens.Count) throw new FormatException("Jboy: unexpected " + tokens[position].Key + " after the value");
		}

		bool Skip(JsonTokenType type)
		{
			if (position >= tokens.Count || tokens[position].Key != type) return false;
			position++;
			return true;
		}

		KeyValuePair<JsonTokenType, string> Next(JsonTokenType type, JsonTokenType other = JsonTokenType.None)
		{
			JsonTokenType found = position < tokens.Count ? tokens[position].Key : JsonTokenType.None;
			if (found == JsonTokenType.None || (found != type && found != other))
				throw new FormatException("Jboy: expected " + type + " but found " + (found == JsonTokenType.None ? "the end" : found.ToString()));
			return tokens[position++];
		}
	}
}
