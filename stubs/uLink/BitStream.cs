// Stand-in for uLink (uLink.BitStream, uLink.BitStreamCodec): the stream RPC arguments travel in. Built-in codecs
// for primitives, string, DateTime, enums (as int) and their arrays, plus the codecs the game registers.
using System;
using System.Collections.Generic;
using System.IO;

namespace uLink
{
	public class BitStream
	{
		internal readonly BinaryWriter writer;
		internal readonly BinaryReader reader;

		internal BitStream() { writer = new BinaryWriter(new MemoryStream()); }

		internal BitStream(byte[] data, int offset) { reader = new BinaryReader(new MemoryStream(data, offset, data.Length - offset)); }

		internal byte[] ToArray() { writer.Flush(); return ((MemoryStream)writer.BaseStream).ToArray(); }

		public void Write<T>(T value, params object[] codecOptions) { BitStreamCodec.Find(typeof(T)).write(this, value, codecOptions); }

		public T Read<T>(params object[] codecOptions) { return (T)BitStreamCodec.Find(typeof(T)).read(this, codecOptions); }

		/// <summary>A value with its type in front, for RPC arguments and login data (a null with no known type stays null).</summary>
		internal void WriteTagged(object value, Type declared)
		{
			Type t = value != null ? value.GetType() : declared;
			writer.Write(t == null ? "" : t.AssemblyQualifiedName);
			if (t != null) BitStreamCodec.Find(t).write(this, value);
		}

		internal object ReadTagged()
		{
			string name = reader.ReadString();
			if (name.Length == 0) return null;
			Type t = Type.GetType(name);
			if (t == null) throw new ArgumentException("uLink: unknown type " + name);
			return BitStreamCodec.Find(t).read(this);
		}
	}

	public static class BitStreamCodec
	{
		public delegate object Deserializer(BitStream stream, params object[] codecOptions);

		public delegate void Serializer(BitStream stream, object value, params object[] codecOptions);

		internal sealed class Codec
		{
			internal Deserializer read;
			internal Serializer write;
		}

		static readonly Dictionary<Type, Codec> codecs = new Dictionary<Type, Codec>();
		static readonly HashSet<Type> builtIn = new HashSet<Type>();

		/// <summary>
		/// Vector3, Quaternion and other types with no codec here make Find throw until the game
		/// registers one with Add; uLink itself serializes Vector3 and Quaternion built in.
		/// </summary>
		static BitStreamCodec()
		{
			Prim(r => r.ReadBoolean(), (w, v) => w.Write(v));
			Prim(r => r.ReadByte(), (w, v) => w.Write(v));
			Prim(r => r.ReadInt16(), (w, v) => w.Write(v));
			Prim(r => r.ReadInt32(), (w, v) => w.Write(v));
			Prim(r => r.ReadUInt32(), (w, v) => w.Write(v));
			Prim(r => r.ReadInt64(), (w, v) => w.Write(v));
			Prim(r => r.ReadSingle(), (w, v) => w.Write(v));
			Prim(r => r.ReadDouble(), (w, v) => w.Write(v));
			Prim(r => r.ReadChar(), (w, v) => w.Write(v));
			Prim(r => r.ReadBoolean() ? r.ReadString() : null, (w, v) => { w.Write(v != null); if (v != null) w.Write(v); });
			Prim(r => DateTime.FromBinary(r.ReadInt64()), (w, v) => w.Write(v.ToBinary()));
		}

		static void Prim<T>(Func<BinaryReader, T> read, Action<BinaryWriter, T> write)
		{
			codecs[typeof(T)] = new Codec { read = (s, o) => read(s.reader), write = (s, v, o) => write(s.writer, (T)v) };
			builtIn.Add(typeof(T));
		}

		public static void Add<T>(Deserializer deserializer, Serializer serializer)
		{
			codecs[typeof(T)] = new Codec { read = deserializer, write = serializer };
		}

		public static void AddAndMakeArray<T>(Deserializer deserializer, Serializer serializer)
		{
			Add<T>(deserializer, serializer);
			codecs[typeof(T[])] = MakeArray(typeof(T));
		}

		/// <summary>Length, then each element with the element's codec (a null array fails like any codec given null).</summary>
		static Codec MakeArray(Type element)
		{
			return new Codec
			{
				read = (s, o) =>
				{
					Codec c = Find(element);
					var a = Array.CreateInstance(element, s.reader.ReadInt32());
					for (int i = 0; i < a.Length; i++) a.SetValue(c.read(s, o), i);
					return a;
				},
				write = (s, v, o) =>
				{
					Codec c = Find(element);
					var a = (Array)v;
					s.writer.Write(a.Length);
					foreach (object e in a) c.write(s, e, o);
				}
			};
		}

		internal static Codec Find(Type type)
		{
			Codec c;
			if (codecs.TryGetValue(type, out c)) return c;
			Type e = type.IsArray ? type.GetElementType() : null;
			if (type.IsEnum)
				c = new Codec { read = (s, o) => Enum.ToObject(type, s.reader.ReadInt32()), write = (s, v, o) => s.writer.Write(Convert.ToInt32(v)) };
			else if (e != null && type.GetArrayRank() == 1 && (e.IsEnum || builtIn.Contains(e)))
				c = MakeArray(e);
			else
				throw new ArgumentException("uLink: no BitStream codec for type " + type + " (register one with uLink.BitStreamCodec.Add)");
			codecs[type] = c;
			return c;
		}
	}
}
