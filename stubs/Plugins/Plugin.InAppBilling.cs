// Stand-in for an in-app billing plugin (none is served here). There is no store: every purchase
// answers unpaid, unless a test's own call has put a purchase in NextPurchase.
namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        InAppPurchase,
        Subscription
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }

        public DateTime TransactionDateUtc { get; set; }
    }

    public static class CrossInAppBilling
    {
        public static InAppBillingImplementation Current { get; } = new();
    }

    public class InAppBillingImplementation
    {
        /// <summary>
        /// Set only by a test: the answer to the next purchase, used once.
        /// </summary>
        public InAppBillingPurchase NextPurchase { get; set; }

        /// <summary>
        /// Returns null (unpaid) unless a test has set NextPurchase.
        /// </summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload)
        {
            var purchase = NextPurchase;
            NextPurchase = null;
            Console.WriteLine($"Billing: {productId} ({itemType}) {(purchase == null ? "unpaid" : "paid")}");
            return Task.FromResult(purchase);
        }
    }
}
