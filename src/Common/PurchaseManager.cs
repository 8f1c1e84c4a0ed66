using System;
using Plugin.InAppBilling;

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

        /// <summary>
        /// Buys the one-month subscription; on a purchase the subscription runs a month from now.
        /// </summary>
        public static async Task<bool> BuySubsciption()
        {
            var purchase = await CrossInAppBilling.Current.PurchaseAsync(ConstantsService.OneMonthSubscription,
                ItemType.Subscription, ConstantsService.PurchasePayload);
            if (purchase == null)
                return false;

            Settings.SubscriptionDateEnd = DateTime.Now.AddMonths(1);
            return true;
        }
    }
}
