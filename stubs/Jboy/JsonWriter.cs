// Stand-in for Jboy (a Unity JSON library): the streaming writer the game's codecs call.
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Jboy
{
	public class JsonWriter
	{
		readonly MemoryStream stream = new MemoryStream();
		readonly Utf8JsonWriter json;

		internal JsonWriter()
		{
			json = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
		}

		public void WriteObjectStart() { json.WriteStartObject(); }
		public void WriteObjectEnd() { json.WriteEndObject(); }
		public void WritePropertyName(string name) { json.WritePropertyName(name); }
		public void WriteNumber(double value) { json.WriteNumberValue(value); }
		public void WriteBoolean(bool value) { json.WriteBooleanValue(value); }

		public void WriteString(string value)
		{
			if (value == null) json.WriteNullValue();
			else json.WriteStringValue(value);
		}

		internal void WriteInteger(long value) { json.WriteNumberValue(value); }
		internal void WriteNull() { json.WriteNullValue(); }
		internal void WriteArrayStart() { json.WriteStartArray(); }
		internal void WriteArrayEnd() { json.WriteEndArray(); }

		public override string ToString()
		{
			json.Flush();
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}
}
