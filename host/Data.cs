// Reads the inspector data of the game's XxxLocalData holders from data/*.json into the components' public
// fields, as a scene file would: { "<field>": value, ..., "children": [ { "<Component>": { "<field>": value } } ] }.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Static reflection loader: Holder builds the object and reads the file, and Set and Read call
	/// each other to fill fields, nested objects, arrays and lists to any depth.
	/// </summary>
	public static class Data
	{
		/// <summary>data/ beside the program, or the folder the setting GAME_DATA_DIR names.</summary>
		public static string Dir
		{
			// The environment variable wins whenever it is set; only when it is absent does the
			// path fall back to the data folder under the program's base directory.
			get { return Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(AppContext.BaseDirectory, "data"); }
		}

		/// <summary>
		/// Path.Combine returns the file argument alone when it is an absolute path, so an absolute
		/// name bypasses Dir.
		/// </summary>
		public static string PathOf(string file) { return Path.GetFullPath(Path.Combine(Dir, file)); }

		/// <summary>A holder object tagged with its class name, its children built from the file's "children".</summary>
		public static T Holder<T>(string file = null) where T : Component
		{
			// The new object is named and tagged with the component's class name, e.g.
			// "MonsterPrefabsLocalData".
			var go = new GameObject(typeof(T).Name) { tag = typeof(T).Name };
			var holder = go.AddComponent<T>();
			// With no file given, the class name is the file name, e.g.
			// data/MonsterPrefabsLocalData.json. A missing file or malformed JSON throws out of
			// Holder uncaught.
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(PathOf((file ?? typeof(T).Name) + ".json"))))
			{
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					// Every root property except "children" names a field of the holder itself,
					// assigned in file order.
					if (p.Name != "children") { Set(holder, p.Name, p.Value); continue; }
					int i = 0;
					foreach (JsonElement child in p.Value.EnumerateArray())
					{
						// Children are numbered from zero after the class name:
						// MonsterPrefabsLocalData0, MonsterPrefabsLocalData1 and so on.
						var c = new GameObject(typeof(T).Name + i++);
						c.transform.parent = go.transform;
						foreach (JsonProperty comp in child.EnumerateObject())
						{
							// Component names are resolved in ItemLocalData's assembly by full
							// type name; an unknown name throws InvalidDataException. A child
							// object may list several components.
							Type type = typeof(ItemLocalData).Assembly.GetType(comp.Name) ?? throw new InvalidDataException("no component " + comp.Name);
							Component added = c.AddComponent(type);
							foreach (JsonProperty f in comp.Value.EnumerateObject()) Set(added, f.Name, f.Value);
						}
					}
				}
			}
			return holder;
		}

		static void Set(object target, string name, JsonElement value)
		{
			// Only instance fields, public or not, can be set; properties are not matched, and an
			// unknown name throws.
			FieldInfo f = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f == null) throw new InvalidDataException(target.GetType().Name + " has no field " + name);
			// The field's current value is passed on, so a nested object already present is filled
			// in place rather than replaced.
			f.SetValue(target, Read(value, f.FieldType, f.GetValue(target)));
		}

		static object Read(JsonElement v, Type type, object current)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (type == typeof(string)) return v.GetString();
			if (type == typeof(int)) return v.GetInt32();
			if (type == typeof(float)) return v.GetSingle();
			if (type == typeof(double)) return v.GetDouble();
			if (type == typeof(bool)) return v.GetBoolean();
			// An enum accepts its member name, matched case-sensitively, or its number.
			if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
			if (type == typeof(Vector3)) { float[] a = v.Deserialize<float[]>(); return new Vector3(a[0], a[1], a[2]); }
			// Alpha defaults to 1 when only three numbers are given, so [1, 0, 0] reads as opaque
			// red.
			if (type == typeof(Color)) { float[] a = v.Deserialize<float[]>(); return new Color(a[0], a[1], a[2], a.Length > 3 ? a[3] : 1f); }
			if (type.IsArray)
			{
				JsonElement[] items = v.EnumerateArray().ToArray();
				Array a = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) a.SetValue(Read(items[i], type.GetElementType(), null), i);
				return a;
			}
			// Lists are always created anew from the field's type, so file elements replace any
			// earlier contents rather than being appended; the element type is the first generic
			// argument.
			if (typeof(IList).IsAssignableFrom(type))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement e in v.EnumerateArray()) list.Add(Read(e, type.GetGenericArguments()[0], null));
				return list;
			}
			// Any other type is treated as an object: the existing instance is reused or a new one
			// is made with its parameterless constructor, and only the fields named in the JSON
			// change.
			object obj = current ?? Activator.CreateInstance(type);
			foreach (JsonProperty p in v.EnumerateObject()) Set(obj, p.Name, p.Value);
			return obj;
		}
	}
}
