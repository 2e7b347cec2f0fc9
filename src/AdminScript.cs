/*
 * Runs in two roles, chosen by the loaded scene's name. In a scene whose name contains "Admin" it
 * drives an NGUI panel that composes mail, reads a player's stored records and sends notice,
 * reload and shutdown requests. In a "Server" scene it starts an authoritative uLink server,
 * approves logins against the fixed account lists and cleans up after disconnects. Admin actions
 * travel as RPCs to the server, which checks the sender with IsAdmin and then either updates an
 * online player through CurrentPlayer.Instance.onlinePlayer or works on uGameDB buckets. The "PID"
 * bucket maps the typed player ID to a game ID, and every per-player bucket is keyed by that game
 * ID.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Both the admin client and the server run this same component: each networkView.RPC names a
/// method of this class, and the server's replies go back to the matching method on the sender's
/// instance.
/// </summary>
public class AdminScript : uLink.MonoBehaviour 
{
	/// <summary>
	/// Target player ID, subject and body. SendMailButtonClick reads them; the subject is used only
	/// for text mail.
	/// </summary>
	public UIInput SendmailIdInput;
	public UIInput SendmailSubjectInput;
	public UIInput SendmailBodyInput;
	/// <summary>
	/// SelectMailType fills this list with "showName,itemLocalDataName" entries.
	/// SendMailButtonClick takes the part after the comma as the item ID.
	/// </summary>
	public UIPopupList SendMailItemPopupList;
	/// <summary>
	/// Parsed with int.Parse when money, food or item mail is sent. Empty or non-numeric text
	/// throws before any RPC goes out.
	/// </summary>
	public UIInput SendMailItemAmountInput;
	/// <summary>
	/// Genus and species are typed as names. MonsterParameterLocalData.GetIntCompareData turns them
	/// into enum values before an egg mail is sent.
	/// </summary>
	public UIInput SendMailGenusList;
	public UIInput SendMailSpeciesList;
	/// <summary>
	/// Set to "Sending..." after a mail request is sent, then overwritten by SendMailResponse when
	/// the server answers.
	/// </summary>
	public UILabel StatusLabel;
	/// <summary>
	/// Holds the QuerryData report. It uses NGUI colour tags, where [rrggbb] starts a colour and
	/// [-] ends it.
	/// </summary>
	public UILabel QuerryStatusLabel;


	/// <summary>
	/// Read only once, by InitializeServer in Start when the Server scene loads. Changing it
	/// afterwards has no effect on a running server.
	/// </summary>
	public int serverPort = 7200;		// Server port to use.
	public int maxConnections = 64;	// How many connections to allow.

	// The accounts the clients log in with: ClientLogic.user, ClientLogic.userEvent (ClientEvent.user) and ClientAdmin.user.
	public string[] accountUsers = { "monsterNursery", "Event", "Admin" };
	/// <summary>
	/// Matched to accountUsers by index: a login is accepted only when its password sits at the
	/// same index as its user name. IsAdmin also depends on this order, because it treats index 2
	/// as the admin account.
	/// </summary>
	public string[] accountPasswords = { "<password>", "<event-password>", "<admin-password>" };

	/// <summary>
	/// Assigned to uLink.Network.privateKey in Start before InitializeServer. The first two strings
	/// and the six that follow are the key's components in the order the uLink.PrivateKey
	/// constructor takes them.
	/// </summary>
	private uLink.PrivateKey privateKey = new uLink.PrivateKey(
		"mx8mwT7gT4Lz58V3aYRNHISyvaEaP2MxWjqSWtmOpYDtibWGj7t+DMA/0XIT72UyMyt2gNOni1/nf8L/oJ4d4jGccWzP5p7J4TkVSFcoM9UkflRTfcSU" +
		"82MeuAa4IGmVs/aoJUoWGBZPWn5mzaRycmv7+RHHgrkjwwXrl/IjSvEgobAxA/IAL05+26hAqo8kj1MpVK66ZLrx3Ws223iZKUnnHZX6xcyw4UHGptVe" +
		"XAl5Py9VmoeDmX45B7YHvCvCH3Richgdfe/SFLWaTK2bC77ncWA+TPHDSyEMeUVOMCRZbUsu9X88SGqqnvr0XJqFm+QBCc4oAZ0bFIwK2oeA8Q==",
		"EQ==",
		"PRIVATE_KEY_PART_1_PLACEHOLDER",
		"PRIVATE_KEY_PART_2_PLACEHOLDER",
		"PRIVATE_KEY_PART_3_PLACEHOLDER",
		"PRIVATE_KEY_PART_4_PLACEHOLDER",
		"PRIVATE_KEY_PART_5_PLACEHOLDER",
		"PRIVATE_KEY_PART_6_PLACEHOLDER"
	);

	/// <summary>
	/// The scene name decides the role. Nothing runs in a scene whose name contains neither "Admin"
	/// nor "Server".
	/// </summary>
	void Start()
	{
		// "Admin" is tested first, so a scene name containing both words is treated as the admin
		// panel and no server is started.
		if (Application.loadedLevelName.Contains("Admin"))
		{
			// Only the text-mail fields start visible. SelectMailType shows the amount, item or
			// monster fields once a mail type is chosen.
			NGUITools.SetActiveSelf(SendMailItemPopupList.gameObject, false);
			NGUITools.SetActiveSelf(SendMailItemAmountInput.gameObject, false);
			NGUITools.SetActiveSelf(SendMailGenusList.gameObject, false);
			NGUITools.SetActiveSelf(SendMailSpeciesList.gameObject, false);
		}
		else if (Application.loadedLevelName.Contains("Server"))
		{
			// Runs before the server is initialized, so whatever PlayerData registers with uLink
			// is in place before any client can connect.
			PlayerData.AdduLinkCodec();
			uLink.Network.isAuthoritativeServer = true;
			uLink.Network.privateKey = privateKey;
			// Opens the listening socket. The order matters: privateKey must be set before this
			// call, not after.
			uLink.Network.InitializeServer(maxConnections, serverPort);
		}
	}

	/// <summary>
	/// Called by uLink for every connection attempt. loginData is expected to be [user, password].
	/// </summary>
	void uLink_OnPlayerApproval(uLink.NetworkPlayerApproval approval)
	{
		// With fewer than two login values, account becomes -1 and the login is denied. For
		// example, {"Admin", password} finds index 2; an unknown user also gives -1.
		int account = approval.loginData.Length > 1 ? Array.IndexOf(accountUsers, approval.loginData[0]) : -1;
		// The account >= 0 test short-circuits first, so accountPasswords is never indexed with
		// -1.
		if (account >= 0 && accountPasswords[account].Equals(approval.loginData[1]))
		{
			// Logs the matched account name, so the server log shows which of the three clients
			// connected.
			HelperClass.WriteServerLog("Approve " + accountUsers[account], approval);
			approval.Approve();
		}
		else
		{
			HelperClass.WriteServerLogError("Deny login, wrong user or password", approval);
			// A wrong user and a wrong password both produce the same InvalidPassword error, so a
			// client cannot tell which one failed.
			approval.Deny(uLink.NetworkConnectionError.InvalidPassword);
		}
	}

	// The mail, notice, reload and shutdown requests come only from the admin account's client, or from the server itself (key G).
	private bool IsAdmin(uLink.NetworkPlayer sender)
	{
		// Calls made by the server itself pass without any login data. Any other sender must have
		// at least one login value, and its first value must equal accountUsers[2]; the length
		// check keeps an empty loginData from throwing.
		return sender == uLink.NetworkPlayer.server || (sender.loginData.Length > 0 && accountUsers[2].Equals(sender.loginData[0]));
	}

	/// <summary>
	/// Every approved connection, whatever its account, gets a network object owned by that player,
	/// placed at the origin in group 0.
	/// </summary>
	void uLink_OnPlayerConnected(uLink.NetworkPlayer player)
	{
		GameObject playerObj = uLink.Network.Instantiate(player, string.Empty, "Player", "Player", Vector3.zero, Quaternion.identity, 0);
		// Stores the client's IP on the new object's PlayerData component.
		playerObj.GetComponent<PlayerData>().ip = player.ipAddress;
	}

	/// <summary>
	/// Removes the leaving player's entries from the online map, then destroys the network objects
	/// that player owns.
	/// </summary>
	void uLink_OnPlayerDisconnected(uLink.NetworkPlayer player)
	{
		// The keys are copied into a new list first, because removing from a Dictionary while
		// enumerating its own Keys throws InvalidOperationException.
		foreach (string loginID in new List<string>(CurrentPlayer.Instance.onlinePlayer.Keys))
		{
			GameObject playerObj = CurrentPlayer.Instance.onlinePlayer[loginID];
			// Entries whose GameObject has already been destroyed compare equal to null in Unity.
			// They are pruned on any disconnect, not only the one that owned them.
			if (playerObj == null || playerObj.uLinkNetworkView().owner == player)
				CurrentPlayer.Instance.onlinePlayer.Remove(loginID);
		}
		// Runs after the map cleanup, so by then no remaining entry points at the objects being
		// destroyed.
		uLink.Network.DestroyPlayerObjects(player);
	}

	void Update()
	{
		// The inputHasFocus check stops the G key from firing while someone is typing into an NGUI
		// field. Releasing G requests a 10-minute shutdown.
		if (Input.GetKeyUp(KeyCode.G) && !UICamera.inputHasFocus)
		{
			SetShutdownToServer(10);
		}
	}

	/// <summary>
	/// Only waits three seconds and then ends; it sends and changes nothing.
	/// </summary>
	private IEnumerator SendMailCoroutine()
	{
		yield return new WaitForSeconds(3);
	}

	/// <summary>
	/// Admin-side helper. It sends the money mail request to the server and logs only the request;
	/// the outcome arrives later through SendMailResponse.
	/// </summary>
	private void SendMail(string playerID, bool isGold, int amount, string bodyText)
	{
		networkView.RPC("SendMailMoneyRequest", uLink.RPCMode.Server, playerID, isGold, amount, bodyText);
		if (isGold)
			Debug.Log("Send Mail To Player : " + playerID + " Gold : " + amount + " Body Text : " + bodyText);
		else
			Debug.Log("Send Mail To Player : " + playerID + " Silver : " + amount + " Body Text : " + bodyText);
	}

	/// <summary>
	/// isFood tells the server whether itemID is a food or another item. It is passed straight into
	/// the MailData constructor.
	/// </summary>
	private void SendMail(string playerID, bool isFood, string itemID, int amount, string bodyText)
	{
		networkView.RPC("SendMailItemRequest", uLink.RPCMode.Server, playerID, isFood, itemID, amount, bodyText);
		if (isFood)
			Debug.Log("Send Mail To Player : " + playerID + " Food ID : " + itemID + " amount : " + amount + " Body Text : " + bodyText);
		else
			Debug.Log("Send Mail To Player : " + playerID + " Item ID : " + itemID + " amount : " + amount + " Body Text : " + bodyText);
	}

	/// <summary>
	/// The genus and species enums are sent as ints, and SendMailEggRequest casts them back.
	/// </summary>
	private void SendMail(string playerID, MonsterGenus monGenus, MonsterSpecies monSpecies, string bodyText)
	{
		networkView.RPC("SendMailEggRequest", uLink.RPCMode.Server, playerID, (int)monGenus, (int)monSpecies, bodyText);
		Debug.Log("Send Mail To Player : " + playerID + " Monster Genus : " + monGenus + " Species : " + monSpecies + " Body Text : " + bodyText);
	}

	/// <summary>
	/// A text mail has a title and a body but no attachment. The server stores it in textMail
	/// rather than giftMail.
	/// </summary>
	private void SendMail(string playerID, string titleText, string bodyText)
	{
		networkView.RPC("SendMailTextRequest", uLink.RPCMode.Server, playerID, titleText, bodyText);
		Debug.Log("Send Mail To Player : " + playerID + " Title : " + titleText + " Body : " + bodyText);
	}

	/// <summary>
	/// Server side of money mail. As an IEnumerator RPC it runs as a coroutine, so it can wait on
	/// database requests. Every path that passes the admin check answers the sender with
	/// SendMailResponse.
	/// </summary>
	[RPC]
	private IEnumerator SendMailMoneyRequest(string playerID, bool isGold, int amount, string bodyText, uLink.NetworkMessageInfo info)
	{
		// A non-admin sender gets no response at all, so its StatusLabel stays at "Sending...".
		if (!IsAdmin(info.sender)) yield break;
		// Step one maps the typed player ID to the game ID. A missing key or a database error both
		// end in the "Get PlayerID Error" branch.
		uGameDB.Bucket playerIDDB = new uGameDB.Bucket("PID");
		string playerKey = playerID;
		uGameDB.GetRequest getPlayerIDRequest = playerIDDB.Get(playerKey);
		yield return getPlayerIDRequest.WaitUntilDone();
		if (getPlayerIDRequest.isSuccessful)
		{
			string targetPlayerGameID = getPlayerIDRequest.GetValue<string>();
			// The online map is keyed by the typed player ID, not the game ID. The game ID is
			// needed only on the offline path.
			if (CurrentPlayer.Instance.onlinePlayer.ContainsKey(playerKey))
			{
				GameObject targetPlayerInfo = null;
				// The key can still be present with a null or destroyed object, for example after
				// the player object is gone but before the disconnect cleanup. That case is
				// reported as "Suddenly offline" instead of falling back to the database.
				CurrentPlayer.Instance.onlinePlayer.TryGetValue(playerKey, out targetPlayerInfo);
				if (targetPlayerInfo != null)
				{
					PlayerLocalData targetPlayerData = targetPlayerInfo.GetComponent<PlayerLocalData>();
					MailData addData = new MailData(isGold, "Send From Admin.", bodyText, amount);
					// For an online player the mail goes to their PlayerLocalData; this method
					// writes nothing to the database on this path.
					targetPlayerData.AddMailRequest(addData);
					networkView.RPC("SendMailResponse", info.sender, true, string.Empty);
				}
				else
				{
					Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Fail Because Suddenly offline.");
					networkView.RPC("SendMailResponse", info.sender, false, "Player Suddenly offline..");
				}
			}
			else
			{
				// Offline path. The mailbox lives in "PMail" under the game ID, so the bucket
				// variable and the key are both reused for it.
				playerIDDB = new uGameDB.Bucket("PMail");
				playerKey = targetPlayerGameID;
				uGameDB.GetRequest getMailDataRequest = playerIDDB.Get(playerKey);
				yield return getMailDataRequest.WaitUntilDone();

				if (getMailDataRequest.isSuccessful)
				{
					// Read-modify-write: the whole MailBoxData is loaded, the gift is appended to
					// giftMail, and the full object is written back.
					MailBoxData tempMailBox = getMailDataRequest.GetValue<MailBoxData>();
					tempMailBox.giftMail.Add(new MailData(isGold, "Send From Admin.", bodyText, amount));
					// Written with binary encoding, the same form in which the mailbox is read
					// back here and in QuerryData.
					uGameDB.SetRequest<MailBoxData> writeMailDataToDataBase = playerIDDB.Set<MailBoxData>(playerKey, tempMailBox, uGameDB.Encoding.Binary);
					yield return writeMailDataToDataBase.WaitUntilDone();

					// Success is reported only after the write has finished. A failed read or a
					// failed write each sends its own error text.
					if (writeMailDataToDataBase.isSuccessful)
					{
						Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Successfully. isGold : " + isGold + " Amount : " + amount);
						networkView.RPC("SendMailResponse", info.sender, true, string.Empty);
					}
					else
					{
						Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Fail (Write MailBoxDB). Error : " + writeMailDataToDataBase.GetErrorString());
						networkView.RPC("SendMailResponse", info.sender, false, "Write MailBox DB Error : " + writeMailDataToDataBase.GetErrorString());
					}
				}
				else
				{
					Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Fail (Get MailBoxDB). Error : " + getMailDataRequest.GetErrorString());
					networkView.RPC("SendMailResponse", info.sender, false, "Get MailBox DB Error : " + getMailDataRequest.GetErrorString());
				}
			}
		}
		else
		{
			// Reached when the "PID" lookup fails, so the mailbox is never touched.
			Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Fail. Error : " + getPlayerIDRequest.GetErrorString());
			networkView.RPC("SendMailResponse", info.sender, false, "Get PlayerID Error : " + getPlayerIDRequest.GetErrorString());
		}
	}

	/// <summary>
	/// Follows the same three-step path as SendMailMoneyRequest. The only difference is that
	/// MailData carries the item ID and amount, with isFood choosing food or item.
	/// </summary>
	[RPC]
	private IEnumerator SendMailItemRequest(string playerID, bool isFood, string itemID, int amount, string bodyText, uLink.NetworkMessageInfo info)
	{
		if (!IsAdmin(info.sender)) yield break;
		uGameDB.Bucket playerIDDB = new uGameDB.Bucket("PID");
		string playerKey = playerID;
		uGameDB.GetRequest getPlayerIDRequest = playerIDDB.Get(playerKey);
		yield return getPlayerIDRequest.WaitUntilDone();
		if (getPlayerIDRequest.isSuccessful)
		{
			string targetPlayerGameID = getPlayerIDRequest.GetValue<string>();
			// The print calls in the two branches only log to the Unity console which path was
			// taken.
			if (CurrentPlayer.Instance.onlinePlayer.ContainsKey(playerKey))
			{
				print("contain key");
				GameObject targetPlayerInfo = null;
				CurrentPlayer.Instance.onlinePlayer.TryGetValue(playerKey, out targetPlayerInfo);
				if (targetPlayerInfo != null)
				{
					PlayerLocalData targetPlayerData = targetPlayerInfo.GetComponent<PlayerLocalData>();
					MailData addData = new MailData(isFood, "Send From Admin.", bodyText, itemID, amount);
					targetPlayerData.AddMailRequest(addData);
					networkView.RPC("SendMailResponse", info.sender, true, string.Empty);
				}
				else
				{
					Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Fail Because Suddenly offline.");
					networkView.RPC("SendMailResponse", info.sender, false, "Player Suddenly offline..");
				}
			}
			else
			{
				print("not contain key");
				playerIDDB = new uGameDB.Bucket("PMail");
				playerKey = targetPlayerGameID;
				uGameDB.GetRequest getMailDataRequest = playerIDDB.Get(playerKey);
				yield return getMailDataRequest.WaitUntilDone();

				if (getMailDataRequest.isSuccessful)
				{
					MailBoxData tempMailBox = getMailDataRequest.GetValue<MailBoxData>();
					// Item gifts go into giftMail, the same list used for money and egg gifts.
					tempMailBox.giftMail.Add(new MailData(isFood, "Send From Admin.", bodyText, itemID, amount));
					uGameDB.SetRequest<MailBoxData> writeMailDataToDataBase = playerIDDB.Set<MailBoxData>(playerKey, tempMailBox, uGameDB.Encoding.Binary);
					yield return writeMailDataToDataBase.WaitUntilDone();

					if (writeMailDataToDataBase.isSuccessful)
					{
						Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Successfully. isFood : " + isFood + " ItemID : " + itemID + " Amount : " + amount);
						networkView.RPC("SendMailResponse", info.sender, true, string.Empty);
					}
					else
					{
						Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Fail (Write MailBoxDB). Error : " + writeMailDataToDataBase.GetErrorString());
						networkView.RPC("SendMailResponse", info.sender, false, "Write MailBox DB Error : " + writeMailDataToDataBase.GetErrorString());
					}
				}
				else
				{
					Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Fail (Get MailBoxDB). Error : " + getMailDataRequest.GetErrorString());
					networkView.RPC("SendMailResponse", info.sender, false, "Get MailBox DB Error : " + getMailDataRequest.GetErrorString());
				}
			}
		}
		else
		{
			Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Fail. Error : " + getPlayerIDRequest.GetErrorString());
			networkView.RPC("SendMailResponse", info.sender, false, "Get PlayerID Error : " + getPlayerIDRequest.GetErrorString());
		}
	}

	/// <summary>
	/// Same path again. The genus and species arrive as ints and are cast back to MonsterGenus and
	/// MonsterSpecies before the MailData is built.
	/// </summary>
	[RPC]
	private IEnumerator SendMailEggRequest(string playerID, int genusInt, int speciesInt, string bodyText, uLink.NetworkMessageInfo info)
	{
		if (!IsAdmin(info.sender)) yield break;
		uGameDB.Bucket playerIDDB = new uGameDB.Bucket("PID");
		string playerKey = playerID;
		uGameDB.GetRequest getPlayerIDRequest = playerIDDB.Get(playerKey);
		yield return getPlayerIDRequest.WaitUntilDone();
		if (getPlayerIDRequest.isSuccessful)
		{
			string targetPlayerGameID = getPlayerIDRequest.GetValue<string>();
			if (CurrentPlayer.Instance.onlinePlayer.ContainsKey(playerKey))
			{
				GameObject targetPlayerInfo = null;
				CurrentPlayer.Instance.onlinePlayer.TryGetValue(playerKey, out targetPlayerInfo);
				if (targetPlayerInfo != null)
				{
					PlayerLocalData targetPlayerData = targetPlayerInfo.GetComponent<PlayerLocalData>();
					// The egg mail uses the MailData overload without an amount: each mail carries
					// exactly one genus and species pair.
					MailData addData = new MailData("Send From Admin.", bodyText, (MonsterGenus)genusInt, (MonsterSpecies)speciesInt);
					targetPlayerData.AddMailRequest(addData);
					networkView.RPC("SendMailResponse", info.sender, true, string.Empty);
				}
				else
				{
					Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Fail Because Suddenly offline.");
					networkView.RPC("SendMailResponse", info.sender, false, "Player Suddenly offline..");
				}
			}
			else
			{
				playerIDDB = new uGameDB.Bucket("PMail");
				playerKey = targetPlayerGameID;
				uGameDB.GetRequest getMailDataRequest = playerIDDB.Get(playerKey);
				yield return getMailDataRequest.WaitUntilDone();

				if (getMailDataRequest.isSuccessful)
				{
					MailBoxData tempMailBox = getMailDataRequest.GetValue<MailBoxData>();
					tempMailBox.giftMail.Add(new MailData("Send From Admin.", bodyText, (MonsterGenus)genusInt, (MonsterSpecies)speciesInt));
					uGameDB.SetRequest<MailBoxData> writeMailDataToDataBase = playerIDDB.Set<MailBoxData>(playerKey, tempMailBox, uGameDB.Encoding.Binary);
					yield return writeMailDataToDataBase.WaitUntilDone();

					if (writeMailDataToDataBase.isSuccessful)
					{
						Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Successfully. Monster Genus : " + (MonsterGenus)genusInt + " Species : " + (MonsterSpecies)speciesInt);
						networkView.RPC("SendMailResponse", info.sender, true, string.Empty);
					}
					else
					{
						Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Fail (Write MailBoxDB). Error : " + writeMailDataToDataBase.GetErrorString());
						networkView.RPC("SendMailResponse", info.sender, false, "Write MailBox DB Error : " + writeMailDataToDataBase.GetErrorString());
					}
				}
				else
				{
					Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Fail (Get MailBoxDB). Error : " + getMailDataRequest.GetErrorString());
					networkView.RPC("SendMailResponse", info.sender, false, "Get MailBox DB Error : " + getMailDataRequest.GetErrorString());
				}
			}
		}
		else
		{
			Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Fail. Error : " + getPlayerIDRequest.GetErrorString());
			networkView.RPC("SendMailResponse", info.sender, false, "Get PlayerID Error : " + getPlayerIDRequest.GetErrorString());
		}
	}

	/// <summary>
	/// Same path for plain text mail, except that the admin-supplied title replaces the fixed "Send
	/// From Admin." title.
	/// </summary>
	[RPC]
	private IEnumerator SendMailTextRequest(string playerID, string titleText, string bodyText, uLink.NetworkMessageInfo info)
	{
		if (!IsAdmin(info.sender)) yield break;
		uGameDB.Bucket playerIDDB = new uGameDB.Bucket("PID");
		string playerKey = playerID;
		uGameDB.GetRequest getPlayerIDRequest = playerIDDB.Get(playerKey);
		yield return getPlayerIDRequest.WaitUntilDone();
		if (getPlayerIDRequest.isSuccessful)
		{
			string targetPlayerGameID = getPlayerIDRequest.GetValue<string>();
			if (CurrentPlayer.Instance.onlinePlayer.ContainsKey(playerKey))
			{
				GameObject targetPlayerInfo = null;
				CurrentPlayer.Instance.onlinePlayer.TryGetValue(playerKey, out targetPlayerInfo);
				if (targetPlayerInfo != null)
				{
					PlayerLocalData targetPlayerData = targetPlayerInfo.GetComponent<PlayerLocalData>();
					MailData addData = new MailData(titleText, bodyText);
					targetPlayerData.AddMailRequest(addData);
					networkView.RPC("SendMailResponse", info.sender, true, string.Empty);
				}
				else
				{
					Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Fail Because Suddenly offline.");
					networkView.RPC("SendMailResponse", info.sender, false, "Player Suddenly offline..");
				}
			}
			else
			{
				playerIDDB = new uGameDB.Bucket("PMail");
				playerKey = targetPlayerGameID;
				uGameDB.GetRequest getMailDataRequest = playerIDDB.Get(playerKey);
				yield return getMailDataRequest.WaitUntilDone();

				if (getMailDataRequest.isSuccessful)
				{
					MailBoxData tempMailBox = getMailDataRequest.GetValue<MailBoxData>();
					// Text mail is appended to textMail, not giftMail. That is why QuerryData
					// lists the two separately.
					tempMailBox.textMail.Add(new MailData(titleText, bodyText));
					uGameDB.SetRequest<MailBoxData> writeMailDataToDataBase = playerIDDB.Set<MailBoxData>(playerKey, tempMailBox, uGameDB.Encoding.Binary);
					yield return writeMailDataToDataBase.WaitUntilDone();

					if (writeMailDataToDataBase.isSuccessful)
					{
						Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Successfully. Title : " + titleText + " Body : " + bodyText);
						networkView.RPC("SendMailResponse", info.sender, true, string.Empty);
					}
					else
					{
						Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Fail (Write MailBoxDB). Error : " + writeMailDataToDataBase.GetErrorString());
						networkView.RPC("SendMailResponse", info.sender, false, "Write MailBox DB Error : " + writeMailDataToDataBase.GetErrorString());
					}
				}
				else
				{
					Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Fail (Get MailBoxDB). Error : " + getMailDataRequest.GetErrorString());
					networkView.RPC("SendMailResponse", info.sender, false, "Get MailBox DB Error : " + getMailDataRequest.GetErrorString());
				}
			}
		}
		else
		{
			Debug.Log("[" + DateTime.UtcNow + "] Admin send mail to PlayerID : " + playerID + " Fail. Error : " + getPlayerIDRequest.GetErrorString());
			networkView.RPC("SendMailResponse", info.sender, false, "Get PlayerID Error : " + getPlayerIDRequest.GetErrorString());
		}
	}

	/// <summary>
	/// Runs on the admin client. errorMsg is empty on success and carries the server's
	/// stage-specific reason on failure.
	/// </summary>
	[RPC]
	private void SendMailResponse(bool isSuccess, string errorMsg)
	{
		if (isSuccess)
			StatusLabel.text = "Successful";
		else
			StatusLabel.text = "Fail : Error - " + errorMsg;
	}

	/// <summary>
	/// Removes one key and logs an error if it fails. It never throws or stops its caller, so
	/// RemovePlayer carries on with the next bucket.
	/// </summary>
	private IEnumerator Remove(uGameDB.Bucket bucket, string key)
	{
		uGameDB.RemoveRequest removeRequest = bucket.Remove(key);
		yield return removeRequest.WaitUntilDone();
		if (removeRequest.hasFailed)
		{
			Debug.LogError("Unable to remove '" + removeRequest.key + "' from " + removeRequest.bucket + ". " + removeRequest.GetErrorString());
		}
	}

	/// <summary>
	/// Deletes one player's data everywhere. It looks up the game ID, then removes that key from
	/// every bucket except "PID", and finally removes the "PID" entry itself.
	/// </summary>
	private IEnumerator RemovePlayer(string playerUserID)
	{
		uGameDB.Bucket bucketPID = new uGameDB.Bucket("PID");
		uGameDB.GetRequest getReq = bucketPID.Get(playerUserID);
		yield return getReq.WaitUntilDone();
		// If the "PID" lookup fails, nothing is removed and only the error is logged.
		if (getReq.isSuccessful)
		{
			string gameID = getReq.GetValue<string>();
			uGameDB.GetBucketsRequest request = uGameDB.Bucket.GetBuckets();
			// Even when listing the buckets fails, the code still reaches the "PID" removal below,
			// so the login mapping is deleted while the per-player data stays.
			yield return request.WaitUntilDone();
			if (request.isSuccessful)
			{

				foreach (var bucket in request.GetBucketEnumerable())
				{
					BucketData bd = new BucketData { Bucket = bucket };

					// "PID" is keyed by the typed player ID rather than the game ID, so it is
					// skipped here and handled separately after the loop.
					if (bd.Bucket.name == "PID")
					{
						continue;
					}
					Debug.Log("Bucket : " + bd.Bucket.name + " Delete Key : " + gameID);
					// Each removal is awaited before the next begins, so the deletes run one after
					// another, not in parallel.
					yield return StartCoroutine(Remove(bd.Bucket, gameID));
				}
			}
			Debug.Log("Bucket : PID Delete Key : " + playerUserID);
			yield return StartCoroutine(Remove(new uGameDB.Bucket("PID"), playerUserID));
		}
		else
		{
			Debug.Log(getReq.GetErrorString());
		}
		Debug.Log("Done");
	}

	/// <summary>
	/// Admin-side trigger that asks the server to reload its event data.
	/// </summary>
	private void ReloadFestivalData()
	{
		networkView.RPC("ReloadFestivalDataRequest", uLink.RPCMode.Server);
		Debug.Log("Send Reload Festival to Server.");
	}

	/// <summary>
	/// Rereads both festival and sale event data, then acknowledges the sender. Non-admin senders
	/// are ignored and get no reply.
	/// </summary>
	[RPC]
	private void ReloadFestivalDataRequest(uLink.NetworkMessageInfo info)
	{
		if (!IsAdmin(info.sender)) return;
		FestivalEventLocalData.Instance.ReadAndUpdateEvent();
		SaleEventLocalData.Instance.ReadAndUpdateEvent();
		networkView.RPC("ReloadFestivalDataResponse", info.sender);
		Debug.Log("[" + DateTime.UtcNow + "] Admin send Reload Festival to Server.");
	}

	/// <summary>
	/// Runs on the admin client when the server's acknowledgement arrives; it only logs.
	/// </summary>
	[RPC]
	private void ReloadFestivalDataResponse(uLink.NetworkMessageInfo info)
	{
		Debug.Log("[" + DateTime.UtcNow + "] Server Recieve Admin Reload Festival request.");
	}

	/// <summary>
	/// Shows or hides the attachment fields to match the chosen mail type. The tests are separate
	/// ifs using Contains, so if a value contains several keywords, every matching block runs in
	/// order and the last one decides visibility.
	/// </summary>
	public void SelectMailType(UIPopupList popupList)
	{
		if (popupList.value.Contains("Text Mail"))
		{
			NGUITools.SetActiveSelf(SendMailItemPopupList.gameObject, false);
			NGUITools.SetActiveSelf(SendMailItemAmountInput.gameObject, false);
			NGUITools.SetActiveSelf(SendMailGenusList.gameObject, false);
			NGUITools.SetActiveSelf(SendMailSpeciesList.gameObject, false);
		}

		if (popupList.value.Contains("Silver"))
		{
			NGUITools.SetActiveSelf(SendMailItemPopupList.gameObject, false);
			NGUITools.SetActiveSelf(SendMailItemAmountInput.gameObject, true);
			NGUITools.SetActiveSelf(SendMailGenusList.gameObject, false);
			NGUITools.SetActiveSelf(SendMailSpeciesList.gameObject, false);
		}

		if (popupList.value.Contains("Gold"))
		{
			NGUITools.SetActiveSelf(SendMailItemPopupList.gameObject, false);
			NGUITools.SetActiveSelf(SendMailItemAmountInput.gameObject, true);
			NGUITools.SetActiveSelf(SendMailGenusList.gameObject, false);
			NGUITools.SetActiveSelf(SendMailSpeciesList.gameObject, false);
		}

		if (popupList.value.Contains("Food"))
		{
			NGUITools.SetActiveSelf(SendMailItemPopupList.gameObject, true);
			NGUITools.SetActiveSelf(SendMailItemAmountInput.gameObject, true);
			NGUITools.SetActiveSelf(SendMailGenusList.gameObject, false);
			NGUITools.SetActiveSelf(SendMailSpeciesList.gameObject, false);

			// Rebuilt on every selection from ItemLocalData's food list, with entries like
			// "showName,itemLocalDataName".
			List<string> items = new List<string>();
			for (int i = 0; i < ItemLocalData.Instance.food.Length; i++)
			{
				ItemData itemData = ItemLocalData.Instance.GetLocalData(ItemLocalData.Instance.food[i]);
				items.Add(itemData.showName + "," + itemData.itemLocalDataName);
			}
			SendMailItemPopupList.items = items;
			// Selects the first entry. If the food array is empty, items[0] throws
			// ArgumentOutOfRangeException.
			SendMailItemPopupList.value = items[0];
		}

		if (popupList.value.Contains("Item"))
		{
			NGUITools.SetActiveSelf(SendMailItemPopupList.gameObject, true);
			NGUITools.SetActiveSelf(SendMailItemAmountInput.gameObject, true);
			NGUITools.SetActiveSelf(SendMailGenusList.gameObject, false);
			NGUITools.SetActiveSelf(SendMailSpeciesList.gameObject, false);

			// The "Item" type lists the potion array, not food.
			List<string> items = new List<string>();
			for (int i = 0; i < ItemLocalData.Instance.potion.Length; i++)
			{
				ItemData itemData = ItemLocalData.Instance.GetLocalData(ItemLocalData.Instance.potion[i]);
				items.Add(itemData.showName + "," + itemData.itemLocalDataName);
			}
			SendMailItemPopupList.items = items;
			SendMailItemPopupList.value = items[0];
		}

		if (popupList.value.Contains("Egg"))
		{
			NGUITools.SetActiveSelf(SendMailItemPopupList.gameObject, false);
			NGUITools.SetActiveSelf(SendMailItemAmountInput.gameObject, false);
			NGUITools.SetActiveSelf(SendMailGenusList.gameObject, true);
			NGUITools.SetActiveSelf(SendMailSpeciesList.gameObject, true);
		}
	}

	/// <summary>
	/// Sends the mail that matches the chosen type, reading the same fields SelectMailType made
	/// visible. It uses the same independent Contains tests, so several blocks can run for one
	/// value.
	/// </summary>
	public void SendMailButtonClick(UIPopupList popupList)
	{
		if (popupList.value.Contains("Text Mail"))
		{
			SendMail(SendmailIdInput.value, SendmailSubjectInput.value, SendmailBodyInput.value);
		}

		if (popupList.value.Contains("Silver"))
		{
			// Silver and gold use the same money overload, with isGold false or true. int.Parse
			// throws on an empty amount, and then neither the RPC nor the status text update
			// happens.
			SendMail(SendmailIdInput.value, false, int.Parse(SendMailItemAmountInput.value), SendmailBodyInput.value);
		}

		if (popupList.value.Contains("Gold"))
		{
			SendMail(SendmailIdInput.value, true, int.Parse(SendMailItemAmountInput.value), SendmailBodyInput.value);
		}

		if (popupList.value.Contains("Food"))
		{
			// Takes the second comma-separated piece as the item ID. This works only while the
			// showName before it contains no comma.
			string[] itemIDString = SendMailItemPopupList.value.Split(',');
			// Food is sent with isFood true; the "Item" block below sends false.
			SendMail(SendmailIdInput.value, true, itemIDString[1], int.Parse(SendMailItemAmountInput.value), SendmailBodyInput.value);
		}

		if (popupList.value.Contains("Item"))
		{
			string[] itemIDString = SendMailItemPopupList.value.Split(',');
			SendMail(SendmailIdInput.value, false, itemIDString[1], int.Parse(SendMailItemAmountInput.value), SendmailBodyInput.value);
		}

		if (popupList.value.Contains("Egg"))
		{
			// GetIntCompareData takes true for a genus lookup and false for a species lookup; its
			// int result is cast to the matching enum.
			MonsterGenus monsterGenus = (MonsterGenus)MonsterParameterLocalData.Instance.GetIntCompareData(true, SendMailGenusList.value);
			MonsterSpecies monsterSpecies = (MonsterSpecies)MonsterParameterLocalData.Instance.GetIntCompareData(false, SendMailSpeciesList.value);
			SendMail(SendmailIdInput.value, monsterGenus, monsterSpecies, SendmailBodyInput.value);
		}

		// Set after the RPC has been queued. The server's SendMailResponse replaces it when the
		// reply arrives.
		StatusLabel.text = "Sending...";
	}

	/// <summary>
	/// Button entry point. QuerryData has to run as a coroutine because every database read is
	/// awaited.
	/// </summary>
	public void QuerryDataButtonClick(UIInput inputValue)
	{
		StartCoroutine(QuerryData(inputValue));
	}

	/// <summary>
	/// Runs locally, reading uGameDB directly with no RPC to the server. After mapping the player
	/// ID to a game ID, it reads each per-player bucket in turn and appends either the value or
	/// that bucket's error, so one failed bucket does not stop the report.
	/// </summary>
	public IEnumerator QuerryData(UIInput idInput)
	{
		uGameDB.Bucket playerIDDB = new uGameDB.Bucket("PID");
		string playerKey = idInput.value;
		uGameDB.GetRequest getPlayerIDRequest = playerIDDB.Get(playerKey);
		yield return getPlayerIDRequest.WaitUntilDone();

		if (getPlayerIDRequest.isSuccessful)
		{
			string gameID = getPlayerIDRequest.GetValue<string>();
			// Assigned with "=" so an earlier report is cleared; everything after this appends.
			QuerryStatusLabel.text = "[00ffff]Player ID : [-]" + playerKey;
			QuerryStatusLabel.text += "\n[00ffff]Game ID : [-]" + gameID;

			// The bucket and request variables are reused for every bucket; each section reads its
			// value as the type that bucket stores.
			playerIDDB = new uGameDB.Bucket("PSilver");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				int tempSilver = getPlayerIDRequest.GetValue<int>();
				QuerryStatusLabel.text += "\n[00ffff]Silver : [-]" + tempSilver;
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]Silver Error : [-]" + getPlayerIDRequest.GetErrorString();
			}

			playerIDDB = new uGameDB.Bucket("PGold");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				int tempGold = getPlayerIDRequest.GetValue<int>();
				QuerryStatusLabel.text += "\n[00ffff]Gold : [-]" + tempGold;
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]EGold rror : [-]" + getPlayerIDRequest.GetErrorString();
			}

			playerIDDB = new uGameDB.Bucket("PEggEn");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				int tempEgg = getPlayerIDRequest.GetValue<int>();
				QuerryStatusLabel.text += "\n[00ffff]Egg Energy : [-]" + tempEgg;
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]Egg Error : [-]" + getPlayerIDRequest.GetErrorString();
			}

			playerIDDB = new uGameDB.Bucket("PEggTN");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				int tempEggSlot = getPlayerIDRequest.GetValue<int>();
				QuerryStatusLabel.text += "\n[00ffff]Maximum Egg Tray : [-]" + tempEggSlot;
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]Maximum Egg Tray Error : [-]" + getPlayerIDRequest.GetErrorString();
			}

			playerIDDB = new uGameDB.Bucket("PFrezRN");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				int tempFrezRoomNum = getPlayerIDRequest.GetValue<int>();
				QuerryStatusLabel.text += "\n[00ffff]Maximum Freezer Room : [-]" + tempFrezRoomNum;
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]Maximum Freezer Room Error : [-]" + getPlayerIDRequest.GetErrorString();
			}

			playerIDDB = new uGameDB.Bucket("PEggRe");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				// The refill time and the daily gift time are stored as DateTime values rather
				// than ints.
				DateTime tempEggRefillTime = getPlayerIDRequest.GetValue<DateTime>();
				QuerryStatusLabel.text += "\n[00ffff]Egg Hatch Energy Refill Time : [-]" + tempEggRefillTime;
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]Egg Hatch Energy Refill Time : Error : [-]" + getPlayerIDRequest.GetErrorString();
			}

			playerIDDB = new uGameDB.Bucket("PDayG");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				DateTime tempLastGiftTime = getPlayerIDRequest.GetValue<DateTime>();
				QuerryStatusLabel.text += "\n[00ffff]Last Time Recieve Daily Gift : [-]" + tempLastGiftTime;
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]Last Time Recieve Daily Gift Error : [-]" + getPlayerIDRequest.GetErrorString();
			}

			playerIDDB = new uGameDB.Bucket("PInv");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				// The inventory object holds separate food and item lists. Each entry's display
				// name comes from GetItemData.
				InventoryData tempInventData = getPlayerIDRequest.GetValue<InventoryData>();
				QuerryStatusLabel.text += "\n[00ffff]Inventory : \n[-][0000ff]Food : [-]";
				for (int i = 0; i < tempInventData.food.Count; i++)
				{
					QuerryStatusLabel.text += "\n" + tempInventData.food[i].GetItemData().showName + " x " + tempInventData.food[i].amount;
				}
				QuerryStatusLabel.text += "\n[0000ff]Item : [-]";
				for (int i = 0; i < tempInventData.item.Count; i++)
				{
					QuerryStatusLabel.text += "\n" + tempInventData.item[i].GetItemData().showName + " x " + tempInventData.item[i].amount;
				}
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]Inventory Error : [-]" + getPlayerIDRequest.GetErrorString();
			}

			playerIDDB = new uGameDB.Bucket("PMail");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				// Text mail shows titles only, while gift mail also shows targetType.
				MailBoxData tempMailBoxData = getPlayerIDRequest.GetValue<MailBoxData>();
				QuerryStatusLabel.text += "\n[00ffff]MailBox : \n[-][0000ff]Text Mail : [-]";
				for (int i = 0; i < tempMailBoxData.textMail.Count; i++)
				{
					QuerryStatusLabel.text += "\n[00ff00]Title : [-]" + tempMailBoxData.textMail[i].titleText;
				}
				QuerryStatusLabel.text += "\n[0000ff]Gift Mail : [-]";
				for (int i = 0; i < tempMailBoxData.giftMail.Count; i++)
				{
					QuerryStatusLabel.text += "\n[00ff00]Title : [-]" + tempMailBoxData.giftMail[i].titleText + " [00ff00]Type : [-]" + tempMailBoxData.giftMail[i].targetType;
				}
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]MailBox Error : [-]" + getPlayerIDRequest.GetErrorString();
			}

			playerIDDB = new uGameDB.Bucket("PTheme");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				int tempTheme = getPlayerIDRequest.GetValue<int>();
				// The stored theme is an int ID; ThemeLocalData turns it into a display name.
				QuerryStatusLabel.text += "\n[00ffff]Current Theme : [-]" + ThemeLocalData.Instance.GetLocalData(tempTheme).showName;
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]Current Theme Error : [-]" + getPlayerIDRequest.GetErrorString();
			}

			playerIDDB = new uGameDB.Bucket("PThemeInv");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				int[] tempThemeData = getPlayerIDRequest.GetValue<int[]>();
				QuerryStatusLabel.text += "\n[00ffff]Theme Inventory : [-]";
				for (int i = 0; i < tempThemeData.Length; i++)
				{
					QuerryStatusLabel.text += "\n" + ThemeLocalData.Instance.GetLocalData(tempThemeData[i]).showName;
				}
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]Theme Inventory Error : [-]" + getPlayerIDRequest.GetErrorString();
			}

			playerIDDB = new uGameDB.Bucket("PMaxLV");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				// The player level is read from a ScoreEntry's Score field, not from a plain int.
				ScoreEntry tempMaxLV = getPlayerIDRequest.GetValue<ScoreEntry>();
				QuerryStatusLabel.text += "\n[00ffff]Player Level : [-]" + tempMaxLV.Score;
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]Player Level Error : [-]" + getPlayerIDRequest.GetErrorString();
			}

			playerIDDB = new uGameDB.Bucket("PMon");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				// "PMon" and "PFrez" both store List<MonsterData> and are printed the same way.
				List<MonsterData> tempMonsterData = getPlayerIDRequest.GetValue<List<MonsterData>>();
				QuerryStatusLabel.text += "\n[00ffff]Monster : [-]";
				for (int i = 0; i < tempMonsterData.Count; i++)
				{
					QuerryStatusLabel.text += "\n" + tempMonsterData[i].genus + " " + tempMonsterData[i].species + " [00ff00]Name : [-]" + tempMonsterData[i].monsterName;
				}
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]Monster Error : [-]" + getPlayerIDRequest.GetErrorString();
			}

			playerIDDB = new uGameDB.Bucket("PFrez");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				List<MonsterData> tempMonsterData = getPlayerIDRequest.GetValue<List<MonsterData>>();
				QuerryStatusLabel.text += "\n[00ffff]Freezer : [-]";
				for (int i = 0; i < tempMonsterData.Count; i++)
				{
					QuerryStatusLabel.text += "\n" + tempMonsterData[i].genus + " " + tempMonsterData[i].species + " [00ff00]Name : [-]" + tempMonsterData[i].monsterName;
				}
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]Freezer Error : [-]" + getPlayerIDRequest.GetErrorString();
			}

			playerIDDB = new uGameDB.Bucket("PBook");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				// Book entries hold a genus ID and a list of species IDs, each converted through
				// GetIntCompareData into enum names.
				MyBook[] tempMonsterData = getPlayerIDRequest.GetValue<MyBook[]>();
				QuerryStatusLabel.text += "\n[00ffff]Book : [-]";
				for (int i = 0; i < tempMonsterData.Length; i++)
				{
					QuerryStatusLabel.text += "\n[00ff00]Genus : [-]" + (MonsterGenus)MonsterParameterLocalData.Instance.GetIntCompareData(true, tempMonsterData[i].genusID) + " [00ff00]Species : [-]";
					for (int j = 0; j < tempMonsterData[i].speciesID.Count; j++)
					{
						QuerryStatusLabel.text += "\n" + (MonsterSpecies)MonsterParameterLocalData.Instance.GetIntCompareData(false, tempMonsterData[i].speciesID[j]);
					}
				}
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]Book Error : [-]" + getPlayerIDRequest.GetErrorString();
			}

			playerIDDB = new uGameDB.Bucket("PEgg");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				// Eggs are stored as an array; the count is printed before each egg's genus and
				// species.
				MonsterEgg[] tempMonsterData = getPlayerIDRequest.GetValue<MonsterEgg[]>();
				QuerryStatusLabel.text += "\n[00ffff]Egg : [-]" + tempMonsterData.Length + " Eggs";
				for (int i = 0; i < tempMonsterData.Length; i++)
				{
					QuerryStatusLabel.text += "\n" + tempMonsterData[i].genus + " " + tempMonsterData[i].species;
				}
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]Book Error : [-]" + getPlayerIDRequest.GetErrorString();
			}

			playerIDDB = new uGameDB.Bucket("PAch");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				// Achievements are stored as int IDs and shown by the name from
				// AchievementLocalData.
				int[] tempMonsterData = getPlayerIDRequest.GetValue<int[]>();
				QuerryStatusLabel.text += "\n[00ffff]Achievement : [-]";
				for (int i = 0; i < tempMonsterData.Length; i++)
				{
					QuerryStatusLabel.text += "\n" + AchievementLocalData.Instance.GetLocalData(tempMonsterData[i]).showName;
				}
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]Book Error : [-]" + getPlayerIDRequest.GetErrorString();
			}

			playerIDDB = new uGameDB.Bucket("PAchHE");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				int tempHatchCount = getPlayerIDRequest.GetValue<int>();
				QuerryStatusLabel.text += "\n[00ffff]Hatch Egg Count : [-]" + tempHatchCount;
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]Hatch Egg Count Error : [-]" + getPlayerIDRequest.GetErrorString();
			}

			playerIDDB = new uGameDB.Bucket("PAchIF");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				int tempInviteNum = getPlayerIDRequest.GetValue<int>();
				QuerryStatusLabel.text += "\n[00ffff]Invite Friends Count : [-]" + tempInviteNum;
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]Invite Friends Count Error : [-]" + getPlayerIDRequest.GetErrorString();
			}

			playerIDDB = new uGameDB.Bucket("PEventS");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				int tempEventScore = getPlayerIDRequest.GetValue<int>();
				QuerryStatusLabel.text += "\n[00ffff]Event Score : [-]" + tempEventScore;
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]Event Score Error : [-]" + getPlayerIDRequest.GetErrorString();
			}


			playerIDDB = new uGameDB.Bucket("PTut");
			getPlayerIDRequest = playerIDDB.Get(gameID);
			yield return getPlayerIDRequest.WaitUntilDone();
			if (getPlayerIDRequest.isSuccessful)
			{
				int tempTutStep = getPlayerIDRequest.GetValue<int>();
				QuerryStatusLabel.text += "\n[00ffff]Tutorial Step : [-]" + tempTutStep;
			}
			else
			{
				QuerryStatusLabel.text += "\n[00ffff]Tutorial Step Error : [-]" + getPlayerIDRequest.GetErrorString();
			}
		}
		else
		{
			// Reached when the player ID has no "PID" entry. The label is replaced with just the
			// ID and the error.
			QuerryStatusLabel.text = "[00ffff]Player ID : [-]" + idInput.value + "\n[00ffff]Error : [-]" + getPlayerIDRequest.GetErrorString();
		}
	}

	/// <summary>
	/// Lists every key in the named bucket and removes them one at a time, waiting for each. A
	/// failed removal is not checked, and a failed key listing removes nothing.
	/// </summary>
	private IEnumerator RemoveBucket(string bucketName)
	{
		uGameDB.Bucket playerIDDB = new uGameDB.Bucket(bucketName);
		uGameDB.GetKeysRequest getkeyRequest = playerIDDB.GetKeys();
		yield return getkeyRequest.WaitUntilDone();

		if (getkeyRequest.isSuccessful)
		{
			foreach (string key in getkeyRequest.GetKeyEnumerable())
			{
				print("remove " + key + " from " + bucketName);
				uGameDB.RemoveRequest removeKeyrequest = playerIDDB.Remove(key);
				yield return removeKeyrequest.WaitUntilDone();
			}
		}

		print("Done");
	}

	/// <summary>
	/// Admin-side request asking the server to show a notice to every online player.
	/// </summary>
	private void SendNoticeToServer(string noticeText)
	{
		networkView.RPC("SendNoticeToServerRequest", uLink.RPCMode.Server, noticeText);
		Debug.Log("Send Notice to Server. Text : " + noticeText);
	}

	/// <summary>
	/// The notice goes to every non-null entry in the online map; destroyed player objects are
	/// skipped. Only an admin sender gets the acknowledgement.
	/// </summary>
	[RPC]
	private void SendNoticeToServerRequest(string noticeText, uLink.NetworkMessageInfo info)
	{
		if (!IsAdmin(info.sender)) return;
		foreach (KeyValuePair<string, GameObject> entry in CurrentPlayer.Instance.onlinePlayer)
		{
			if (entry.Value != null)
			{
				entry.Value.GetComponent<PlayerLocalData>().SendNotice(noticeText);
			}
		}
		Debug.Log("[" + DateTime.UtcNow + "] Admin send Notice to Player. Text : " + noticeText);
		networkView.RPC("SendNoticeToServerResponse", info.sender);
	}

	[RPC]
	private void SendNoticeToServerResponse(uLink.NetworkMessageInfo info)
	{
		Debug.Log("[" + DateTime.UtcNow + "] Server Successful Recieve Admin Notice request.");
	}

	/// <summary>
	/// Server-local broadcast with no sender check. It is used by the shutdown countdown, which has
	/// already run its own IsAdmin test.
	/// </summary>
	private void SendNoticeToAllClient(string noticeText)
	{
		foreach (KeyValuePair<string, GameObject> entry in CurrentPlayer.Instance.onlinePlayer)
		{
			if (entry.Value != null)
			{
				entry.Value.GetComponent<PlayerLocalData>().SendNotice(noticeText);
			}
		}
		Debug.Log("[" + DateTime.UtcNow + "] Admin send Notice to Player. Text : " + noticeText);
	}

	/// <summary>
	/// Sends the shutdown request to the server. The argument is in minutes.
	/// </summary>
	private void SetShutdownToServer(int shutdownTimeMin)
	{
		networkView.RPC("SetShutdownToServerRequest", uLink.RPCMode.Server, shutdownTimeMin);
	}

	/// <summary>
	/// Counts down in 60-second steps and sends notices at the start and at 30, 15, 5, 2 and 1
	/// minutes, then disconnects the server. Tracing 10: notice "10", the 30 and 15 stages are
	/// skipped, five waits bring it to 5 (notice), three more bring it to 2 (notice), then 1
	/// (notice), then 0.
	/// </summary>
	[RPC]
	private IEnumerator SetShutdownToServerRequest(int shutdownTimeMin, uLink.NetworkMessageInfo info)
	{
		if (!IsAdmin(info.sender)) yield break;
		SendNoticeToAllClient("Server will shuting down in " + shutdownTimeMin + " minute.");
		Debug.Log("Shutdown in " + shutdownTimeMin);
		// A start above 30 waits down to exactly 30 before the 30-minute notice. A start at 30 or
		// below skips this loop and the stages above it.
		while (shutdownTimeMin > 30)
		{
			yield return new WaitForSeconds(60);
			shutdownTimeMin -= 1;
			Debug.Log("Shutdown in " + shutdownTimeMin);
		}

		// These equality checks are reached with exactly the stage value only when the start was
		// at least that high. A start of 20 passes 30 unchanged and first stops at 15.
		if (shutdownTimeMin == 30)
		{
			SendNoticeToAllClient("Server will shuting down in " + shutdownTimeMin + " minute.");
		}

		while (shutdownTimeMin > 15)
		{
			yield return new WaitForSeconds(60);
			shutdownTimeMin -= 1;
			Debug.Log("Shutdown in " + shutdownTimeMin);
		}

		if (shutdownTimeMin == 15)
		{
			SendNoticeToAllClient("Server will shuting down in " + shutdownTimeMin + " minute.");
			Debug.Log("Shutdown in " + shutdownTimeMin);
		}

		while (shutdownTimeMin > 5)
		{
			yield return new WaitForSeconds(60);
			shutdownTimeMin -= 1;
			Debug.Log("Shutdown in " + shutdownTimeMin);
		}

		if (shutdownTimeMin == 5)
		{
			SendNoticeToAllClient("Server will shuting down in " + shutdownTimeMin + " minute.");
			Debug.Log("Shutdown in " + shutdownTimeMin);
		}

		while (shutdownTimeMin > 2)
		{
			yield return new WaitForSeconds(60);
			shutdownTimeMin -= 1;
			Debug.Log("Shutdown in " + shutdownTimeMin);
		}

		// From 2 minutes on, the wait sits inside the if, so each of the last two minutes gets its
		// own notice.
		if (shutdownTimeMin == 2)
		{
			SendNoticeToAllClient("Server will shuting down in " + shutdownTimeMin + " minute.");
			yield return new WaitForSeconds(60);
			shutdownTimeMin -= 1;
			Debug.Log("Shutdown in " + shutdownTimeMin);
		}

		// A start of 0 or less skips every stage after the first notice and disconnects at once.
		if (shutdownTimeMin == 1)
		{
			SendNoticeToAllClient("Server will shuting down in " + shutdownTimeMin + " minute.");
			yield return new WaitForSeconds(60);
			shutdownTimeMin -= 1;
			Debug.Log("Shutdown in " + shutdownTimeMin);
		}

		Debug.Log("[" + DateTime.UtcNow + "] Server Quiting.");
		// The flag is raised before Disconnect is called.
		CurrentPlayer.Instance.IsServerAlreadyDown = true;
		uLink.Network.Disconnect();
		Debug.Log("[" + DateTime.UtcNow + "] Server Quiting Done.");
	}

	/// <summary>
	/// Holds a bucket, key, value and expanded flag. In this class it appears only as the element
	/// type of BucketData.Entries.
	/// </summary>
	private class Entry
	{
		public uGameDB.Bucket Bucket;
		public string Key;
		public object Value;
		public bool Expanded;
	}

	/// <summary>
	/// RemovePlayer fills only Bucket; Entries is left unset.
	/// </summary>
	private class BucketData
	{
		public uGameDB.Bucket Bucket;
		public List<Entry> Entries;
	}
}
