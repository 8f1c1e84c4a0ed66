using KransdarTransport.Common;
using KransdarTransport.Custom;
using KransdarTransport.Models;
using KransdarTransport.Views;
using Maui.GoogleMaps;
using Xunit;
using static KransdarTransport.Tests.TestPhone;

namespace KransdarTransport.Tests
{
    /// <summary>
    /// The map tab as MainPage holds it in the started app.
    /// </summary>
    public class MapTests
    {
        readonly Host.Phone phone = Start();
        readonly MapPage page;
        readonly CustomMap map;

        public MapTests()
        {
            page = phone.MapPage();
            map = Ui(() => page.FindByName<CustomMap>("map"));
            WaitUntil(() => map.Pins.Count(p => p.Tag != null) == 14 && map.Pins.Count(p => p.Tag == null) == 8);
        }

        Pin VehiclePin(string id) => map.Pins.Single(p => p.Tag as string == "Text_" + id);

        void Click(string button) => Ui(() => page.FindByName<Button>(button).SendClicked());

        [Fact]
        public void Update_ShowsTwoPinsPerVehicle_AndTheNextUpdateMovesThem()
        {
            Assert.NotNull(Ui(() => map.Pins.SingleOrDefault(p => p.Tag as string == "Image_2_101")));
            Assert.Equal(new Position(45.0355, 38.9753), Ui(() => VehiclePin("2_101").Position));
            Assert.True(Ui(() => map.MyLocationEnabled));
            WaitUntil(() => page.FindByName<Button>("trafficButton").Text == "4");

            var gps = phone.Feed.DataFile("gps.txt");
            File.WriteAllText(gps, File.ReadAllText(gps).Replace("2,5,38975300,45035500,20,45,101", "2,5,38976000,45036000,20,90,101"));
            Ui(() => page.UpdateTransport());

            WaitUntil(() => VehiclePin("2_101").Position == new Position(45.036, 38.976) && map.Pins.Single(p => p.Tag as string == "Image_2_101").Rotation == 90);
            Assert.Equal(14, Ui(() => map.Pins.Count(p => p.Tag != null)));
        }

        [Fact]
        public void TrafficLayer_IsPremiumOnly()
        {
            Click("trafficButton");
            Assert.False(Ui(() => map.IsTrafficEnabled));

            Settings.SubscriptionDateEnd = DateTime.Now.AddDays(1);
            Click("trafficButton");
            Assert.True(Ui(() => map.IsTrafficEnabled));
        }

        [Fact]
        public void TypeFilter_HidesThatType()
        {
            Click("busFilter");

            WaitUntil(() => map.VisibleRoutes().SequenceEqual(new[] { "2", "4" }));
            Assert.Equal(0.4, Ui(() => page.FindByName<Button>("busFilter").Opacity));
            Assert.Equal(1, Ui(() => page.FindByName<Button>("tramFilter").Opacity));
        }

        [Fact]
        public void FavoriteFilter_ShowsFavouritesOnly_AndAllShowsEverythingAgain()
        {
            Settings.FavoritesTransport = new List<FavoriteTransportModel> { new() { Number = "4", TypeOfTransport = TransportType.Tram } };

            Click("favoriteFilter");
            WaitUntil(() => map.VisibleRoutes().SequenceEqual(new[] { "4" }));
            Assert.Equal(0.4, Ui(() => page.FindByName<Button>("busFilter").Opacity));

            Click("tramFilter");
            WaitUntil(() => map.VisibleRoutes().SequenceEqual(new[] { "4" }) && page.vm.TramFiltered && !page.vm.FavoriteFiltered);

            Click("allFilter");
            WaitUntil(() => map.VisibleRoutes().Length == 4);
        }

        [Fact]
        public void Search_ShowsThatRouteOnly_AndClearingItResets()
        {
            var searchBar = Ui(() => page.FindByName<SearchBar>("searchBar"));
            Ui(() =>
            {
                searchBar.Text = "2";
                ((ISearchBarController)searchBar).OnSearchButtonPressed();
            });
            WaitUntil(() => map.VisibleRoutes().SequenceEqual(new[] { "2" }));
            Assert.True(Ui(() => page.vm.TrolleyBusFiltered && !page.vm.BusFiltered));

            // The next update keeps the search.
            Ui(() => page.UpdateTransport());
            Assert.Equal(new[] { "2" }, map.VisibleRoutes());

            Ui(() => searchBar.Text = "");
            WaitUntil(() => map.VisibleRoutes().Length == 4);
        }

