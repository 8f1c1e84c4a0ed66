/*
 * Drives a carousel onboarding flow. The constructor binds a new view model, safe-area changes
 * feed its layout heights, and each button tap advances the carousel. A tap on position 0 requests
 * map permission first. A tap on position 3 attempts a subscription purchase, and on success it
 * marks the tour finished and replaces the app's main page. Skip makes the same switch without a
 * purchase, and a shared flag stops either path from running twice.
 */
using System;
using System.Runtime.CompilerServices;
using KransdarTransport.Helpers;
using KransdarTransport.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.ApplicationModel;
using static KransdarTransport.Common.PurchaseManager;
using KransdarTransport.Common;
using Application = Microsoft.Maui.Controls.Application;

namespace KransdarTransport.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnBoardingPage : ContentPage
    {
        private OnBoardingViewModel VM;
        /// <summary>
        /// Set once the switch to the main page starts; both the button and skip handlers check it
        /// first, so the main page is created at most once.
        /// </summary>
        private bool isOnMainPageProcess = false;

        public OnBoardingPage()
        {
            InitializeComponent();
            Constants.AnalyticsService.TrackEvent("Show OnBoarding");

            VM = new OnBoardingViewModel();

            BindingContext = VM;
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Handles changes to the iOS safe-area insets: the top and bottom values size the view
            // model's layout, and the same insets become the page padding.
            if (propertyName.Equals("SafeAreaInsets"))
            {
                var safeArea = On<Microsoft.Maui.Controls.PlatformConfiguration.iOS>().SafeAreaInsets();

                VM.InitHeights(safeArea.Top, safeArea.Bottom);

                Padding = safeArea;
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            if(!isOnMainPageProcess)
            {
                if (carouselView.Position == 0)
                {
                    await PermissionHelper.RequestMapPermission();
                }
                if (carouselView.Position == 3)
                {
                    Constants.AnalyticsService.TrackEvent("Click subscription OnBoarding");

                    // If the purchase fails, control falls through to the position check below,
                    // and the user stays on the onboarding page.
                    if (await BuySubsciption())
                    {
                        Constants.AnalyticsService.TrackEvent("Success subscription OnBoarding");

                        isOnMainPageProcess = true;

                        await DisplayAlert("Успех", "Теперь можно приступить к использованию приложения", "Вперед");

                        Settings.IsWelcomeTourEnd = true;

                        Application.Current.MainPage = new MainPage();
                    }
                }

                // For example, with 4 slides Count - 1 is 3, so positions 0 to 2 advance and the
                // last slide stays put.
                if (carouselView.Position < VM.OnBoardings.Count - 1)
                {
                    carouselView.Position += 1;
                }
            }
        }

        private void SkipClick(object sender, EventArgs e)
        {
            Constants.AnalyticsService.TrackEvent("Skip subscription OnBoarding");

            if(!isOnMainPageProcess)
            {
                isOnMainPageProcess = true;

                Settings.IsWelcomeTourEnd = true;

                Application.Current.MainPage = new MainPage();
            }
            
        }

        private async void  OnOpenPrivacy(object sender, EventArgs e)
        {
            // The event is tracked before the open is attempted, so it is recorded even if
            // launching fails.
            Constants.AnalyticsService.TrackEvent("Click Privacy Policy Onboarding");
            await Launcher.OpenAsync("https://apps.transit-app.example/privacy-policy.html");
        }

        private async void OnOpenTerms(object sender, EventArgs e)
        {
            Constants.AnalyticsService.TrackEvent("Click Terms of Use Onboarding");
            await Launcher.OpenAsync("https://apps.transit-app.example/termsofuse.html");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            VM.OnAppearing();
            // The safe-area path above reads iOS-specific insets, so on Android the heights are
            // initialized with zero instead.
            if(Device.RuntimePlatform == "Android")
            {
                VM.InitHeights(0, 0);
            }
        }
    }
}
