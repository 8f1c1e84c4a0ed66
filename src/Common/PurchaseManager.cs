using System;

namespace KransdarTransport.Common
{
    public static class PurchaseManager
    {
        /// <summary>
        /// True only while the paid subscription runs; the rewarded-video date is not counted here,
        /// unlike AdsManager.CheckAdsDisabled.
        /// </summary>
        public static bool PurchaseExist()
        {
            return Settings.SubscriptionDateEnd > DateTime.Now;
        }
    }
}
