// A store price for one SKU, as the store reported it.
public class Price
{
	public string sku;
	public string currencyCode;
	public float value;
}
