// Stand-in for the Facebook SDK 6 for Unity (FB, FBResult, Facebook.HttpMethod and the callback delegates): a plain
// sign-in service on this machine. Settings: FB_USER_ID names the user that Login signs in (none: Login is cancelled),
// FB_USER_NAME the user's name (default "User <id>"), FB_FRIENDS_FILE a JSON list of friends
// [{"id": "...", "name": "...", "installed": false}] ("installed" false: a friend who doesn't play, listed by
// /me/invitable_friends; otherwise /me/friends), an empty list when unset. Init answers at once, every other call
// on the next frame, with Graph API shaped JSON. Each call is logged as "[FB] ...".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }
}

public delegate void InitDelegate();

public delegate void HideUnityDelegate(bool isUnityShown);

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }
	/// <summary>
	/// Always null in this stub, unlike the SDK, where a request that is answered with an image,
	/// such as a profile picture, gives that image here.
	/// </summary>
	public Texture2D Texture { get { return null; } }

	internal FBResult(string text, string error) { Text = text; Error = error; }
}

public sealed class FB
{
	static readonly List<Action> pending = new List<Action>();
	static long nextId = DateTime.UtcNow.Ticks / 10000;

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = "";
	public static string AccessToken { get; private set; } = "";

	static FB()
	{
		Engine.BeforeUpdate += () =>
		{
			Action[] now = pending.ToArray();
			pending.Clear();
			foreach (Action a in now) a();
		};
	}

	static string UserName
	{
		get { return Environment.GetEnvironmentVariable("FB_USER_NAME") ?? "User " + UserId; }
	}

	/// <summary>Calls back on the next frame, as the SDK does once its dialog or request is done.</summary>
	static void Answer(FacebookDelegate callback, object json, string error = null)
	{
		string text = Json.Serialize(json);
		Debug.Log("[FB]   -> " + (error ?? (text.Length > 300 ? text.Substring(0, 300) + "..." : text)));
		if (callback != null) pending.Add(() => callback(new FBResult(text, error)));
	}

	static void Fail(FacebookDelegate callback, string message, string type, int code)
	{
		Answer(callback, new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", message }, { "type", type }, { "code", code } } } }, message);
	}

	static bool NeedLogin(FacebookDelegate callback)
	{
		if (!IsLoggedIn) Fail(callback, "An active access token must be used to query information about the current user.", "OAuthException", 2500);
		return !IsLoggedIn;
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		Debug.Log("[FB] Init");
		IsInitialized = true;
		if (onInitComplete != null) onInitComplete();
	}

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		string id = Environment.GetEnvironmentVariable("FB_USER_ID");
		// The scope is only logged: no permission is asked for or checked, while the SDK asks the
		// user for these permissions in its login dialog.
		Debug.Log("[FB] Login (" + scope + ")");
		if (string.IsNullOrEmpty(id))
		{
			Answer(callback, new Dictionary<string, object> { { "is_logged_in", false }, { "cancelled", true } });
			return;
		}
		IsLoggedIn = true;
		UserId = id;
		// A made-up value of the form "token-<id>", where the SDK holds the token that Facebook
		// issued.
		AccessToken = "token-" + id;
		Answer(callback, new Dictionary<string, object> { { "is_logged_in", true }, { "user_id", id }, { "access_token", AccessToken } });
	}

	public static void Logout()
	{
		Debug.Log("[FB] Logout");
		IsLoggedIn = false;
		UserId = "";
		AccessToken = "";
	}

	static List<Dictionary<string, object>> Friends()
	{
		string file = Environment.GetEnvironmentVariable("FB_FRIENDS_FILE");
		if (string.IsNullOrEmpty(file)) return new List<Dictionary<string, object>>();
		var list = Json.Deserialize(File.ReadAllText(file)) as List<object>;
		if (list == null) throw new InvalidDataException("FB_FRIENDS_FILE " + file + " is not a JSON list of friends");
		return list.Cast<Dictionary<string, object>>().ToList();
	}

	static bool Installed(Dictionary<string, object> f) { object v; return !f.TryGetValue("installed", out v) || !false.Equals(v); }

