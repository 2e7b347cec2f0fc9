// Stand-in for uGameDB (a Riak client for Unity): requests. Each does its file work when created
// and reports done on a later frame (UnityEngine.Time.frameCount), as a network round trip would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Jboy;

namespace uGameDB
{
	public abstract class Request
	{
		public readonly string bucket;
		public readonly string key;
		readonly int frame = UnityEngine.Time.frameCount;
		string error;

		protected Request(string bucket, string key) { this.bucket = bucket; this.key = key; }

		public bool isDone { get { return UnityEngine.Time.frameCount > frame; } }
		public bool isSuccessful { get { return isDone && error == null; } }
		public bool hasFailed { get { return isDone && error != null; } }
		public string GetErrorString() { return isDone ? error ?? "" : "The request is not done yet."; }

		public IEnumerator WaitUntilDone()
		{
			while (!isDone) yield return null;
		}

		protected void Run(Action work)
		{
			try { work(); }
			catch (Exception e) { error = e.Message; }
		}

		protected void CheckSuccessful()
		{
			if (!isSuccessful) throw new InvalidOperationException("uGameDB: " + GetErrorString());
		}
	}

	public class GetRequest : Request
	{
		string text;

		internal GetRequest(Bucket bucket, string key) : base(bucket.name, key)
		{
			Run(() =>
			{
				if (!File.Exists(bucket.FileOf(key))) throw new KeyNotFoundException("The key was not found: " + bucket.name + "/" + key);
				text = File.ReadAllText(bucket.FileOf(key));
			});
		}

		public T GetValue<T>()
		{
			CheckSuccessful();
			return Json.ReadObject<T>(text);
		}
	}

	public class SetRequest<T> : Request
	{
		internal SetRequest(Bucket bucket, string key, T value) : base(bucket.name, key)
		{
			Run(() =>
			{
				string text = Json.WriteToString(value);
				string path = bucket.FileOf(key);
				Directory.CreateDirectory(bucket.Folder);
				File.WriteAllText(path + ".tmp", text);
				File.Move(path + ".tmp", path, true);
			});
		}
	}

	public class RemoveRequest : Request
	{
		internal RemoveRequest(Bucket bucket, string key) : base(bucket.name, key)
		{
			Run(() => { if (File.Exists(bucket.FileOf(key))) File.Delete(bucket.FileOf(key)); });
		}
	}

	public class GetKeysRequest : Request
	{
		string[] keys;

		internal GetKeysRequest(Bucket bucket) : base(bucket.name, null)
		{
			Run(() => keys = bucket.Keys().ToArray());
		}

		public IEnumerable<string> GetKeyEnumerable()
		{
			CheckSuccessful();
			return keys;
		}
	}

	public class GetBucketsRequest : Request
	{
		Bucket[] buckets;

		internal GetBucketsRequest() : base(null, null)
		{
			// Like Riak, a bucket is listed only while it holds keys.
			Run(() => buckets = !Directory.Exists(Bucket.Root) ? new Bucket[0] :
				Bucket.Names(Directory.EnumerateDirectories(Bucket.Root)).Select(n => new Bucket(n)).Where(b => b.Keys().Any()).ToArray());
		}

		public IEnumerable<Bucket> GetBucketEnumerable()
		{
			CheckSuccessful();
			return buckets;
		}
	}

	public class MapReduceRequest : Request
	{
		string result;

		// The map function gets (value, keydata, arg) for each key, value being Riak's
		// {bucket, key, values: [{data: <stored JSON text>}]}; the concatenated results go once to
		// reduce(valueList, arg). The final array is kept as JSON text.
		internal MapReduceRequest(Bucket bucket, JavaScriptMapPhase map, JavaScriptReducePhase reduce) : base(bucket.name, null)
		{
			Run(() =>
			{
				// Each value object holds only bucket, key and one data entry; Riak's also carries
				// a vclock and each value's metadata, so a map function reading those finds them
				// undefined here.
				var inputs = bucket.Keys().Select(k => new { bucket = bucket.name, key = k, values = new[] { new { data = File.ReadAllText(bucket.FileOf(k)) } } });
				// Reduce runs exactly once over all mapped values here, while Riak may call a
				// reduce function several times and feed its earlier results back in.
				var script = new StringBuilder()
					.Append("(function() { var map = (").Append(map.source).Append("), reduce = (").Append(reduce.source).Append(");\n")
					.Append("var inputs = ").Append(System.Text.Json.JsonSerializer.Serialize(inputs.ToArray())).Append(", values = [];\n")
					.Append("for (var i = 0; i < inputs.length; i++) values = values.concat(map(inputs[i], null, ")
					.Append(System.Text.Json.JsonSerializer.Serialize(map.arg)).Append("));\n")
					.Append("return JSON.stringify(reduce(values, ").Append(System.Text.Json.JsonSerializer.Serialize(reduce.arg)).Append(")); })()");
				result = new Jint.Engine().Evaluate(script.ToString()).ToString();
			});
		}

		public T[] GetResult<T>()
		{
			CheckSuccessful();
			return Json.ReadObject<T[]>(result);
		}
	}
}
