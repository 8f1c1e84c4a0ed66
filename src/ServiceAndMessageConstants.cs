/*
 * Groups app-wide string constants into four static classes: ad unit identifiers, service keys and
 * purchase identifiers, message-center keys, and user-facing texts. Since they are const, each
 * value is compiled into every place that uses it, so changing one means rebuilding everything
 * that depends on it.
 */
namespace KransdarTransport
{
    public static class ConstantsAds
    {
        /// <summary>
        /// The AdMob unit identifiers are split by page and platform, with a separate constant for
        /// each Android and iOS placement.
        /// </summary>
        public const string OpenAppiOS = "YOUR_ADMOB_OPEN_APP_IOS_UNIT_ID";

        public const string AndroidRewardVideo = "YOUR_ADMOB_ANDROID_REWARD_VIDEO_UNIT_ID";

        public const string TransportPageAndroidId = "YOUR_ADMOB_TRANSPORT_PAGE_ANDROID_UNIT_ID";

        public const string SettingsPageAndroidId = "YOUR_ADMOB_SETTINGS_PAGE_ANDROID_UNIT_ID";

        public const string StopPageAndroid = "YOUR_ADMOB_STOP_PAGE_ANDROID_UNIT_ID";

        public const string StopDetailsAndroid = "YOUR_ADMOB_STOP_DETAILS_ANDROID_UNIT_ID";

        public const string TransportPageiOSId = "YOUR_ADMOB_TRANSPORT_PAGE_IOS_UNIT_ID";

        public const string SettingsPageiOSId = "YOUR_ADMOB_SETTINGS_PAGE_IOS_UNIT_ID";

        public const string StopPageiOS = "YOUR_ADMOB_STOP_PAGE_IOS_UNIT_ID";
        
        public const string StopDetailsiOS = "YOUR_ADMOB_STOP_DETAILS_IOS_UNIT_ID";
    }

    public static class ConstantsService
    {
        /// <summary>
        /// These are keys and identifiers for analytics, ads, crash reporting and maps, kept apart
        /// from the ad unit identifiers above.
        /// </summary>
        public const string YandexAppMetrica = "YOUR_APPMETRICA_API_KEY";

        public const string AdMobId = "YOUR_ADMOB_APP_ID";
        
        public const string AppCenter = "YOUR_APPCENTER_ANDROID_SECRET";
        
        public const string AppCenteriOS = "YOUR_APPCENTER_IOS_SECRET";

        public const string GoogleMapsApiKey = "YOUR_GOOGLE_MAPS_API_KEY";
        
        public const string GoogleMapsApiKeyV2 = "YOUR_GOOGLE_MAPS_API_KEY_V2";

        /// <summary>
        /// PurchaseManager passes this as the developer payload to PurchaseAsync along with the
        /// subscription product below.
        /// </summary>
        public const string PurchasePayload = "TransportKrasnodarPaayload";
        
        /// <summary>
        /// This is the store product identifier that BuySubsciption buys as a subscription; on
        /// success it sets SubscriptionDateEnd one month ahead.
        /// </summary>
        public const string OneMonthSubscription = "removeads";
    }

    public static class MessageCenterConstants
    {
        /// <summary>
        /// This message key is used to signal that the favorites list should be refreshed.
        /// </summary>
        public const string UpdateFavorites = "UpdateFavorites";
    }

    public static class MessageConstants
    {
        /// <summary>
        /// These are Russian user-facing texts: the review prompt, the rewarded-video offer for
        /// removing ads for a day, and the traffic-layer notices for each platform.
        /// </summary>
        public const string RequestReviewTitle = "Понравилось приложение?";
        public const string RequestReviewMsg = "Поставь оценку или оставь отзыв, чтобы я и дальше мог улучшать приложение";
        public const string RequestReviewBtnOk = "Поставить оценку";
        public const string RequestReviewBtnCancel = "Пусть разработчик груcтит";
        public const string DisableAdsMessage = "Сейчас будет показан рекламный ролик длительностью 15-30 секунд, после просмотра отключится реклама и станет доступно отображение пробок на карте на 1 день. Для загрузки ролика понадобиться время в зависимости от скорости вашего интернет-соединения";
        public const string TrafficMessageTitle = "Пробки на улицах";
        public const string TrafficMessageAndroid = "Для работы этой функции, необходим Premium или используйте бесплатный способ получения на 1 день.";
        public const string TrafficMessageiOS = "Для работы этой функции требуется Premium, подключите его в настройках";
    }
}
