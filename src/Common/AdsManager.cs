/*
 * Decides whether ads are hidden by checking two stored expiry dates.
 */
using System;
using KransdarTransport.Interfaces;
using KransdarTransport.Services;
using Microsoft.Maui.Controls;

namespace KransdarTransport.Common
{
    public class AdsManager
    {
        public AdsManager()
        {
        }

        public static bool CheckAdsDisabled()
        {
            var subscriptionDateEnd = Settings.SubscriptionDateEnd;
            var disableDateAds = Settings.DisableDateAds;

            // Either date still in the future is enough, and both default to just past, so nothing
            // stored means ads show.
            if (DateTime.Now < disableDateAds || DateTime.Now < subscriptionDateEnd)
            {
                return true;
            }

            return false;
        }
    }
}
