// Stand-in for Unity's WWW and WWWForm: a form POST done for real in the background.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>> ();

		public void AddField (string fieldName, string value)
		{
			fields.Add (new KeyValuePair<string, string> (fieldName, value));
		}

		public void AddField (string fieldName, int i)
		{
			AddField (fieldName, i.ToString (CultureInfo.InvariantCulture));
		}
	}

	public class WWW : IYieldDone
	{
		static readonly HttpClient client = new HttpClient (new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds (10) };
		volatile bool done;
		string errorText, body;

		public WWW (string url, WWWForm form)
		{
			Task.Run (async () => {
				try {
					using (HttpResponseMessage response = await client.PostAsync (url, new FormUrlEncodedContent (form.fields))) {
						body = await response.Content.ReadAsStringAsync ();
						if (!response.IsSuccessStatusCode) {
							errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
						}
					}
				} catch (Exception e) {
					errorText = e.Message;
				}
				done = true;
			});
		}

		public bool isDone { get { return done; } }
		// null on success
		public string error { get { return done ? errorText : null; } }
		public string text { get { return done && body != null ? body : ""; } }
	}
}
