// Stand-in for UnityEngine.WWW (a real HTTP GET, or POST with body and headers, in the background; loopback only) and WWWForm.
using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		Task task;
		string err;
		byte[] data = new byte[0];

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			Engine.downloads.Add(this);
			task = Task.Run(async () =>
			{
				try
				{
					Uri uri = new Uri(url);
					if (!uri.IsLoopback)
						throw new Exception("Couldn't resolve host name");
					HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
					if (postData != null)
						req.Content = new ByteArrayContent(postData);
					if (headers != null)
						foreach (DictionaryEntry h in headers)
							if (!req.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value.ToString()) && req.Content != null)
								req.Content.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value.ToString());
					HttpResponseMessage res = await client.SendAsync(req);
					data = await res.Content.ReadAsByteArrayAsync();
					if (!res.IsSuccessStatusCode)
						err = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
				catch (Exception e)
				{
					err = e.Message;
				}
			});
		}

		// the engine waits for requests at the next frame start, so a request ends within a frame
		internal void Finish() { task.Wait(); }

		public bool isDone { get { return task.IsCompleted; } }

		public string error
		{
			get { Finish(); return err; }
		}

		public byte[] bytes
		{
			get { Finish(); return data; }
		}

		public string text
		{
			get { Finish(); return System.Text.Encoding.UTF8.GetString(data); }
		}
	}

	public class WWWForm
	{
		public Hashtable headers { get { return new Hashtable(); } }
	}
}
