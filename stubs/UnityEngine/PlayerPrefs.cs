// Plain stand-in for the Unity engine (Unity is the host and is not rebuilt): PlayerPrefs kept in a file outside the checkout.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		/// <summary>
		/// The preferences live in a tab-separated text file, by default under the temp folder,
		/// where Unity uses a store of the platform such as the registry on Windows.
		/// </summary>
		static string mPath = Environment.GetEnvironmentVariable ("PLAYERPREFS_PATH") ?? Path.Combine (Path.GetTempPath (), "runner-game", "playerprefs.txt");
		static Dictionary<string, object> prefs;

		// Changing the path reloads the preferences from the new file.
		public static string path
		{
			get { return mPath; }
			set {
				mPath = value;
				prefs = null;
			}
		}

		static Dictionary<string, object> Prefs
		{
			get {
				if (prefs == null) {
					Load ();
				}
				return prefs;
			}
		}

		public static int GetInt (string key, int defaultValue = 0)
		{
			object v;
			return Prefs.TryGetValue (key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat (string key, float defaultValue = 0f)
		{
			object v;
			return Prefs.TryGetValue (key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString (string key, string defaultValue = "")
		{
			object v;
			return Prefs.TryGetValue (key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt (string key, int value) { Set (key, value); }
		public static void SetFloat (string key, float value) { Set (key, value); }
		public static void SetString (string key, string value) { Set (key, value); }

		static void Set (string key, object value)
		{
			Prefs [key] = value;
			// Every change is written to disk at once, where Unity keeps changes in memory until
			// Save is called or the application quits.
			Save ();
		}

		public static bool HasKey (string key) { return Prefs.ContainsKey (key); }

		public static void DeleteKey (string key)
		{
			Prefs.Remove (key);
			Save ();
		}

		public static void DeleteAll ()
		{
			Prefs.Clear ();
			Save ();
		}

		// One line a key: key, type (i, f or s) and value, tab separated, with \, tab and newlines escaped.
		public static void Save ()
		{
			StringBuilder sb = new StringBuilder ();
			foreach (KeyValuePair<string, object> kv in Prefs) {
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string value = kv.Value is float ? ((float)kv.Value).ToString ("R", CultureInfo.InvariantCulture) : Convert.ToString (kv.Value, CultureInfo.InvariantCulture);
				sb.Append (Escape (kv.Key)).Append ('\t').Append (type).Append ('\t').Append (Escape (value)).Append ('\n');
			}
			Directory.CreateDirectory (Path.GetDirectoryName (Path.GetFullPath (mPath)));
			File.WriteAllText (mPath, sb.ToString ());
		}

		static void Load ()
		{
			prefs = new Dictionary<string, object> ();
			if (!File.Exists (mPath)) {
				return;
			}
			foreach (string line in File.ReadAllLines (mPath)) {
				string[] parts = line.Split ('\t');
				if (parts.Length != 3) {
					continue;
				}
				string value = Unescape (parts [2]);
				object v = parts [1] == "i" ? int.Parse (value, CultureInfo.InvariantCulture) : parts [1] == "f" ? (object)float.Parse (value, CultureInfo.InvariantCulture) : value;
				prefs [Unescape (parts [0])] = v;
			}
		}

		static string Escape (string s) { return s.Replace ("\\", "\\\\").Replace ("\t", "\\t").Replace ("\n", "\\n").Replace ("\r", "\\r"); }

		static string Unescape (string s)
		{
			StringBuilder sb = new StringBuilder ();
			for (int i = 0; i < s.Length; i++) {
				if (s [i] == '\\' && i + 1 < s.Length) {
					char c = s [++i];
					sb.Append (c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				} else {
					sb.Append (s [i]);
				}
			}
			return sb.ToString ();
		}
	}
}
