// Plain stand-in for the Google Analytics plug-in's client: each hit is kept, in order, in hits; nothing is sent anywhere.
using System.Collections.Generic;
using System.Globalization;

public class GoogleAnalyticsClient
{
	public class Hit
	{
		public readonly string kind;
		public readonly string[] values;

		public Hit (string kind, params string[] values)
		{
			this.kind = kind;
			this.values = values;
		}

		public override string ToString ()
		{
			return kind + ": " + string.Join (", ", values);
		}
	}

	public List<Hit> hits = new List<Hit> ();

	public void SendEventHit (string category, string action, string label = "", int value = -1)
	{
		hits.Add (new Hit ("event", category, action, label, Text (value)));
	}

	public void SendScreenHit (string screenName)
	{
		hits.Add (new Hit ("screen", screenName));
	}

	public void SendTransactionHit (string transactionId, string affiliation = "", string currency = "", float revenue = 0, float tax = 0, float shipping = 0)
	{
		hits.Add (new Hit ("transaction", transactionId, affiliation, currency, Text (revenue), Text (tax), Text (shipping)));
	}

	public void SendItemHit (string transactionId, string name, string sku, float price, int quantity = 1, string category = "", string currency = "")
	{
		hits.Add (new Hit ("item", transactionId, name, sku, Text (price), Text (quantity), category, currency));
	}

	public void Clear ()
	{
		hits.Clear ();
	}

	static string Text (float number)
	{
		return number.ToString (CultureInfo.InvariantCulture);
	}

	static string Text (int number)
	{
		return number.ToString (CultureInfo.InvariantCulture);
	}
}
