/*
 * Holds an item id and a count, and resolves the id to its ItemData through ItemLocalData. It
 * serializes the id and count, but not the resolved data, to JSON and to a uLink BitStream, always
 * in the order targetID then amount.
 */
using UnityEngine;
using System;
using Jboy;
using uLink;

public class StackStorage
{
	public string targetID;
	public int amount;

	private ItemData _itemData;

	public StackStorage()
	{
	}

	public StackStorage(String name, int amounts)
	{
		this.targetID = name;
		this.amount = amounts;
	}

	public void SetData(string name, int amounts)
	{
		this.targetID = name;
		this.amount = amounts;
	}

	/// <summary>
	/// A non-null lookup result is cached, while a null result is looked up again on the next call.
	/// SetData does not clear the cache, so a changed targetID keeps returning the earlier item's
	/// data. Without an ItemLocalData instance this returns null even when a value is cached.
	/// </summary>
	public ItemData GetItemData()
	{
		if(ItemLocalData.Instance != null)
		{
			if(_itemData == null)
			{
				_itemData = ItemLocalData.Instance.GetLocalData(this.targetID);
			}
			return _itemData;
		}
		return null;
	}

	#region SERIALIZER
	
	public static void JsonSerializer(JsonWriter writer, object instance)
	{
		StackStorage inst = (StackStorage)instance;
		writer.WriteObjectStart();
		
		writer.WritePropertyName("targetID");
		writer.WriteString(inst.targetID);
		
		writer.WritePropertyName("amount");
		writer.WriteNumber(inst.amount);
		
		writer.WriteObjectEnd();
	}
	
	public static object JsonDeserializer(JsonReader reader)
	{
		StackStorage data = new StackStorage();
		reader.ReadObjectStart();
		
		// Keys are read in the same order JsonSerializer writes them.
		reader.ReadPropertyName("targetID");
		data.targetID = reader.ReadString();
		
		reader.ReadPropertyName("amount");
		data.amount = (int)reader.ReadNumber();
		
		reader.ReadObjectEnd();
		return data;
	}
	
	public static void BitStreamSerializer(BitStream stream, object instance, params object [] codecOptions)
	{
		StackStorage m = (StackStorage)instance;
		stream.Write(m.targetID);
		stream.Write(m.amount);
	}
	
	public static object BitStreamDeserializer(BitStream stream, params object [] codecOptions)
	{
		StackStorage data = new StackStorage();
		data.targetID = stream.Read<string>(data.targetID);
		data.amount = stream.Read<int>(data.amount);
		return data;
	}

	#endregion
}
