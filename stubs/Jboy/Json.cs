// Stand-in for Jboy (a Unity JSON library): codecs registered with AddCodec, built-ins for
// primitives, strings, DateTime, enums, arrays and List<T>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Jboy
{
	public static class Json
	{
		static readonly Dictionary<Type, Func<JsonReader, object>> readers = new Dictionary<Type, Func<JsonReader, object>>();
		static readonly Dictionary<Type, Action<JsonWriter, object>> writers = new Dictionary<Type, Action<JsonWriter, object>>();

		public static void AddCodec<T>(Func<JsonReader, object> reader, Action<JsonWriter, object> writer)
		{
			readers[typeof(T)] = reader;
			writers[typeof(T)] = writer;
		}

		public static string WriteToString(object obj)
		{
			var writer = new JsonWriter();
			WriteObject(obj, writer);
			return writer.ToString();
		}

		public static T ReadObject<T>(string json)
		{
			var reader = new JsonReader(json);
			T value = ReadObject<T>(reader);
			reader.ReadEnd();
			return value;
		}

		public static T ReadObject<T>(JsonReader reader)
		{
			return (T)ReadObject(typeof(T), reader);
		}

		public static void WriteObject(object obj, JsonWriter writer)
		{
			Action<JsonWriter, object> codec;
			if (obj == null) writer.WriteNull();
			else if (writers.TryGetValue(obj.GetType(), out codec)) codec(writer, obj);
			else if (obj is string) writer.WriteString((string)obj);
			else if (obj is bool) writer.WriteBoolean((bool)obj);
			else if (obj is DateTime) writer.WriteString(((DateTime)obj).ToString("o", CultureInfo.InvariantCulture));
			else if (obj is Enum || obj is int || obj is long) writer.WriteInteger(Convert.ToInt64(obj));
			else if (obj is float || obj is double) writer.WriteNumber(Convert.ToDouble(obj));
			else if (obj is IList)
			{
				writer.WriteArrayStart();
				foreach (object item in (IList)obj) WriteObject(item, writer);
				writer.WriteArrayEnd();
			}
			else throw new ArgumentException("Jboy: no codec for " + obj.GetType());
		}

		static object ReadObject(Type type, JsonReader reader)
		{
			Func<JsonReader, object> codec;
			if (!type.IsValueType && reader.ReadNull()) return null;
			if (readers.TryGetValue(type, out codec)) return codec(reader);
			if (type == typeof(string)) return reader.ReadString();
			if (type == typeof(bool)) return reader.ReadBoolean();
			if (type == typeof(DateTime)) return DateTime.Parse(reader.ReadString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			if (type == typeof(float) || type == typeof(double)) return Convert.ChangeType(reader.ReadNumber(), type);
			if (type.IsEnum) return Enum.ToObject(type, reader.ReadInteger());
			if (type == typeof(int) || type == typeof(long)) return Convert.ChangeType(reader.ReadInteger(), type);
			bool isList = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
			if (type.IsArray || isList)
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				reader.ReadArrayStart();
				while (!reader.ReadArrayEnd()) list.Add(ReadObject(element, reader));
				if (isList) return list;
				Array array = Array.CreateInstance(element, list.Count);
				list.CopyTo(array, 0);
				return array;
			}
			throw new ArgumentException("Jboy: no codec for " + type);
		}
	}
}
