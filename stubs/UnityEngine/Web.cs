// Stand-in for the Unity engine's WWW and WWWForm: a real HTTP request in the background (this machine's network
// is closed, so outside addresses end with an error, as they would offline).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		volatile bool done;

		public string error { get; private set; }
		public string text { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get { return done; } }

		/// <summary>
		/// Gives a new blank 2x2 texture whatever was downloaded; Unity builds texture from the
		/// downloaded image data.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(2, 2) { name = "www" }; } }

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) request.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (var h in headers)
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
			Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage response = await http.SendAsync(request);
					bytes = await response.Content.ReadAsByteArrayAsync();
					text = System.Text.Encoding.UTF8.GetString(bytes);
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e) { error = e.Message; text = ""; }
				done = true;
			});
		}

		/// <summary>
		/// Does nothing here, so the request runs on; Unity's Dispose aborts it.
		/// </summary>
		public void Dispose() { }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, byte[]>> fields = new List<KeyValuePair<string, byte[]>>();

		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents)); }
	}
}
