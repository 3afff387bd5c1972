// Stands in for the Unity engine's WWW: a real HTTP GET through HttpClient (so HTTP_PROXY/http_proxy apply).
// A coroutine that yields it resumes on the next frame with the answer (the frame waits for the request).
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		readonly Task task;
		byte[] data = new byte[0];
		string failure;

		public WWW(string url)
		{
			this.url = url;
			Host.Log.Add("WWW GET " + url);
			task = Fetch();
		}

		async Task Fetch()
		{
			try
			{
				using var response = await client.GetAsync(url).ConfigureAwait(false);
				data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { failure = e.Message; }
		}

		internal void WaitDone() => task.Wait();
		public string url { get; }
		public bool isDone => task.IsCompleted;
		public string error => isDone ? failure : null;
		public byte[] bytes => isDone ? data : new byte[0];
		public string text => isDone ? Encoding.UTF8.GetString(data) : "";
		public void Dispose() { }
	}
}
