// Stand-in for Unity's WWW and WWWForm: a form POST done for real when the WWW is made.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;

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

	public class WWW
	{
		static readonly HttpClient client = new HttpClient (new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds (10) };
		string errorText;

		// The POST is made at once, so it is done before the game's next frame, however fast the frames run.
		public WWW (string url, WWWForm form)
		{
			try {
				using (HttpResponseMessage response = client.PostAsync (url, new FormUrlEncodedContent (form.fields)).GetAwaiter ().GetResult ()) {
					if (!response.IsSuccessStatusCode) {
						errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			} catch (Exception e) {
				errorText = e.Message;
			}
		}

		// Done once made (see above).
		public bool isDone { get { return true; } }
		// null on success
		public string error { get { return errorText; } }
	}
}
