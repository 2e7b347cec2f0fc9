using System;
using System.Collections.Generic;
using Facebook.MiniJSON;

/// <summary>
/// The App Store's verifyReceipt answer, {"status": 0, "receipt": {"product_id": ...,
/// "transaction_id": ..., "bid": ...}}, read from its JSON text.
/// </summary>
public class InAppReceipt
{
	/// <summary>
	/// 0 for a valid receipt, 21007 for a sandbox receipt sent to the live server, -1 when the text
	/// is no such answer.
	/// </summary>
	public int Status { get; private set; }
	public string ProductId { get; private set; }
	public string TransactionId { get; private set; }
	public string BundleIdentifier { get; private set; }

	public InAppReceipt(string verifyReceiptJson)
	{
		Status = -1;
		Dictionary<string, object> reply = Json.Deserialize(verifyReceiptJson) as Dictionary<string, object>;
		if(reply == null || !reply.ContainsKey("status")) return;

		Status = Convert.ToInt32(reply["status"]);
		Dictionary<string, object> receipt = reply.ContainsKey("receipt") ? reply["receipt"] as Dictionary<string, object> : null;
		if(receipt == null) return;

		ProductId = ReadField(receipt, "product_id");
		TransactionId = ReadField(receipt, "transaction_id");
		BundleIdentifier = ReadField(receipt, "bid");
	}

	private static string ReadField(Dictionary<string, object> receipt, string name)
	{
		object value;
		return receipt.TryGetValue(name, out value) && value != null ? value.ToString() : null;
	}
}
