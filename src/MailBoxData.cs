/*
 * Stores mail in two lists of MailData, text mail and gift mail, and converts them to and from
 * JSON and a uLink bit stream. Both formats write textMail first and giftMail second, and each
 * deserializer reads them back in that order. The lists travel as MailData arrays, so each element
 * goes through MailData's own codecs.
 */
using System.Linq;
using System.Collections.Generic;

public class MailBoxData
{
	/// <summary>
	/// Both lists start empty, and deserialization replaces them with new lists rather than adding
	/// to them.
	/// </summary>
	public List<MailData> textMail = new List<MailData>();
	public List<MailData> giftMail = new List<MailData>();


	// Jboy Json Serializer / Deserializer
	public static void JsonSerializer(Jboy.JsonWriter writer, object instance)
	{
		var obj = (MailBoxData)instance;
		writer.WriteObjectStart();

		writer.WritePropertyName("textMail");
		Jboy.Json.WriteObject(obj.textMail.ToArray(), writer);

		writer.WritePropertyName("giftMail");
		Jboy.Json.WriteObject(obj.giftMail.ToArray(), writer);

		writer.WriteObjectEnd();
	}

	public static object JsonDeserializer(Jboy.JsonReader reader)
	{
		var obj = new MailBoxData();
		reader.ReadObjectStart();

		reader.ReadPropertyName("textMail");
		obj.textMail = Jboy.Json.ReadObject<MailData[]>(reader).ToList();

		reader.ReadPropertyName("giftMail");
		obj.giftMail = Jboy.Json.ReadObject<MailData[]>(reader).ToList();

		reader.ReadObjectEnd();
		return obj;
	}

	// uLink BitStream Serializer / Deserializer
	public static void BitStreamSerializer(uLink.BitStream stream, object instance, params object[] codecOptions)
	{
		var obj = (MailBoxData)instance;

		// The bit stream carries no property names, so BitStreamDeserializer must read the arrays
		// in exactly this order.
		stream.Write<MailData[]>(obj.textMail.ToArray());
		stream.Write<MailData[]>(obj.giftMail.ToArray());
	}

	public static object BitStreamDeserializer(uLink.BitStream stream, params object[] codecOptions)
	{
		var obj = new MailBoxData();

		obj.textMail = stream.Read<MailData[]>(obj.textMail).ToList();
		obj.giftMail = stream.Read<MailData[]>(obj.giftMail).ToList();
		return obj;
	}

}
