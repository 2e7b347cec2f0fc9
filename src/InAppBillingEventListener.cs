using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Prime31;

/// <summary>
/// Listens to Google Play billing and hands each purchase to the server, keeping it in PlayerPrefs
/// until the server has answered, so a purchase is not lost when the game stops first.
/// PlayerPrefs, per player id, each a JSON array of {"purchaseData": the signed purchase JSON,
/// "signature": its signature}:
/// - id + "IAB": purchases sent (or about to be sent) with BuyGold in this session;
/// - id + "IABUnProcessed": purchases left over from an earlier session, moved there at login by
///   WriteUnProcessedIABPlayerPref and sent again by CheckUnProcessedIABPlayerPref;
/// - id + "IABUnProcessedCount" (int): how many leftovers were sent and await the server's answer;
///   login drops it.
/// A key is deleted once its list is empty.
/// </summary>
public class InAppBillingEventListener : MonoBehaviour
{
	public static InAppBillingEventListener Instance;

	/// <summary>
	/// The app's Google Play licence key (base64 SubjectPublicKeyInfo), for GoogleIAB.init and the
	/// server's signature check. The real key can't be had here; while it is empty the check refuses
	/// every purchase.
	/// </summary>
	public static string publicKey = string.Empty;

	/// <summary>
	/// The product ids billing was set up with; empty until the coin panel sets it up.
	/// </summary>
	public string[] productID;
	public bool isProcessingIAB;
	public bool isProcessingPlayerPrefIAB;
	/// <summary>
	/// Purchases started and not yet answered by the store.
	/// </summary>
	public int processingIABPurchaseEventCount;

	void Awake()
	{
		if(Instance == null)
		{
			Instance = this;
		}
	}

	void OnEnable()
	{
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
	}

	void OnDisable()
	{
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
	}

