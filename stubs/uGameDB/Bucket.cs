// Stand-in for uGameDB (a Riak client for Unity): a bucket of a small key-value store kept in a
// folder (environment variable UGAMEDB_DIR, default "db"), one file of Jboy JSON text per key.
// Map/reduce runs the JavaScript phases in Jint.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace uGameDB
{
	public enum Encoding { Json, Binary }

	public class JavaScriptMapPhase
	{
		public readonly string source;
		public readonly object arg;
		public JavaScriptMapPhase(string source, object arg = null) { this.source = source; this.arg = arg; }
	}

	public class JavaScriptReducePhase
	{
		public readonly string source;
		public readonly object arg;
		public JavaScriptReducePhase(string source, object arg = null) { this.source = source; this.arg = arg; }
	}

	public class Bucket
	{
		public readonly string name;

		public Bucket(string name) { this.name = name; }

		public GetRequest Get(string key) { return new GetRequest(this, key); }
		public SetRequest<T> Set<T>(string key, T value, Encoding encoding = Encoding.Json) { return new SetRequest<T>(this, key, value); }
		public RemoveRequest Remove(string key) { return new RemoveRequest(this, key); }
		public GetKeysRequest GetKeys() { return new GetKeysRequest(this); }
		public static GetBucketsRequest GetBuckets() { return new GetBucketsRequest(); }

		public MapReduceRequest MapReduce(JavaScriptMapPhase map, JavaScriptReducePhase reduce)
		{
			return new MapReduceRequest(this, map, reduce);
		}

		public override string ToString() { return name; }

		// The store's folders and files: names are escaped so that any key is a safe file name.
		internal static string Root
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("UGAMEDB_DIR");
				return string.IsNullOrEmpty(dir) ? "db" : dir;
			}
		}

		internal string Folder { get { return Path.Combine(Root, Escape(name)); } }
		internal string FileOf(string key)
		{
			if (string.IsNullOrEmpty(key)) throw new ArgumentException("The key must not be empty.");
			return Path.Combine(Folder, Escape(key));
		}
		internal static string Escape(string name) { return Uri.EscapeDataString(name).Replace(".", "%2E"); }

		// Escaped names hold no '.', so this skips the temporary files of unfinished writes.
		internal static IEnumerable<string> Names(IEnumerable<string> paths)
		{
			return paths.Select(Path.GetFileName).Where(n => !n.Contains('.')).Select(Uri.UnescapeDataString).OrderBy(n => n, StringComparer.Ordinal);
		}

		internal IEnumerable<string> Keys()
		{
			return Directory.Exists(Folder) ? Names(Directory.EnumerateFiles(Folder)) : Enumerable.Empty<string>();
		}
	}
}