        [Fact]
        public void VehiclePinTap_ShowsDetails_AndThePanelOpensTransportInfo()
        {
            Ui(() => map.SendPinClicked(VehiclePin("2_101")));

            WaitUntil(() => page.vm.IsShowDetailTransport && page.vm.DetailTransportPhoto.EndsWith("bus1234.jpg"));
            Assert.Equal(("5", "1234"), Ui(() => (page.vm.DetailTransportTitle, page.vm.DetailTransportSubtitle)));

            var panel = Ui(() => page.FindByName<Border>("detailsPanel"));
            Ui(() => ((TapGestureRecognizer)panel.GestureRecognizers[0]).Command.Execute(null));
            var info = Ui(() => ((NavigationPage)phone.MainPage.Children[0]).CurrentPage as TransportInfoPage);
            Assert.Equal(("Маршрут 5", "Автобус 1234"), (info.ViewModels.Route, info.ViewModels.TransportNumber));
            Assert.True(info.ViewModels.IsWifi && info.ViewModels.IsHeater && !info.ViewModels.IsDouble && !info.ViewModels.IsNoFeatures);

            Ui(() => map.SendMapClicked(new Position(45, 39)));
            Assert.False(Ui(() => page.vm.IsShowDetailTransport));
        }

        [Fact]
        public void NearestButton_CentresOnTheNearestVisibleVehicle()
        {
            Click("busFilter");
            WaitUntil(() => map.VisibleRoutes().SequenceEqual(new[] { "2", "4" }));

            Click("nearButton");

            WaitUntil(() => page.vm.DetailTransportSubtitle == "2001");
            Assert.Equal(new Position(45.03, 38.98), Ui(() => map.VisibleRegion.Center));
        }

        [Fact]
        public void NearestVehicle_WithoutLocationPermission_IsTheFirstVisible()
        {
            phone.Device.Location = new Location(45.0231, 38.9951);
            Click("busFilter");
            WaitUntil(() => map.VisibleRoutes().SequenceEqual(new[] { "2", "4" }));

            Assert.Equal("3002", Ui(() => page.vm.NearVisiblePin()).TransportNumber);
            Host.Device.PermissionAnswer = PermissionStatus.Denied;
            try
            {
                Assert.Equal("2001", Ui(() => page.vm.NearVisiblePin()).TransportNumber);
            }
            finally
            {
                Host.Device.PermissionAnswer = PermissionStatus.Granted;
            }
        }

        [Fact]
        public void StopPinTap_OpensTheTimetableModally_AndCloseReturns()
        {
            Ui(() => map.SendPinClicked(map.Pins.First(p => p.Label == "Улица Ленина")));

            WaitUntil(() => page.Navigation.ModalStack.Count == 1);
            var details = Ui(() => (StationDetailsPage)page.Navigation.ModalStack[0]);
            Assert.Equal("Улица Ленина", Ui(() => details.Title));
            WaitUntil(() => ((ViewModels.StationDetailsViewModel)details.BindingContext).Schedule?.Count == 2);

            Ui(() => details.FindByName<Button>("btnCloseModal").SendClicked());
            WaitUntil(() => page.Navigation.ModalStack.Count == 0);
        }

        [Fact]
        public void OnChangeRoute_SearchesTheRouteAndDrawsItsPath()
        {
            Ui(() => page.OnChangeRoute(new Route("2", "icontroley.png", "Троллейбус", 2, TransportType.TrolleyBus)));

            WaitUntil(() => map.Polylines.Count == 2 && map.VisibleRoutes().SequenceEqual(new[] { "2" }));
            Assert.Equal(5, Ui(() => map.Polylines[0].Positions.Count));
            Assert.Equal(Constants.TrollBusColor, Ui(() => map.Polylines[0].StrokeColor));
            Assert.Equal("2", Ui(() => page.FindByName<SearchBar>("searchBar").Text));
        }
    }
}
