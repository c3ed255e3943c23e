// Stand-in for the platform billing store (Google Play / App Store billing): the receipt of a paid purchase.
namespace Billing
{
    public class StorePurchase
    {
        public string orderId;
        public string productId;
        // UTC seconds.
        public long purchaseTime;
        public string developerPayload;

        public StorePurchase(string orderId, string productId, long purchaseTime, string developerPayload)
        {
            this.orderId = orderId;
            this.productId = productId;
            this.purchaseTime = purchaseTime;
            this.developerPayload = developerPayload;
        }
    }
}
