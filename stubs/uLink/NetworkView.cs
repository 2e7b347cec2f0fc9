// Stand-in for uLink (uLink.NetworkView, uLink.MonoBehaviour, GameObject.uLinkNetworkView() and the small value
// types): a behaviour sends its RPCs through the network view on its GameObject; see Network.cs for the transport.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace uLink
{
	public enum RPCMode { Server, Others, All, Owner }

	public enum NetworkConnectionError
	{
		NoError, ConnectionFailed, AlreadyConnectedToServer, TooManyConnectedPlayers, InvalidPassword, ApprovalDenied,
		IncompatibleVersions, ConnectionBanned, CreateSocketOrThreadFailure
	}

	public enum NetworkDisconnection { Disconnected, LostConnection }

	public enum NetworkStatus { Disconnected, Connecting, Connected }

	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }

	public struct NetworkPlayer : IEquatable<NetworkPlayer>
	{
		public static readonly NetworkPlayer server = new NetworkPlayer(0);
		public static readonly NetworkPlayer unassigned = new NetworkPlayer(-1);

		public readonly int id;

		internal NetworkPlayer(int id) { this.id = id; }

		public bool isConnected { get { return Network.IsConnected(this); } }

		public string ipAddress { get { var e = Network.EndPoint(this); return e != null ? e.Address.ToString() : ""; } }

		public int port { get { var e = Network.EndPoint(this); return e != null ? e.Port : 0; } }

		/// <summary>On the server: what the player logged in with (user, password), as uLink_OnPlayerApproval saw it.</summary>
		public object[] loginData { get { return Network.LoginData(this); } }

		public bool Equals(NetworkPlayer other) { return id == other.id; }

		public override bool Equals(object obj) { return obj is NetworkPlayer && Equals((NetworkPlayer)obj); }

		public override int GetHashCode() { return id; }

		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.id == b.id; }

		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.id != b.id; }

		public override string ToString() { return id.ToString(); }
	}

	public struct NetworkViewID : IEquatable<NetworkViewID>
	{
		public static readonly NetworkViewID unassigned = new NetworkViewID(0);

		public readonly int id;

		public NetworkViewID(int id) { this.id = id; }

		public bool Equals(NetworkViewID other) { return id == other.id; }

		public override bool Equals(object obj) { return obj is NetworkViewID && Equals((NetworkViewID)obj); }

		public override int GetHashCode() { return id; }

		public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id; }

		public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.id != b.id; }

		public override string ToString() { return "ViewID " + id; }
	}

	public class NetworkMessageInfo
	{
		public readonly NetworkPlayer sender;
		public readonly NetworkView networkView;
		/// <summary>When the sender sent it: seconds since 1970 on the sender's clock (the same machine here).</summary>
		public readonly double timestamp;

		internal NetworkMessageInfo(NetworkPlayer sender, NetworkView networkView, double timestamp)
		{
			this.sender = sender;
			this.networkView = networkView;
			this.timestamp = timestamp;
		}
	}

	/// <summary>Sent to uLink_OnPlayerApproval on the server; a player neither approved nor denied there is approved.</summary>
	public class NetworkPlayerApproval
	{
		internal int decision;
		internal NetworkConnectionError reason;

		public readonly object[] loginData;
		public readonly string ipAddress;
		public readonly int port;

		internal NetworkPlayerApproval(object[] loginData, string ipAddress, int port)
		{
			this.loginData = loginData;
			this.ipAddress = ipAddress;
			this.port = port;
		}

		public void Approve(params object[] localData)
		{
			if (decision == 0) decision = 1;
		}

		public void Deny(NetworkConnectionError reason)
		{
			if (decision != 0) return;
			decision = 2;
			this.reason = reason;
		}
	}

	/// <summary>Kept only: no cryptography here.</summary>
	public class PublicKey
	{
		public readonly string modulus, exponent;

		public PublicKey(string modulus, string exponent) { this.modulus = modulus; this.exponent = exponent; }
	}

	public class PrivateKey : PublicKey
	{
		public readonly string p, q, dp, dq, inverseQ, d;

		public PrivateKey(string modulus, string exponent, string p, string q, string dp, string dq, string inverseQ, string d) : base(modulus, exponent)
		{
			this.p = p; this.q = q; this.dp = dp; this.dq = dq; this.inverseQ = inverseQ; this.d = d;
		}
	}

	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
	}

	/// <summary>The network view component. Scene views keep the viewID the host gives them (the same on every peer)
	/// and are owned by the server; Network.Instantiate sets viewID and owner before the clone's Awake.</summary>
	public class NetworkView : UnityEngine.MonoBehaviour
	{
		NetworkViewID _viewID;
		internal bool instantiated;
		internal readonly List<int> observers = new List<int>();

		public NetworkPlayer owner { get; internal set; }

		public object[] initialData { get; internal set; }

		public NetworkViewID viewID
		{
			get { return _viewID; }
			set { Network.Unregister(this); _viewID = value; Network.Register(this); }
		}

		public void RPC(string name, RPCMode mode, params object[] args) { Network.SendRPC(this, name, mode, NetworkPlayer.unassigned, args); }

		public void RPC(string name, NetworkPlayer target, params object[] args) { Network.SendRPC(this, name, null, target, args); }

		/// <summary>One argument of its own type (so an array stays one argument).</summary>
		public void RPC<T>(string name, RPCMode mode, T arg) { Network.SendRPC(this, name, mode, NetworkPlayer.unassigned, new object[] { arg }); }

		public void RPC<T>(string name, NetworkPlayer target, T arg) { Network.SendRPC(this, name, null, target, new object[] { arg }); }

		void OnDestroy() { Network.Unregister(this); }
	}
}

public static class uLinkExtensions
{
	public static uLink.NetworkView uLinkNetworkView(this GameObject go) { return go.GetComponent<uLink.NetworkView>(); }
}
