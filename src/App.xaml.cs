/*
 * Sets up the application: it registers the analytics and permission services, forces the light
 * theme, shows the main page, starts the map permission request and logs an event. On each start a
 * launch counter kept in preferences goes up, and a review is requested on the second, third and
 * fifth launch; on iOS, app tracking permission is also requested. BitmapCache keeps one pin view
 * and one map bitmap per vehicle number and type, so markers are reused instead of being rebuilt.
 */
using KransdarTransport.Common;
using KransdarTransport.Droid;
using KransdarTransport.Droid.Service;
using KransdarTransport.Helpers;
using KransdarTransport.Interfaces;
using KransdarTransport.Models;
using KransdarTransport.Service;
using KransdarTransport.ViewModels;
using KransdarTransport.Views;
using Newtonsoft.Json;
using Plugin.StoreReview;
using Constants = KransdarTransport.Constants;

namespace KransdarTransport
{
    public partial class App : Application
    {
        /// <summary>
        /// Persisted across runs in preferences. It reads 0 before the first write, so the first
        /// OnStart stores 1.
        /// </summary>
        int launchCount
        {
            get { return Preferences.Get("LaunchCount", 0); }
            set { Preferences.Set("LaunchCount", value); }
        }

        public App()
        {
            InitializeComponent();
            DependencyService.Register<IAnalytics, AnalyticsService>();
            DependencyService.Register<IReadWritePermission, ReadWriteStorageAndLocationPermission>();

            Application.Current.UserAppTheme = AppTheme.Light;

            MainPage = new MainPage();

            // The task is not awaited, so the constructor goes on while the permission request
            // runs.
            PermissionHelper.RequestMapPermission().ConfigureAwait(false);

            Constants.AnalyticsService.TrackEvent("ShowTrolleyBus");
        }

        protected override void OnStart()
        {
            launchCount++;
            // Android shows the app's own dialog, and other platforms use the plugin's review
            // prompt.
            if (launchCount == 2 || launchCount == 3 || launchCount == 5)
            {
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    ReviewRequest();
                }
                else
                {
                    CrossStoreReview.Current.RequestReview(false);
                }
            }

            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                DependencyService.Get<ITrackingService>().RequestAppTracking();
            }
        }

        /// <summary>
        /// The alert is dispatched to the main thread because UI calls must run there. Only an
        /// accepting answer opens the store review page.
        /// </summary>
        void ReviewRequest()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                var answer = await Application.Current.MainPage.DisplayAlert("Понравилось приложение?",
                    "Поставь оценку или оставь отзыв, чтобы я и дальше мог улучшать приложение", "Поставить оценку",
                    "Пусть разработчик груcтит");
                if (answer)
                {
                    CrossStoreReview.Current.OpenStoreReviewPage("ru.example.krdtransport");
                }
            });
        }
    }

    public static class BitmapCache
    {
        /// <summary>
        /// Both dictionaries use the vehicle number followed by the type text as key and are filled
        /// together.
        /// </summary>
        static Dictionary<string, CustomPinView> customPinViews = new();
        static Dictionary<string, Maui.GoogleMaps.BitmapDescriptor> customPinViewsBitmap = new();

        /// <summary>
        /// Returns the cached descriptor for the item's number and type when one exists. Otherwise
        /// it creates a pin view, builds a descriptor from it and caches both. Because the key
        /// joins number and type, a bus and a tram with the same number get separate markers.
        /// </summary>
        public static Maui.GoogleMaps.BitmapDescriptor GetBitmap(TransportInfo item)
        {
            Maui.GoogleMaps.BitmapDescriptor descriptorView = null;
            
            var id = item.Number + item.TypeText;
                    
            customPinViewsBitmap.TryGetValue(id, out descriptorView);

            if (descriptorView == null)
            {
                CustomPinView view = null;
                customPinViews.TryGetValue(id, out view);

                if (view == null)
                {
                    view = new CustomPinView(item);
                    descriptorView = Maui.GoogleMaps.BitmapDescriptorFactory.FromView(() => view);
                    
                    customPinViews[id] = view;
                    customPinViewsBitmap[id] = descriptorView;
                }
                else
                {
                    view.UpdateView(item);
                }
            }
            
            return descriptorView;
        }
    }
}
