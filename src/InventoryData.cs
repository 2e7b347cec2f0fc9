/*
 * Converts an inventory made of two StackStorage lists, food and item, to and from JSON and a
 * uLink BitStream through pairs of static serializer methods. Each writer emits food before item,
 * and each reader consumes them in that same fixed order, so a writer and its reader must change
 * together.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Jboy;
using uLink;

public class InventoryData
{
	public List<StackStorage> food = new List<StackStorage>();	// 食べ物
	public List<StackStorage> item = new List<StackStorage>();	// アイテム

	#region SERIALIZER
	
	public static void JsonSerializer(JsonWriter writer, object instance)
	{
		InventoryData inst = (InventoryData)instance;
		writer.WriteObjectStart();
		
		writer.WritePropertyName("food");
		Json.WriteObject(inst.food.ToArray(), writer);
		
		writer.WritePropertyName("item");
		Json.WriteObject(inst.item.ToArray(), writer);

		writer.WriteObjectEnd();
	}
	
	public static object JsonDeserializer(JsonReader reader)
	{
		InventoryData data = new InventoryData();
		reader.ReadObjectStart();
		
		// The reader expects the property names in exactly the order JsonSerializer writes them.
		reader.ReadPropertyName("food");
		data.food = Json.ReadObject<StackStorage[]>(reader).ToList();
		
		reader.ReadPropertyName("item");
		data.item = Json.ReadObject<StackStorage[]>(reader).ToList();

		reader.ReadObjectEnd();
		return data;
	}
	
	public static void BitStreamSerializer(BitStream stream, object instance, params object [] codecOptions)
	{
		InventoryData m = (InventoryData)instance;
		stream.Write(m.food.ToArray());
		stream.Write(m.item.ToArray());
	}
	
	public static object BitStreamDeserializer(BitStream stream, params object [] codecOptions)
	{
		InventoryData data = new InventoryData();
		// Read order mirrors BitStreamSerializer: the food array comes first, then the item array.
		data.food = stream.Read<StackStorage[]>(data.food).ToList();
		data.item = stream.Read<StackStorage[]>(data.item).ToList();
		return data;
	}
	
	#endregion
}