	/// <summary>A Graph API request. formData is a Dictionary&lt;string, string&gt; or a WWWForm (an upload).</summary>
	public static void API(string query, HttpMethod method, FacebookDelegate callback = null, object formData = null)
	{
		// formData is never read, and nothing is sent anywhere: only a few nodes, with limit and
		// offset, are answered here, while the SDK sends each request and its form to the Graph
		// API.
		Debug.Log("[FB] API " + method + " " + query);
		if (NeedLogin(callback)) return;
		string path = query, args = "";
		if (path.StartsWith("https://graph.facebook.com")) path = path.Substring("https://graph.facebook.com".Length);
		int q = path.IndexOf('?');
		if (q >= 0) { args = path.Substring(q + 1); path = path.Substring(0, q); }
		List<string> parts = path.Split('/').Where(s => s.Length > 0).ToList();
		if (parts.Count > 0 && parts[0].Length > 1 && parts[0][0] == 'v' && char.IsDigit(parts[0][1])) parts.RemoveAt(0);
		var param = args.Split('&').Where(a => a.Contains('=')).ToDictionary(a => a.Substring(0, a.IndexOf('=')), a => Uri.UnescapeDataString(a.Substring(a.IndexOf('=') + 1)));
		if (parts.Count > 0 && parts[0] == UserId) parts[0] = "me";
		string node = string.Join("/", parts);

		if (node == "me" && method == HttpMethod.GET)
			Answer(callback, new Dictionary<string, object> { { "id", UserId }, { "name", UserName } });
		else if ((node == "me/friends" || node == "me/invitable_friends") && method == HttpMethod.GET)
		{
			bool invitable = node == "me/invitable_friends";
			List<Dictionary<string, object>> all = Friends().Where(f => Installed(f) != invitable).ToList();
			string s;
			int limit = param.TryGetValue("limit", out s) ? int.Parse(s) : 25, offset = param.TryGetValue("offset", out s) ? int.Parse(s) : 0;
			var data = all.Skip(offset).Take(limit).Select(f =>
			{
				var d = new Dictionary<string, object> { { "id", f["id"].ToString() }, { "name", f["name"].ToString() } };
				if (invitable)
					d["picture"] = new Dictionary<string, object> { { "data", new Dictionary<string, object> {
						{ "is_silhouette", false }, { "url", f.ContainsKey("picture") ? f["picture"] : "https://graph.facebook.com/" + f["id"] + "/picture" } } } };
				return d;
			}).ToList();
			var paging = new Dictionary<string, object>();
			if (offset + limit < all.Count) paging["next"] = "https://graph.facebook.com/v2.0/me/" + parts[1] + "?limit=" + limit + "&offset=" + (offset + limit);
			Answer(callback, new Dictionary<string, object> { { "data", data }, { "paging", paging } });
		}
		else if (node == "me/photos" && method == HttpMethod.POST)
		{
			string id = (++nextId).ToString();
			Answer(callback, new Dictionary<string, object> { { "id", id }, { "post_id", UserId + "_" + id } });
		}
		else if (parts.Count == 1 && method == HttpMethod.GET && Friends().Any(f => f["id"].ToString() == node))
		{
			Dictionary<string, object> f = Friends().First(x => x["id"].ToString() == node);
			Answer(callback, new Dictionary<string, object> { { "id", node }, { "name", f["name"].ToString() } });
		}
		else Fail(callback, "Unsupported " + method.ToString().ToLower() + " request: " + query, "GraphMethodException", 100);
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
		int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		Debug.Log("[FB] AppRequest \"" + message + "\" to " + (to == null ? "(choose)" : string.Join(",", to)));
		if (NeedLogin(callback)) return;
		// No dialog to pick friends in: a request without recipients is cancelled.
		if (to == null || to.Length == 0) Answer(callback, new Dictionary<string, object> { { "cancelled", true } });
		else Answer(callback, new Dictionary<string, object> { { "request", (++nextId).ToString() }, { "to", to.ToList() } });
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
		string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
		Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
	{
		Debug.Log("[FB] Feed \"" + linkName + "\" " + link + " picture " + picture);
		if (NeedLogin(callback)) return;
		// No dialog is shown: the post is made at once under a new id, while the SDK lets the user
		// confirm or cancel it first.
		Answer(callback, new Dictionary<string, object> { { "id", (string.IsNullOrEmpty(toId) ? UserId : toId) + "_" + (++nextId) } });
	}
}
