/*
 * Holds app-wide values: the name and package id, promotion links, per-platform subscription
 * prices, a colour for each transport type and platform flags. The analytics service is resolved
 * from DependencyService on first access and reused after that, and the rest of the code reports
 * its errors through it.
 */
using KransdarTransport.Service;

namespace KransdarTransport
{
	public static class Constants
	{
        /// <summary>
        /// Backing field for AnalyticsService, which stays null until the first successful lookup.
        /// </summary>
        private static IAnalytics _analyticsService;
        #region Application Values

        public const string AppIdiOS = "YOUR_APPSTORE_APP_ID";
        public const string AppName = "Транспорт Краснодар";
        public const string AppPackage = "ru.example.krdtransport";
        public const string RadioBellsLink = "https://redirect.appmetrica.yandex.com/serve/747510540376535850";
        public const string PddAppLink = "https://redirect.appmetrica.yandex.com/serve/171402456578695098";
        public const string IptvAppLink = "https://redirect.appmetrica.yandex.com/serve/171783255308166042";
        public const string PdfLabLink = "https://redirect.appmetrica.yandex.com/serve/98863322971020941";
        public const string AudioTranscribeLink = "https://redirect.appmetrica.yandex.com/serve/387222610552829437";
        public const string LightroomPresetsAppLink = "https://redirect.appmetrica.yandex.com/serve/532306340731715610";
        public const string QRAppLink = "https://redirect.appmetrica.yandex.com/serve/1108774337051146122";
        public const string BusGameLink = "https://redirect.appmetrica.yandex.com/serve/315931839271307764";
        public const string CheckersGameLink = "https://redirect.appmetrica.yandex.com/serve/1108565377379515024";
        public const string VpnAppLink = "https://redirect.appmetrica.yandex.com/serve/460262893024281970";

        public static readonly int SubscriptionPriceAndroid = 30;
        public static readonly int SubscriptionPriceIOS = 59;
        /// <summary>
        /// The ??= repeats DependencyService.Get on each access while the lookup returns null, then
        /// keeps the first non-null result.
        /// </summary>
        public static IAnalytics AnalyticsService =>
            _analyticsService ??= DependencyService.Get<IAnalytics>();
        
        
		public const string DefaultImage = "https://firebasestorage.googleapis.com/v0/b/YOUR_FIREBASE_BUCKET/o/KrasnodarTransport%2FTram%2Fnoimage_wide.png?alt=media&token=YOUR_FIREBASE_TOKEN";
		public static readonly Color BusColor = Color.FromHex("#7ED321");
		public static readonly Color TrollBusColor = Color.FromHex("#4A90E2");
		public static readonly Color TramColor = Color.FromHex("#D0021B");
        /// <summary>
        /// Both flags are evaluated once, when the class is first used.
        /// </summary>
        public static readonly bool IsAndroid = DeviceInfo.Platform == DevicePlatform.Android;
        public static readonly bool IsiOS = DeviceInfo.Platform == DevicePlatform.iOS;

        /// <summary>
        /// iOS gets 59, while Android and any other platform get the Android price of 30.
        /// </summary>
        public static int SubscriptionPrice
        {
            get
            {
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                    return SubscriptionPriceIOS;
                return SubscriptionPriceAndroid;
            }
        }

        #endregion
    }
}
