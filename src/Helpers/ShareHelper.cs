namespace KransdarTransport.Helpers
{
    public static class ShareHelper
    {
        /// <summary>
        /// Shares the store page of the app: the App Store one on iOS, Google Play elsewhere.
        /// </summary>
        public static async Task ShareAppLink()
        {
            var link = DeviceInfo.Platform == DevicePlatform.iOS
                ? $"https://apps.apple.com/app/id{Constants.AppIdiOS}"
                : $"https://play.google.com/store/apps/details?id={Constants.AppPackage}";

            await Share.RequestAsync(new ShareTextRequest
            {
                Title = Constants.AppName,
                Uri = link
            });
        }
    }
}
