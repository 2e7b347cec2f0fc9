// Stand-in for the native Bluetooth plug-in of the Bluetooth battle (a device these machines lack): it only relays
// strings between two clients on this machine, over TCP on 127.0.0.1. A host waits on a free port that it names in a
// file called after its device id (UNITY_DEVICE_ID) in the folder the setting BLUETOOTH_DIR names (default
// "bluetooth"); the other side finds the hosts there and connects to one. A string sent arrives on the other side as
// UnitySendMessage(object, method, string) delivers it, a SendMessage on the frame loop; the plug-in's own reports
// (OnBluetoothDeviceFound, OnBluetoothConnected, OnBluetoothConnectionLost with the device) go to the object named in Init.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public static class BluetoothPlugin
{
	static readonly ConcurrentQueue<KeyValuePair<int, string[]>> inbox = new ConcurrentQueue<KeyValuePair<int, string[]>>();
	static readonly object gate = new object();
	static volatile int session;
	static string listener;
	static TcpListener host;
	static TcpClient peer;

	static BluetoothPlugin() { Engine.BeforeUpdate += Pump; }

	static string Folder { get { return Environment.GetEnvironmentVariable("BLUETOOTH_DIR") ?? "bluetooth"; } }

	static string Entry(string device) { return Path.Combine(Folder, device); }

	/// <summary>Names the object that gets the plug-in's reports.</summary>
	public static void Init(string objectName) { listener = objectName; }

	/// <summary>Waits as host, found by this device's id, until one device connects.</summary>
	public static void StartHost()
	{
		Stop();
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int s = session;
		lock (gate) host = l;
		Directory.CreateDirectory(Folder);
		File.WriteAllText(Entry(SystemInfo.deviceUniqueIdentifier), ((IPEndPoint)l.LocalEndpoint).Port.ToString());
		Background(() =>
		{
			TcpClient c = l.AcceptTcpClient();
			lock (gate) if (s == session) Unlist();
			Joined(s, c, new BinaryReader(c.GetStream()).ReadString());
		});
	}

	/// <summary>Looks for hosts until Connect or Stop; each one found is reported once.</summary>
	public static void StartSearch()
	{
		Stop();
		int s = session;
		string self = SystemInfo.deviceUniqueIdentifier;
		Background(() =>
		{
			var found = new HashSet<string>();
			for (; s == session; Thread.Sleep(300))
				if (Directory.Exists(Folder))
					foreach (string file in Directory.GetFiles(Folder))
						if (Path.GetFileName(file) != self && found.Add(Path.GetFileName(file))) Report(s, "OnBluetoothDeviceFound", Path.GetFileName(file));
		});
	}

	/// <summary>Connects to a host found; a host that is gone is reported as a lost connection.</summary>
	public static void Connect(string device)
	{
		Stop();
		int s = session;
		Background(() =>
		{
			var c = new TcpClient();
			try
			{
				c.Connect(IPAddress.Loopback, int.Parse(File.ReadAllText(Entry(device))));
				new BinaryWriter(c.GetStream()).Write(SystemInfo.deviceUniqueIdentifier);
			}
			catch (Exception)
			{
				Report(s, "OnBluetoothConnectionLost", device);
				return;
			}
			Joined(s, c, device);
		});
	}

	/// <summary>Sends a string to the other device, for its object's method.</summary>
	public static void Send(string objectName, string method, string message)
	{
		lock (gate)
		{
			if (peer == null) return;
			try
			{
				var w = new BinaryWriter(peer.GetStream());
				w.Write(objectName);
				w.Write(method);
				w.Write(message);
				w.Flush();
			}
			catch (Exception) { }
		}
	}

	/// <summary>Stops waiting, searching or the connection (the other side reports it lost).</summary>
	public static void Stop()
	{
		lock (gate)
		{
			session++;
			if (host != null) Unlist();
			peer?.Close();
			peer = null;
		}
	}

	static void Unlist()
	{
		host.Stop();
		host = null;
		try { File.Delete(Entry(SystemInfo.deviceUniqueIdentifier)); } catch (Exception) { }
	}

	/// <summary>A connection made: the other side's strings are read until it ends.</summary>
	static void Joined(int s, TcpClient c, string device)
	{
		lock (gate)
		{
			if (s != session) { c.Close(); return; }
			peer = c;
		}
		Report(s, "OnBluetoothConnected", device);
		try
		{
			var r = new BinaryReader(c.GetStream());
			while (true) inbox.Enqueue(new KeyValuePair<int, string[]>(s, new[] { r.ReadString(), r.ReadString(), r.ReadString() }));
		}
		catch (Exception) { }
		Report(s, "OnBluetoothConnectionLost", device);
	}

	static void Report(int s, string method, string device)
	{
		inbox.Enqueue(new KeyValuePair<int, string[]>(s, new[] { listener, method, device }));
	}

	static void Background(Action work)
	{
		new Thread(() => { try { work(); } catch (Exception) { } }) { IsBackground = true }.Start();
	}

	static void Pump()
	{
		KeyValuePair<int, string[]> m;
		while (inbox.TryDequeue(out m))
		{
			GameObject target = m.Key == session && m.Value[0] != null ? GameObject.Find(m.Value[0]) : null;
			if (target != null) target.SendMessage(m.Value[1], m.Value[2], SendMessageOptions.DontRequireReceiver);
		}
	}
}
