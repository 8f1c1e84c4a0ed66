// Stand-in for Plugin.StoreReview (not served here): there is no store on this machine, so each
// request is recorded and printed.
namespace Plugin.StoreReview
{
    public static class CrossStoreReview
    {
        public static StoreReviewImplementation Current { get; } = new();
    }

    public class StoreReviewImplementation
    {
        /// <summary>
        /// Every request made, in order: "RequestReview" or "OpenStoreReviewPage appId".
        /// </summary>
        public List<string> Requests { get; } = new();

        public Task<bool> RequestReview(bool testMode)
        {
            Record("RequestReview");
            return Task.FromResult(true);
        }

        public void OpenStoreReviewPage(string appId)
        {
            Record("OpenStoreReviewPage " + appId);
        }

        void Record(string request)
        {
            lock (Requests)
                Requests.Add(request);
            Console.WriteLine("Store review: " + request);
        }
    }
}
