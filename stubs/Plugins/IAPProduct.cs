// Plain stand-in for the in-app purchase plug-in's product: what the store tells about one SKU.
public class IAPProduct
{
	public string productId { get; set; }
	public string price { get; set; }
	public float priceValue { get; set; }
	public string currencyCode { get; set; }
}
