/*
 * Checks what the settings rows and the transport info page's toolbar item hand to the device,
 * read back as the last entry of phone.Device.Opened.
 */
using KransdarTransport.Custom;
using KransdarTransport.Views;
using Xunit;
using static KransdarTransport.Tests.TestPhone;

namespace KransdarTransport.Tests
{
    /// <summary>
    /// The settings tab and the transport info page's mail, as the device's stand-ins record them.
    /// </summary>
    public class SettingsTests
    {
        readonly Host.Phone phone = Start();

        /// <summary>
        /// Returns the latest share, open or mail request that the device recorded, or null when
        /// there is none.
        /// </summary>
        string Opened() => phone.Device.Opened.LastOrDefault();

        [Fact]
        public void Settings_ShareAndTheLinksOpenWhatTheyShould()
        {
            // The settings content is a layout holding a single table; its controller selects rows
            // by section and row index.
            var table = Ui(() => (ITableViewController)((StackLayout)phone.SettingsPage().Content).Children.Single());

            Ui(() => table.Model.RowSelected(0, 0));
            WaitUntil(() => Opened() == "Share: Транспорт Краснодар https://play.google.com/store/apps/details?id=ru.example.krdtransport");

            Ui(() => table.Model.RowSelected(1, 0));
            WaitUntil(() => Opened() == "Open: https://apps.example/transport-krasnodar/privacy-policy.html");

            Ui(() => table.Model.RowSelected(1, 1));
            WaitUntil(() => Opened() == "Open: https://apps.example/transport-krasnodar/termsofuse.html");
        }

        [Fact]
        public void TransportInfo_ToolbarItemComposesTheMailWithRouteAndNumber()
        {
            var map = Ui(() => phone.MapPage().FindByName<CustomMap>("map"));
            WaitUntil(() => map.Pins.Any(p => p.Tag as string == "Text_1_201"));
            // Clicking the vehicle pin tagged Text_1_201 selects it, and the command then pushes
            // the info page onto the map tab.
            Ui(() => map.SendPinClicked(map.Pins.Single(p => p.Tag as string == "Text_1_201")));
            WaitUntil(() => phone.MapPage().vm.SelectTransportInfo != null);
            Ui(() => phone.MapPage().vm.OpenTransportInfoCommand.Execute(null));
            var info = Ui(() => (TransportInfoPage)((NavigationPage)phone.MainPage.Children[0]).CurrentPage);

            Ui(() => ((IMenuItemController)info.ToolbarItems.Single()).Activate());

            // Opened may still be null before the mail arrives, hence the comparison with true.
            WaitUntil(() => Opened()?.StartsWith("Email to feedback@transport.example: Транспорт Краснодар - Маршрут 2 Троллейбус 2001") == true);

            // A phone without a mail client keeps running.
            phone.Device.IsComposeSupported = false;
            Ui(() => ((IMenuItemController)info.ToolbarItems.Single()).Activate());
            // Settle runs the queued work, so a failure from the second activation would already
            // be in Errors at the check.
            Host.Phone.Loop.Settle();
            Assert.DoesNotContain(Host.Phone.Loop.Errors, e => e is FeatureNotSupportedException);
        }
    }
}
