// Stand-in for the game's ranking server: an HTTP listener on 127.0.0.1 that keeps and prints each posted score form.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
				string body;
				using (StreamReader reader = new StreamReader (context.Request.InputStream, Encoding.UTF8)) {
					body = reader.ReadToEnd ();
				}
				Dictionary<string, string> form = Parse (body);
				lock (scores) {
					scores.Add (form);
				}
				Console.WriteLine ("ranking server: " + string.Join (" ", form.Select (p => p.Key + "=" + p.Value)));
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
		foreach (string pair in body.Split ('&')) {
			string[] kv = pair.Split ('=', 2);
			form [Decode (kv [0])] = Decode (kv [1]);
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
