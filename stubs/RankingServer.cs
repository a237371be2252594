// Stand-in for the game's ranking server: an HTTP listener on 127.0.0.1 that keeps and prints each posted score form.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public class RankingServer : IDisposable
{
	// Each POST's form fields, in arrival order (added under lock (scores)).
	public List<Dictionary<string, string>> scores = new List<Dictionary<string, string>> ();
	readonly HttpListener listener = new HttpListener ();

	public RankingServer (int port)
	{
		listener.Prefixes.Add ("http://127.0.0.1:" + port + "/");
		listener.Start ();
		Task.Run (Serve);
	}

	async Task Serve ()
	{
		while (true) {
			HttpListenerContext context;
			try {
				context = await listener.GetContextAsync ();
			} catch (Exception) {
				return;	// stopped
			}
			try {
				if (context.Request.HttpMethod == "POST") {
					string body;
					using (StreamReader reader = new StreamReader (context.Request.InputStream, Encoding.UTF8)) {
						body = reader.ReadToEnd ();
					}
					Dictionary<string, string> form = Parse (body);
					lock (scores) {
						scores.Add (form);
					}
					List<string> pairs = new List<string> ();
					foreach (KeyValuePair<string, string> p in form) {
						pairs.Add (p.Key + "=" + p.Value);
					}
					Console.WriteLine ("ranking server: " + string.Join (" ", pairs));
				}
				byte[] ok = Encoding.UTF8.GetBytes ("OK");
				context.Response.StatusCode = 200;
				context.Response.ContentLength64 = ok.Length;
				context.Response.OutputStream.Write (ok, 0, ok.Length);
				context.Response.Close ();
			} catch (Exception) {
				// a client that went away
			}
		}
	}

	static Dictionary<string, string> Parse (string body)
	{
		Dictionary<string, string> form = new Dictionary<string, string> ();
		foreach (string pair in body.Split ('&', StringSplitOptions.RemoveEmptyEntries)) {
			int eq = pair.IndexOf ('=');
			string key = eq < 0 ? pair : pair.Substring (0, eq);
			string value = eq < 0 ? "" : pair.Substring (eq + 1);
			form [Decode (key)] = Decode (value);
		}
		return form;
	}

	static string Decode (string s)
	{
		return Uri.UnescapeDataString (s.Replace ('+', ' '));
	}

	public void Dispose ()
	{
		if (listener.IsListening) {
			listener.Stop ();
		}
		listener.Close ();
	}
}
