// Plain stand-in for the Unity engine (Unity is the host and is not rebuilt): WWW makes a real HTTP request in the background.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>> ();
		public void AddField (string fieldName, string value) { fields.Add (new KeyValuePair<string, string> (fieldName, value)); }
		public void AddField (string fieldName, int i) { AddField (fieldName, i.ToString (System.Globalization.CultureInfo.InvariantCulture)); }
	}

	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds (10) };
		volatile bool done;
		string mText = "";
		string mError;
		public readonly string url;

		public WWW (string url) : this (url, null)
		{
		}

		// With a form: a POST of its fields, url-encoded; without: a GET.
		public WWW (string url, WWWForm form)
		{
			this.url = url;
			Task.Run (async () => {
				try {
					HttpResponseMessage response = form == null
						? await client.GetAsync (url)
						: await client.PostAsync (url, new FormUrlEncodedContent (form.fields));
					mText = await response.Content.ReadAsStringAsync ();
					if (!response.IsSuccessStatusCode) {
						mError = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				} catch (Exception e) {
					mError = e.Message;
				}
				done = true;
			});
		}

		public bool isDone { get { return done; } }
		public string text { get { return done ? mText : ""; } }
		public string error { get { return done ? mError : null; } }
		public override bool keepWaiting { get { return !done; } }
	}
}
