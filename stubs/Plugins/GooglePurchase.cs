// Plain stand-in for the Google Play billing plug-in's purchase: the order and its signed receipt.
public class GooglePurchase
{
	public string orderId { get; set; }
	public string originalJson { get; set; }
	public string signature { get; set; }
}
