// Stand-in for uLink (uLink.Network): a real loopback transport between processes over TCP on 127.0.0.1. Sockets
// are read on background threads into a queue; every game callback runs on the main thread in Engine.BeforeUpdate.
// Frames: int32 length, then a kind byte and its body written with BitStream.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace uLink
{
	public static class Network
	{
		enum Kind : byte { Hello, Approved, Denied, Bye, Closed, ServerInitialized, RPC, Instantiate, Destroy }

		sealed class Conn
		{
			internal TcpClient tcp;
			internal NetworkPlayer player;
			internal IPEndPoint remote;
			internal bool approved, bye, dead;
			internal object[] loginData = new object[0];

			internal void Attach(TcpClient t)
			{
				lock (this)
				{
					tcp = t;
					t.NoDelay = true;
					remote = (IPEndPoint)t.Client.RemoteEndPoint;
					if (dead) t.Client.Shutdown(SocketShutdown.Send);
				}
			}

			internal void Send(byte[] frame)
			{
				lock (this)
				{
					if (dead || tcp == null) return;
					try { tcp.GetStream().Write(frame, 0, frame.Length); } catch (Exception) { }
				}
			}

			/// <summary>Closed from this side: nothing more is sent or taken from it; the peer sees the end of the stream.</summary>
			internal void Close()
			{
				lock (this)
				{
					dead = true;
					try { tcp?.Client.Shutdown(SocketShutdown.Send); } catch (Exception) { }
				}
			}
		}

		static readonly ConcurrentQueue<KeyValuePair<Conn, byte[]>> inbox = new ConcurrentQueue<KeyValuePair<Conn, byte[]>>();
		static readonly List<KeyValuePair<Conn, byte[]>> held = new List<KeyValuePair<Conn, byte[]>>();
		static readonly Dictionary<int, Conn> conns = new Dictionary<int, Conn>();
		static readonly Dictionary<int, NetworkView> views = new Dictionary<int, NetworkView>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static TcpListener listener;
		static Conn serverConn;
		static int maxConnections, lastPlayerId, nextViewId = 1000;

		public static NetworkStatus status { get; private set; }
		public static NetworkPeerType peerType { get; private set; }
		public static NetworkPlayer player { get; private set; }
		/// <summary>Messages (RPC, Instantiate, Destroy) wait in the queue while this is false; connection events do not.</summary>
		public static bool isMessageQueueRunning = true;
		public static bool isAuthoritativeServer;
		public static PublicKey publicKey;
		public static PrivateKey privateKey;

		static Network()
		{
			player = NetworkPlayer.unassigned;
			Engine.BeforeUpdate += Pump;
		}

		/// <summary>For the host: a prefab (made with Engine.MakePrefab) that Network.Instantiate may name.</summary>
		public static void RegisterPrefab(string name, GameObject prefab) { prefabs[name] = prefab; }

		// ---- starting and ending ----------------------------------------------------------------------

		public static NetworkConnectionError InitializeServer(int maxConnections, int port)
		{
			if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToServer;
			var l = new TcpListener(IPAddress.Loopback, port);
			try { l.Start(); }
			catch (SocketException e)
			{
				Debug.LogError("[uLink] InitializeServer on port " + port + " failed: " + e.Message);
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			listener = l;
			Network.maxConnections = maxConnections;
			peerType = NetworkPeerType.Server;
			status = NetworkStatus.Connected;
			player = NetworkPlayer.server;
			Debug.Log("[uLink] Server listening on 127.0.0.1:" + port);
			Background(() =>
			{
				try { while (true) { var c = new Conn(); c.Attach(l.AcceptTcpClient()); Background(() => ReadLoop(c)); } }
				catch (Exception) { }
			});
			inbox.Enqueue(Local(Kind.ServerInitialized));
			return NetworkConnectionError.NoError;
		}

		/// <summary>Returns NoError at once and connects in the background: uLink_OnConnectedToServer follows the server's
		/// approval, uLink_OnFailedToConnect a refused connection (ConnectionFailed) or a denial (the server's reason).</summary>
		public static NetworkConnectionError Connect(string host, int port, string password, params object[] loginData)
		{
			// The password is never sent or checked in this stub, unlike uLink, where a password
			// that doesn't match the server's makes the connection fail.
			if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToServer;
			byte[] hello;
			try { hello = Frame(Kind.Hello, s => WriteArgs(s, loginData ?? new object[0], null)); }
			catch (Exception e)
			{
				Debug.LogError("[uLink] Connect: login data can't be written: " + e.Message);
				return NetworkConnectionError.ConnectionFailed;
			}
			var c = new Conn { player = NetworkPlayer.server };
			serverConn = c;
			status = NetworkStatus.Connecting;
			peerType = NetworkPeerType.Connecting;
			Background(() =>
			{
				try
				{
					var tcp = new TcpClient();
					tcp.Connect(host, port);
					c.Attach(tcp);
				}
				catch (Exception)
				{
					inbox.Enqueue(new KeyValuePair<Conn, byte[]>(c, new[] { (byte)Kind.Closed }));
					return;
				}
				c.Send(hello);
				ReadLoop(c);
			});
			return NetworkConnectionError.NoError;
		}

		/// <summary>Client: leaves the server (uLink_OnDisconnectedFromServer(Disconnected) at once). Server: closes every
		/// connection with a notification and stops listening.</summary>
		public static void Disconnect()
		{
			bool wasConnected = status == NetworkStatus.Connected;
			if (peerType == NetworkPeerType.Server)
			{
				foreach (Conn c in conns.Values) { c.Send(Frame(Kind.Bye, null)); c.Close(); }
				conns.Clear();
				listener.Stop();
				listener = null;
			}
			else if (serverConn != null)
			{
				serverConn.Send(Frame(Kind.Bye, null));
				serverConn.Close();
			}
			else return;
			bool server = peerType == NetworkPeerType.Server;
			Reset();
			if (!wasConnected) return;
			if (!server && publicKey != null) Engine.Broadcast("uLink_OnSecurityUninitialized", NetworkPlayer.server);
			Engine.Broadcast("uLink_OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
		}

		/// <summary>Server: drops a player (uLink_OnPlayerDisconnected follows once the socket is closed). A client may only
		/// close its own connection to the server.</summary>
		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
		{
			if (peerType != NetworkPeerType.Server)
			{
				if (target == NetworkPlayer.server || target == player) Disconnect();
				return;
			}
			Conn c;
			if (!conns.TryGetValue(target.id, out c) || c.dead) return;
			if (sendDisconnectionNotification) c.Send(Frame(Kind.Bye, null));
			c.Close();
		}

		/// <summary>The session is over: the objects Network.Instantiate made in this process go with it (at the end of the frame).</summary>
		static void Reset()
		{
			foreach (NetworkView v in views.Values.ToArray())
				if (v != null && v.instantiated) { Unregister(v); UnityEngine.Object.Destroy(v.gameObject); }
			serverConn = null;
			status = NetworkStatus.Disconnected;
			peerType = NetworkPeerType.Disconnected;
			player = NetworkPlayer.unassigned;
		}

		// ---- players -----------------------------------------------------------------------------------

		internal static bool IsConnected(NetworkPlayer p)
		{
			if (status != NetworkStatus.Connected) return false;
			if (peerType == NetworkPeerType.Client) return p == NetworkPlayer.server || p == player;
			Conn c;
			return p == NetworkPlayer.server || conns.TryGetValue(p.id, out c) && c.approved && !c.dead;
		}

		internal static object[] LoginData(NetworkPlayer p)
		{
			Conn c;
			return peerType == NetworkPeerType.Server && conns.TryGetValue(p.id, out c) ? c.loginData : new object[0];
		}

		internal static IPEndPoint EndPoint(NetworkPlayer p)
		{
			Conn c;
			if (peerType == NetworkPeerType.Server)
				return p == NetworkPlayer.server ? (IPEndPoint)listener.LocalEndpoint : conns.TryGetValue(p.id, out c) ? c.remote : null;
			return serverConn != null && p == NetworkPlayer.server ? serverConn.remote : null;
		}

		// ---- objects -----------------------------------------------------------------------------------

		internal static void Register(NetworkView v) { if (v.viewID.id != 0) views[v.viewID.id] = v; }

		internal static void Unregister(NetworkView v)
		{
			NetworkView old;
			if (views.TryGetValue(v.viewID.id, out old) && ReferenceEquals(old, v)) views.Remove(v.viewID.id);
		}

		static NetworkView Find(int id)
		{
			NetworkView v;
			return views.TryGetValue(id, out v) && v != null ? v : null;
		}

		/// <summary>Server only. Creates creatorPrefab here, ownerPrefab on the owner's client and proxyPrefab (when given)
		/// on every other connected client, all with one new viewID and the owner set before Awake. Returns the server's copy.</summary>
		public static GameObject Instantiate(NetworkPlayer owner, string proxyPrefab, string ownerPrefab, string creatorPrefab, Vector3 position, Quaternion rotation, int group, params object[] initialData)
		{
			// This stub always refuses clients, whatever isAuthoritativeServer holds; in uLink a
			// client of a server that is not authoritative may instantiate as well.
			if (peerType != NetworkPeerType.Server)
			{
				Debug.LogError("[uLink] Network.Instantiate is done by the server here");
				return null;
			}
			int id = nextViewId;
			while (views.ContainsKey(id)) id++;
			nextViewId = id + 1;
			GameObject go = Spawn(creatorPrefab, position, rotation, id, owner, initialData ?? new object[0]);
			if (go == null) return null;
			NetworkView view = go.GetComponent<NetworkView>();
			foreach (Conn c in conns.Values.Where(x => x.approved && !x.dead))
			{
				string name = c.player == owner ? ownerPrefab : proxyPrefab;
				if (string.IsNullOrEmpty(name)) continue;
				c.Send(Frame(Kind.Instantiate, s =>
				{
					var w = s.writer;
					w.Write(id); w.Write(owner.id); w.Write(name);
					w.Write(position.x); w.Write(position.y); w.Write(position.z);
					w.Write(rotation.x); w.Write(rotation.y); w.Write(rotation.z); w.Write(rotation.w);
					w.Write(group);
					WriteArgs(s, view.initialData, null);
				}));
				view.observers.Add(c.player.id);
			}
			return go;
		}

		static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int id, NetworkPlayer owner, object[] initialData)
		{
			GameObject prefab;
			// Only names given to RegisterPrefab are found here; uLink can also find a prefab of
			// that name in a Resources folder.
			if (prefabName == null || !prefabs.TryGetValue(prefabName, out prefab))
			{
				Debug.Log("[uLink] Instantiate: no prefab registered as '" + prefabName + "'");
				return null;
			}
			// The clone is made inactive so that its view has viewID and owner before any Awake runs.
			bool active = prefab.activeSelf;
			prefab.SetActive(false);
			GameObject go;
			try { go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation); }
			finally { prefab.SetActive(active); }
			NetworkView view = go.GetComponent<NetworkView>() ?? go.AddComponent<NetworkView>();
			view.owner = owner;
			view.initialData = initialData;
			view.instantiated = true;
			view.viewID = new NetworkViewID(id);
			go.SetActive(active);
			go.SendMessage("uLink_OnNetworkInstantiate", new NetworkMessageInfo(NetworkPlayer.server, view, Now()), SendMessageOptions.DontRequireReceiver);
			return go;
		}

		public static void Destroy(GameObject go)
		{
			NetworkView view = go != null ? go.GetComponent<NetworkView>() : null;
			if (view != null && view.viewID.id != 0) Destroy(view.viewID);
			else if (go != null) UnityEngine.Object.Destroy(go);
		}

		/// <summary>Destroys the object here and, from the server, on the clients that have it.</summary>
		public static void Destroy(NetworkViewID viewID)
		{
			NetworkView view = Find(viewID.id);
			if (view == null) { Debug.Log("[uLink] Destroy: no network view " + viewID.id); return; }
			if (peerType == NetworkPeerType.Server)
				foreach (Conn c in Targets(view)) c.Send(Frame(Kind.Destroy, s => s.writer.Write(viewID.id)));
			Unregister(view);
			UnityEngine.Object.Destroy(view.gameObject);
		}

		public static void DestroyPlayerObjects(NetworkPlayer owner)
		{
			foreach (NetworkView v in views.Values.ToArray())
				if (v != null && v.instantiated && v.owner == owner) Destroy(v.viewID);
		}

		/// <summary>Server: the clients that have the view (every client for a scene view).</summary>
		static IEnumerable<Conn> Targets(NetworkView view)
		{
			return conns.Values.Where(c => c.approved && !c.dead && (!view.instantiated || view.observers.Contains(c.player.id))).ToArray();
		}

		// ---- RPC ---------------------------------------------------------------------------------------

		internal static void SendRPC(NetworkView view, string name, RPCMode? mode, NetworkPlayer target, object[] args)
		{
			if (args == null) args = new object[1];
			if (status != NetworkStatus.Connected)
			{
				Debug.LogWarning("[uLink] RPC " + name + " not sent: not connected");
				return;
			}
			// Declared parameter types of the local method of that name tell what a null argument is.
			MethodInfo local = Receivers(view, name, args.Length).Select(r => r.Value).FirstOrDefault();
			Type[] declared = local != null ? local.GetParameters().Select(p => p.ParameterType).ToArray() : null;
			byte[] frame;
			try { frame = Frame(Kind.RPC, s => { s.writer.Write(view.viewID.id); s.writer.Write(name); s.writer.Write(Now()); WriteArgs(s, args, declared); }); }
			catch (Exception e)
			{
				Debug.LogError("[uLink] RPC " + name + " not sent: " + e.Message);
				return;
			}
			bool here = false;
			var to = new List<Conn>();
			if (peerType == NetworkPeerType.Server)
			{
				if (mode == RPCMode.Server) here = true;
				else if (mode == RPCMode.Owner || mode == null)
				{
					NetworkPlayer p = mode == null ? target : view.owner;
					Conn c;
					if (p == NetworkPlayer.server) here = true;
					else if (conns.TryGetValue(p.id, out c) && c.approved && !c.dead) to.Add(c);
					else Debug.Log("[uLink] RPC " + name + " not sent: player " + p + " is not connected");
				}
				else
				{
					here = mode == RPCMode.All;
					to.AddRange(Targets(view));
				}
			}
			else
			{
				if (mode == null && target != NetworkPlayer.server && target != player)
				{
					Debug.Log("[uLink] RPC " + name + " not sent: a client sends only to the server");
					return;
				}
				here = mode == RPCMode.All || (mode == RPCMode.Owner && view.owner == player) || (mode == null && target == player);
				if (!here || mode == RPCMode.All) to.Add(serverConn);
			}
			foreach (Conn c in to) c.Send(frame);
			if (here) ReceiveRPC(new BitStream(frame, 5), player, view);
		}

		static void ReceiveRPC(BitStream s, NetworkPlayer sender, NetworkView view)
		{
			int id = s.reader.ReadInt32();
			string name = s.reader.ReadString();
			double time = s.reader.ReadDouble();
			object[] args;
			try { args = ReadArgs(s); }
			catch (Exception e)
			{
				Debug.LogError("[uLink] RPC " + name + " can't be read: " + e.Message);
				return;
			}
			view = view ?? Find(id);
			var receivers = view != null ? Receivers(view, name, args.Length).ToArray() : new KeyValuePair<Component, MethodInfo>[0];
			if (receivers.Length == 0)
				Debug.Log("[uLink] RPC " + name + " (" + args.Length + " args) found no receiver" + (view != null ? " on " + view.name : ": no network view " + id));
			var info = new NetworkMessageInfo(sender, view, time);
			foreach (var r in receivers)
			{
				try
				{
					ParameterInfo[] ps = r.Value.GetParameters();
					var call = new object[ps.Length];
					for (int i = 0; i < ps.Length; i++) call[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType, i) : info;
					object result = r.Value.Invoke(r.Key, call);
					if (result is IEnumerator) Engine.StartCoroutine((UnityEngine.MonoBehaviour)r.Key, (IEnumerator)result);
				}
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				catch (Exception e) { Debug.LogError("[uLink] RPC " + name + ": " + e.Message); }
			}
		}

		/// <summary>The methods of that name on the view's GameObject (any access) taking the arguments, with or without a
		/// trailing NetworkMessageInfo.</summary>
		static IEnumerable<KeyValuePair<Component, MethodInfo>> Receivers(NetworkView view, string name, int count)
		{
			foreach (UnityEngine.MonoBehaviour c in view.GetComponents<UnityEngine.MonoBehaviour>())
				for (Type t = c.GetType(); t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
				{
					MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x =>
						{
							if (x.Name != name) return false;
							ParameterInfo[] ps = x.GetParameters();
							return ps.Length == count || ps.Length == count + 1 && ps[count].ParameterType == typeof(NetworkMessageInfo);
						});
					if (m == null) continue;
					yield return new KeyValuePair<Component, MethodInfo>(c, m);
					break;
				}
		}

		static object Convert(object v, Type type, int index)
		{
			if (v == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(v)) return v;
			if ((v.GetType().IsPrimitive || v is Enum) && type.IsEnum) return Enum.ToObject(type, System.Convert.ToInt64(v));
			if ((v.GetType().IsPrimitive || v is Enum) && type.IsPrimitive) return System.Convert.ChangeType(v, type);
			throw new ArgumentException("argument " + index + " is " + v.GetType() + ", the receiver takes " + type);
		}

		static void WriteArgs(BitStream s, object[] args, Type[] declared)
		{
			s.writer.Write(args.Length);
			for (int i = 0; i < args.Length; i++)
			{
				Type d = declared != null && i < declared.Length ? declared[i] : null;
				try { s.WriteTagged(args[i], d); }
				catch (Exception e) { throw new ArgumentException("argument " + i + " (" + (args[i] != null ? args[i].GetType() : d) + "): " + e.Message, e); }
			}
		}

		static object[] ReadArgs(BitStream s)
		{
			var a = new object[s.reader.ReadInt32()];
			for (int i = 0; i < a.Length; i++) a[i] = s.ReadTagged();
			return a;
		}

		// ---- frames and the pump -----------------------------------------------------------------------

		static double Now() { return (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds; }

		static byte[] Frame(Kind kind, Action<BitStream> body)
		{
			var s = new BitStream();
			s.writer.Write(0);
			s.writer.Write((byte)kind);
			if (body != null) body(s);
			byte[] f = s.ToArray();
			BitConverter.GetBytes(f.Length - 4).CopyTo(f, 0);
			return f;
		}

		static KeyValuePair<Conn, byte[]> Local(Kind kind) { return new KeyValuePair<Conn, byte[]>(null, new[] { (byte)kind }); }

		static void Background(ThreadStart run) { new Thread(run) { IsBackground = true }.Start(); }

		static void ReadLoop(Conn c)
		{
			try
			{
				var stream = c.tcp.GetStream();
				var head = new byte[4];
				while (true)
				{
					stream.ReadExactly(head, 0, 4);
					var data = new byte[BitConverter.ToInt32(head, 0)];
					stream.ReadExactly(data, 0, data.Length);
					inbox.Enqueue(new KeyValuePair<Conn, byte[]>(c, data));
				}
			}
			catch (Exception) { }
			c.tcp.Close();
			inbox.Enqueue(new KeyValuePair<Conn, byte[]>(c, new[] { (byte)Kind.Closed }));
		}

		static void Pump()
		{
			KeyValuePair<Conn, byte[]> m;
			while (inbox.TryDequeue(out m)) held.Add(m);
			for (int i = 0; i < held.Count; i++)
			{
				m = held[i];
				var kind = (Kind)m.Value[0];
				if (kind >= Kind.RPC && !isMessageQueueRunning) continue;
				held.RemoveAt(i--);
				try { Handle(m.Key, kind, new BitStream(m.Value, 1)); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		static void Handle(Conn c, Kind kind, BitStream s)
		{
			var r = s.reader;
			if (kind == Kind.ServerInitialized)
			{
				if (peerType == NetworkPeerType.Server) Engine.Broadcast("uLink_OnServerInitialized", NetworkPlayer.server);
			}
			else if (kind == Kind.Bye) c.bye = true;
			else if (kind == Kind.Hello) Approve(c, ReadArgs(s));
			else if (kind == Kind.Approved && c == serverConn)
			{
				c.approved = true;
				player = new NetworkPlayer(r.ReadInt32());
				status = NetworkStatus.Connected;
				peerType = NetworkPeerType.Client;
				Engine.Broadcast("uLink_OnConnectedToServer");
				// Only the callback is raised here and nothing is encrypted, unlike uLink, where
				// these keys set up encryption of the traffic. The same holds for every other
				// security callback in this stub.
				if (publicKey != null) Engine.Broadcast("uLink_OnSecurityInitialized", NetworkPlayer.server);
			}
			else if (kind == Kind.Denied && c == serverConn)
			{
				c.Close();
				Reset();
				Engine.Broadcast("uLink_OnFailedToConnect", (NetworkConnectionError)r.ReadInt32());
			}
			else if (kind == Kind.Closed && c == serverConn)
			{
				bool wasConnected = status == NetworkStatus.Connected;
				Reset();
				if (!wasConnected) { Engine.Broadcast("uLink_OnFailedToConnect", NetworkConnectionError.ConnectionFailed); return; }
				if (publicKey != null) Engine.Broadcast("uLink_OnSecurityUninitialized", NetworkPlayer.server);
				Engine.Broadcast("uLink_OnDisconnectedFromServer", c.bye ? NetworkDisconnection.Disconnected : NetworkDisconnection.LostConnection);
			}
			else if (kind == Kind.Closed)
			{
				Conn known;
				if (!c.approved || !conns.TryGetValue(c.player.id, out known) || known != c) return;
				conns.Remove(c.player.id);
				if (privateKey != null) Engine.Broadcast("uLink_OnSecurityUninitialized", c.player);
				Engine.Broadcast("uLink_OnPlayerDisconnected", c.player);
			}
			else if (c.dead || !c.approved) return;
			else if (kind == Kind.RPC) ReceiveRPC(s, c.player, null);
			else if (kind == Kind.Instantiate)
			{
				int id = r.ReadInt32(), owner = r.ReadInt32();
				string prefab = r.ReadString();
				var position = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
				var rotation = new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
				// The group is read only to skip past it and is kept nowhere, unlike uLink, where
				// a view keeps the group it was instantiated in.
				r.ReadInt32();
				Spawn(prefab, position, rotation, id, new NetworkPlayer(owner), ReadArgs(s));
			}
			else if (kind == Kind.Destroy)
			{
				NetworkView view = Find(r.ReadInt32());
				if (view != null) { Unregister(view); UnityEngine.Object.Destroy(view.gameObject); }
			}
		}

		/// <summary>Server: uLink_OnPlayerApproval decides (no decision approves), then uLink_OnPlayerConnected.</summary>
		static void Approve(Conn c, object[] loginData)
		{
			if (peerType != NetworkPeerType.Server || c.dead || c.approved) { c.Close(); return; }
			var approval = new NetworkPlayerApproval(loginData, c.remote.Address.ToString(), c.remote.Port);
			if (conns.Values.Count(x => !x.dead) >= maxConnections) approval.Deny(NetworkConnectionError.TooManyConnectedPlayers);
			else Engine.Broadcast("uLink_OnPlayerApproval", approval);
			if (approval.decision == 2)
			{
				c.Send(Frame(Kind.Denied, s => s.writer.Write((int)approval.reason)));
				c.Close();
				return;
			}
			c.player = new NetworkPlayer(++lastPlayerId);
			c.loginData = loginData;
			c.approved = true;
			conns[c.player.id] = c;
			c.Send(Frame(Kind.Approved, s => s.writer.Write(c.player.id)));
			Engine.Broadcast("uLink_OnPlayerConnected", c.player);
			if (privateKey != null) Engine.Broadcast("uLink_OnSecurityInitialized", c.player);
		}
	}
}
