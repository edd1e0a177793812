// Plain stand-in for the game's servers (the receipt-check server and the death-values server): a small HTTP server on
// 127.0.0.1 that keeps, in order, the path and form fields of every request it gets, answers "nolegit" to a receipt check
// (a path containing "verify") and "ok" to anything else. Requests arrive on a background thread: lock (received) to read it
// while requests may still come in.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class StubServer
{
	public class Request
	{
		public readonly string path;
		public readonly Dictionary<string, string> fields;

		public Request (string path, Dictionary<string, string> fields)
		{
			this.path = path;
			this.fields = fields;
		}
	}

	public static List<Request> received = new List<Request> ();

	static HttpListener listener;
	static string baseUrl;

	public static string Start ()
	{
		lock (received) {
			if (listener == null) {
				TcpListener probe = new TcpListener (IPAddress.Loopback, 0);
				probe.Start ();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop ();
				baseUrl = "http://127.0.0.1:" + port + "/";
				listener = new HttpListener ();
				listener.Prefixes.Add (baseUrl);
				listener.Start ();
				Thread thread = new Thread (Serve);
				thread.IsBackground = true;
				thread.Start ();
			}
			return baseUrl;
		}
	}

	static void Serve ()
	{
		while (true) {
			HttpListenerContext context = listener.GetContext ();
			string body;
			using (StreamReader reader = new StreamReader (context.Request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd ();
			string path = context.Request.Url.AbsolutePath;
			lock (received)
				received.Add (new Request (path, ParseForm (body)));
			byte[] answer = Encoding.UTF8.GetBytes (path.Contains ("verify") ? "nolegit" : "ok");
			context.Response.ContentType = "text/plain";
			context.Response.ContentLength64 = answer.Length;
			context.Response.OutputStream.Write (answer, 0, answer.Length);
			context.Response.Close ();
		}
	}

	static Dictionary<string, string> ParseForm (string body)
	{
		Dictionary<string, string> fields = new Dictionary<string, string> ();
		foreach (string pair in body.Split ('&')) {
			if (pair.Length == 0)
				continue;
			int equals = pair.IndexOf ('=');
			if (equals < 0)
				fields[WebUtility.UrlDecode (pair)] = "";
			else
				fields[WebUtility.UrlDecode (pair.Substring (0, equals))] = WebUtility.UrlDecode (pair.Substring (equals + 1));
		}
		return fields;
	}
}
