// Stand-in for the Unity engine: web requests, sent for real over HTTP while the frames go on.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}
	}

	/// <summary>
	/// A GET, or a form-urlencoded POST with a form; isDone turns true when the answer or a failure
	/// arrived, and no sooner than the frame after the one that sent it: the engine hands answers to
	/// the scripts between frames.
	/// </summary>
	public class WWW : IDisposable
	{
		// One client for every request; its default handler honours the standard proxy settings (HTTP_PROXY).
		static readonly HttpClient client = new HttpClient();

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly float sentAt = Time.time;
		volatile bool done;
		string body = "";
		string failure;

		public WWW(string url)
		{
			Send(() => new HttpRequestMessage(HttpMethod.Get, url));
		}

		public WWW(string url, WWWForm form)
		{
			Send(() => new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) });
		}

		void Send(Func<HttpRequestMessage> request)
		{
			Task.Run(async () =>
			{
				try
				{
					using HttpResponseMessage response = await client.SendAsync(request(), cancel.Token);
					body = await response.Content.ReadAsStringAsync(cancel.Token);
					if (!response.IsSuccessStatusCode)
					{
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				catch (Exception e)
				{
					failure = string.IsNullOrEmpty(e.Message) ? e.GetType().Name : e.Message;
				}
				finally
				{
					done = true;
				}
			});
		}

		public bool isDone
		{
			get { return done && Time.time > sentAt; }
		}

		public string text
		{
			get { return isDone ? body : ""; }
		}

		/// <summary>Null on success; the failure or the status otherwise.</summary>
		public string error
		{
			get { return isDone ? failure : null; }
		}

		public void Dispose()
		{
			cancel.Cancel();
		}
	}
}
