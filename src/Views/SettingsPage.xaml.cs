/*
 * Code-behind for a settings screen whose tap handlers each send an external action: a feedback
 * email, a share sheet, or a web or store page opened through Launcher. Most handlers first record
 * an analytics event through Constants.AnalyticsService and then await the platform call. The page
 * binds to itself, so XAML bindings read its own public members.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Devices;
using KransdarTransport.Helpers;
using KransdarTransport.Services;
using CommunityToolkit.Maui.Core;
using Constants = KransdarTransport.Constants;

namespace KransdarTransport.Views
{
    public partial class SettingsPage
    {
        public bool IsUserHaveShowAds;

        public SettingsPage()
        {
            InitializeComponent();

            // Setting the binding context to the page makes bindings in the XAML resolve against
            // this class rather than a separate view model.
            BindingContext = this;
        }

        async void Handle_Tapped(object sender, EventArgs e)
        {
            Constants.AnalyticsService.TrackEvent("Feedback click");
            
            // The message has a fixed subject, an empty body and a single recipient, leaving the
            // user to write the text.
            var message = new EmailMessage {
                Subject = "Транспорт Краснодар",
                Body = "",
                To = new List<string>() { "feedback@transport.example" }
            };
            // Only FeatureNotSupportedException is caught and reported, and any other exception
            // from ComposeAsync is left unhandled here.
            try
            {
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException ex)
            {
                // No mail client on the device.
                Constants.AnalyticsService.ReportError(ex);
            }
        }

        public async void OnShowAppRadio(object sender, EventArgs e)
        {
            Constants.AnalyticsService.TrackEvent("Click Radio app");
            await Launcher.OpenAsync("https://redirect.appmetrica.yandex.com/serve/747510540376535850");
        }

        public async void OnShowAppAudioTranscribe(object sender, EventArgs e)
        {
            Constants.AnalyticsService.TrackEvent("Click AudioTranscribe app");
            // On Android this tap only records the event and opens nothing, while other platforms
            // open the link.
            if (DeviceInfo.Platform != DevicePlatform.Android)
            {
                await Launcher.OpenAsync("https://redirect.appmetrica.yandex.com/serve/387222610552829437");
            }
        }

        public async void OnShowAppPdfLab(object sender, EventArgs e)
        {
            Constants.AnalyticsService.TrackEvent("Click PDFLab app");
            // Same platform rule as the AudioTranscribe handler: Android records the click but
            // opens nothing.
            if (DeviceInfo.Platform != DevicePlatform.Android)
            {
                await Launcher.OpenAsync("https://redirect.appmetrica.yandex.com/serve/98863322971020941");
            }
        }

        public async void OnShowAppQr(object sender, EventArgs e)
        {
            Constants.AnalyticsService.TrackEvent("Click QR app");
            // Android opens the Google Play listing, and every other platform opens the App Store
            // listing.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                await Launcher.OpenAsync("https://play.google.com/store/apps/details?id=com.qr.code.scanner.reader");
            }
            else
            {
                await Launcher.OpenAsync("https://apps.apple.com/ru/app/id1503971118");
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        async void ShareTapped(object sender, EventArgs e)
        {
            // Unlike the other handlers, sharing records no analytics event here and leaves all
            // the work to ShareHelper.
            await ShareHelper.ShareAppLink();
        }

        private async void OnShowPrivacyPolicy(object sender, EventArgs e)
        {
            Constants.AnalyticsService.TrackEvent("Click Privacy Policy");
            await Launcher.OpenAsync("https://apps.example/transport-krasnodar/privacy-policy.html");
        }

        private async void OnShowTermsOfUse(object sender, EventArgs e)
        { 
            Constants.AnalyticsService.TrackEvent("Click Terms of Use");
            await Launcher.OpenAsync("https://apps.example/transport-krasnodar/termsofuse.html");
        }
    }
}
