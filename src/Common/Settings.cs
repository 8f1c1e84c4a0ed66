/*
 * Stores app settings as static properties backed by MAUI Preferences: a favorite-transport list
 * saved as JSON, visibility toggles per transport type, onboarding and tracking flags, a station
 * cache string, and two expiry dates for ad removal. No getter keeps a cached value; each one
 * reads storage when called, so a setter's change shows up on the next read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KransdarTransport.Models;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;

namespace KransdarTransport.Common
{
    public class Settings
    {
        private const string FavoriteTransportKey = "FavoriteTransportKey";
        private const string DisableDateAdsKey = "DisableDateAdsKey";
        private const string SubscriptionDateEndKey = "SubscriptionDateEndKey";
        private const string IsWelcomeTourEndKey = "IsWelcomeTourEndKey";

        /// <summary>
        /// Each get builds a new list, so changes made to the returned list are lost unless the
        /// whole list is assigned back through the setter.
        /// </summary>
        public static List<FavoriteTransportModel> FavoritesTransport
        {
            get
            {
                var result = Preferences.Get(FavoriteTransportKey, string.Empty);
                // Nothing stored gives an empty list, but a stored JSON null deserializes to null,
                // which IsFavorite checks for.
                if (string.IsNullOrEmpty(result))
                {
                    return new List<FavoriteTransportModel>();
                }
                else
                {
                    var data = JsonConvert.DeserializeObject<List<FavoriteTransportModel>>(result);
                    return data;
                }
            }
            set
            {
                var data = JsonConvert.SerializeObject(value);
                Preferences.Set(FavoriteTransportKey, data);
            }
        }


        public static bool IsFavorite(FavoriteTransportModel model)
        {
            // Reads and deserializes storage twice per call, and entries match on Number and
            // TypeOfTransport only, ignoring other fields.
            return FavoritesTransport != null && FavoritesTransport.Any(x => x.Number == model.Number && x.TypeOfTransport == model.TypeOfTransport);
        }


        public static bool ShowStation
        {
            get => Preferences.Get(nameof(ShowStation), false);
            set
            {
                // The analytics event fires on every assignment, even when the value is unchanged,
                // and before the value is saved.
                Constants.AnalyticsService.TrackEvent("ShowStation");
                Preferences.Set(nameof(ShowStation), value);
            }
        }

        public static bool ShowTram
        {
            // Transport types default to shown when no value has been saved, while ShowStation
            // defaults to hidden.
            get => Preferences.Get(nameof(ShowTram), true);
            set
            {
                Constants.AnalyticsService.TrackEvent("ShowTram");
                Preferences.Set(nameof(ShowTram), value);
            }
        }

        public static bool ShowBus
        {
            get => Preferences.Get(nameof(ShowBus), true);
            set
            {
                Constants.AnalyticsService.TrackEvent("ShowBus");
                Preferences.Set(nameof(ShowBus), value);
            }
        }

        public static bool ShowTrolleyBus
        {
            get => Preferences.Get(nameof(ShowTrolleyBus), true);
            set
            {
                Constants.AnalyticsService.TrackEvent("ShowTrolleyBus");
                Preferences.Set(nameof(ShowTrolleyBus), value);
            }
        }

        public static bool IsWelcomeTourEnd
        {
            get => Preferences.Get(IsWelcomeTourEndKey, false);
            set
            {
                Preferences.Set(IsWelcomeTourEndKey, value);
            }
        }

        /// <summary>
        /// A raw string with an empty default; no serialization happens in this property.
        /// </summary>
        public static string StationCache
        {
            get => Preferences.Get(nameof(StationCache), string.Empty);
            set => Preferences.Set(nameof(StationCache), value);
        }

        public static DateTime DisableDateAds
        {
            // The default is five minutes before the moment of reading, so an unset date always
            // counts as expired and CheckAdsDisabled and PurchaseExist both return false.
            get => Preferences.Get(DisableDateAdsKey, DateTime.Now.AddMinutes(-5));
            set => Preferences.Set(DisableDateAdsKey, value);
        }

        public static DateTime SubscriptionDateEnd
        {
            get => Preferences.Get(SubscriptionDateEndKey, DateTime.Now.AddMinutes(-5));
            set => Preferences.Set(SubscriptionDateEndKey, value);
        }

        public static bool IsAppTrackingRequest
        {
            get => Preferences.Get(nameof(IsAppTrackingRequest), false);
            set => Preferences.Set(nameof(IsAppTrackingRequest), value);
        }
    }
}