	/// <summary>
	/// Purchases still owned were paid for but never consumed, e.g. the game stopped before the
	/// store answered.
	/// </summary>
	void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		foreach(GooglePurchase purchase in purchases)
		{
			KeepAndSend(purchase);
		}
	}

	void purchaseSucceededEvent(GooglePurchase purchase)
	{
		processingIABPurchaseEventCount--;
		KeepAndSend(purchase);
	}

	void purchaseFailedEvent(string error, int response)
	{
		processingIABPurchaseEventCount--;
	}

	/// <summary>
	/// A purchase not kept yet is kept and sent. Either way it is consumed, so the pack can be bought
	/// again; the kept copy stands for it until the server has answered.
	/// </summary>
	private void KeepAndSend(GooglePurchase purchase)
	{
		string key = PlayerLocalData.Instance.data.id + "IAB";
		if(IndexOfEntry(ReadEntries(key), purchase.originalJson, purchase.signature) < 0
			&& IndexOfEntry(ReadEntries(key + "UnProcessed"), purchase.originalJson, purchase.signature) < 0)
		{
			List<object> entries = ReadEntries(key);
			entries.Add(new Dictionary<string, object>() { { "purchaseData", purchase.originalJson }, { "signature", purchase.signature } });
			WriteEntries(key, entries);
			StartCoroutine(SendPurchase(purchase.originalJson, purchase.signature));
		}
		GoogleIAB.consumeProduct(purchase.productId);
	}

	/// <summary>
	/// The answer (BuyGoldSignatureResponse) removes the kept copy.
	/// </summary>
	private IEnumerator SendPurchase(string purchaseData, string signature)
	{
		isProcessingIAB = true;
		PlayerLocalData.Instance.BuyGold(purchaseData, signature);
		while(!PlayerLocalData.Instance.isFinishRPC)
		{
			yield return null;
		}
		isProcessingIAB = false;
	}

	/// <summary>
	/// Sends the leftovers of earlier sessions, each as its own entry JSON beside its signature, and
	/// removes those the server has settled; the rest wait for the next start.
	/// </summary>
	public IEnumerator CheckUnProcessedIABPlayerPref()
	{
		string key = PlayerLocalData.Instance.data.id + "IABUnProcessed";
		List<object> entries = ReadEntries(key);
		if(entries.Count == 0 || isProcessingPlayerPrefIAB) yield break;

		isProcessingPlayerPrefIAB = true;
		string[] entryJson = new string[entries.Count];
		string[] signature = new string[entries.Count];
		for(int i = 0; i < entries.Count; i++)
		{
			entryJson[i] = Json.Serialize(entries[i]);
			signature[i] = (string)((Dictionary<string, object>)entries[i])["signature"];
		}
		PlayerPrefs.SetInt(key + "Count", entries.Count);

		// The answer replaces iabProcessedReceipt with the settled entries, each as "entry:signature".
		List<string> answerBefore = PlayerLocalData.Instance.iabProcessedReceipt;
		PlayerLocalData.Instance.BuyIABFromPlayerPref(entryJson, signature);
		while(PlayerLocalData.Instance.iabProcessedReceipt == answerBefore)
		{
			yield return null;
		}

		List<string> settledPurchaseData = new List<string>();
		List<string> settledSignature = new List<string>();
		for(int i = 0; i < entries.Count; i++)
		{
			if(PlayerLocalData.Instance.iabProcessedReceipt.Contains(entryJson[i] + ":" + signature[i]))
			{
				settledPurchaseData.Add((string)((Dictionary<string, object>)entries[i])["purchaseData"]);
				settledSignature.Add(signature[i]);
			}
		}
		RemoveUnProcessedIABPlayerPref(settledPurchaseData, settledSignature);
		PlayerPrefs.DeleteKey(key + "Count");
		isProcessingPlayerPrefIAB = false;
	}

	/// <summary>
	/// Moves the purchases of an earlier session that were never answered into the leftovers.
	/// </summary>
	public static void WriteUnProcessedIABPlayerPref()
	{
		string key = PlayerLocalData.Instance.data.id + "IAB";
		List<object> unProcessed = ReadEntries(key + "UnProcessed");
		foreach(Dictionary<string, object> entry in ReadEntries(key))
		{
			if(IndexOfEntry(unProcessed, (string)entry["purchaseData"], (string)entry["signature"]) < 0)
			{
				unProcessed.Add(entry);
			}
		}
		WriteEntries(key + "UnProcessed", unProcessed);
		WriteEntries(key, new List<object>());
	}

	public static void RemoveCurrentIABPlayerPref(string purchaseData, string signature)
	{
		RemoveEntries(PlayerLocalData.Instance.data.id + "IAB", new List<string>() { purchaseData }, new List<string>() { signature });
	}

	public static void RemoveUnProcessedIABPlayerPref(List<string> purchaseData, List<string> signature)
	{
		RemoveEntries(PlayerLocalData.Instance.data.id + "IABUnProcessed", purchaseData, signature);
	}

	private static void RemoveEntries(string key, List<string> purchaseData, List<string> signature)
	{
		List<object> entries = ReadEntries(key);
		for(int i = 0; i < purchaseData.Count; i++)
		{
			int index = IndexOfEntry(entries, purchaseData[i], signature[i]);
			if(index >= 0)
			{
				entries.RemoveAt(index);
			}
		}
		WriteEntries(key, entries);
	}

	private static List<object> ReadEntries(string key)
	{
		List<object> entries = Json.Deserialize(PlayerPrefs.GetString(key)) as List<object>;
		return entries ?? new List<object>();
	}

	private static void WriteEntries(string key, List<object> entries)
	{
		if(entries.Count > 0)
		{
			PlayerPrefs.SetString(key, Json.Serialize(entries));
		}
		else
		{
			PlayerPrefs.DeleteKey(key);
		}
		PlayerPrefs.Save();
	}

	private static int IndexOfEntry(List<object> entries, string purchaseData, string signature)
	{
		return entries.FindIndex(x => (string)((Dictionary<string, object>)x)["purchaseData"] == purchaseData
			&& (string)((Dictionary<string, object>)x)["signature"] == signature);
	}
}
