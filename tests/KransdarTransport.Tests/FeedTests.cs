using KransdarTransport.Models;
using KransdarTransport.Services;
using Xunit;
using static KransdarTransport.Tests.TestPhone;

namespace KransdarTransport.Tests
{
    /// <summary>
    /// What API.cs reads from the feed stand-in, as the started app asks it.
    /// </summary>
    public class FeedTests
    {
        readonly Host.Phone phone = TestPhone.Start();

        [Fact]
        public async Task LoadTransport_KeepsVehicleRecordsAndBuildsTheRoutes()
        {
            var vehicles = await API.LoadTransport();

            // Numbers of 100 and more, numbers starting with 0, empty numbers, unknown types and
            // short lines are skipped.
            Assert.Equal(new[] { "1234", "1235", "1240", "2001", "2002", "3001", "3002" }, vehicles.Select(v => v.TransportNumber));
            var first = vehicles[0];
            Assert.Equal((TransportType.Bus, "5", 45.0355, 38.9753, 45f), (first.Type, first.Number, first.Lat, first.Lon, first.Direction));
            Assert.Null(vehicles[1].Direction);
            Assert.Equal(10, vehicles[2].NumberDecimal);

            Assert.Equal(new HashSet<(string, TransportType)> { ("5", TransportType.Bus), ("10а", TransportType.Bus), ("2", TransportType.TrolleyBus), ("4", TransportType.Tram) },
                API.TransportRoutes.Select(r => (r.NumberString, r.Type)).ToHashSet());
        }

        [Fact]
        public void TransportInfo_ParsesTheFeedLineFormat()
        {
            Assert.Equal(TransportType.Unknown, new TransportInfo("2,5,38975300,45035500").Type);
            Assert.Equal(TransportType.Unknown, new TransportInfo("9,5,38975300,45035500,0,10,1,2").Type);
            var tram = new TransportInfo("3,4,38986000,45028000,30,135,301,3001");
            Assert.Equal(("Трамвай", "4", "3001"), (tram.TypeText, tram.Label, tram.Address));
            Assert.NotEqual(tram.UniqueTextPinId, new TransportInfo("3,4,38986000,45028000,30,135,302,3002").UniqueTextPinId);
            Assert.NotEqual(tram.UniqueTextPinId, tram.UniqueImagePinId);
            Assert.Equal(0, new TransportInfo("2,А,38975300,45035500,0,10,1,2").NumberDecimal);
        }

        [Fact]
        public async Task LoadRoutes_ReadsDirectionsAndEndStops()
        {
            // The file as served ends with a newline.
            WaitUntil(() => phone.MapPage().vm.Stations?.Count > 0);
            API.SplitRoutesList.Clear();
            File.AppendAllText(phone.Feed.DataFile("routes.txt"), "\n");

            var routes = await API.LoadRoutes();

            var five = routes.Single(r => r.Number == "5");
            Assert.Equal((TransportType.Bus, "Театральная площадь", "Кубанский университет"), (five.Type, five.StartStop, five.EndStop));
            Assert.Equal(new[] { "a-b", "b-a" }, five.StationsDictionary.Keys);
            Assert.Equal(new[] { "1004", "1003", "1002", "1001" }, five.StationsDictionary["b-a"].StationList);
            Assert.Single(five.PathList);
            // A route without a type takes the type of the route above it.
            Assert.Equal(TransportType.Bus, routes.Single(r => r.Number == "10а").Type);
            Assert.Equal(TransportType.Tram, routes.Single(r => r.Number == "4").Type);
        }

        [Fact]
        public async Task LoadStation_NamesTheEndOfTheRouteAndCachesTheStops()
        {
            var stations = await API.LoadStation();

            // The header line and the stop on no route are hidden; a platform line takes the name
            // of the stop above it.
            Assert.DoesNotContain(stations, s => s.Id == "ID" || s.Id == "1009");
            Assert.Equal("Театральная площадь", stations.Single(s => s.Id == "1008").Name);
            Assert.Equal(45.0355, stations.Single(s => s.Id == "1001").Lat, 4);
            Assert.All(stations, s => Assert.False(string.IsNullOrEmpty(s.Description)));

            var asked = phone.Feed.Requests.Count(r => r.EndsWith("stops.txt"));
            var again = await API.LoadStation();
            Assert.Equal(asked, phone.Feed.Requests.Count(r => r.EndsWith("stops.txt")));
            Assert.Equal(stations.Select(s => s.Id), again.Select(s => s.Id));
        }

        [Fact]
        public async Task LoadSchedule_GroupsDeparturesByRouteInTypeOrder()
        {
            var groups = await API.LoadSchedule("1001");

            Assert.Equal(new[] { ("5", TransportType.Bus), ("10а", TransportType.Bus), ("2", TransportType.TrolleyBus) },
                groups.Select(g => (g.RouteNumber, g.TransportType)));
            Assert.All(groups, g => Assert.True(g.Items.Count > 0 && g.NearTime > TimeSpan.Zero));
            Assert.Equal("Троллейбус", groups[2].Title);
        }

        [Fact]
        public async Task LoadPath_DecodesToTheStopsOfTheRoute()
        {
            var url = new ViewModels.MapViewModel(() => { }, () => { }).GetRequestUrl(TransportType.TrolleyBus, "2");
            var paths = await API.LoadPath(url);

            Assert.Equal(new[] { "a-b", "b-a" }, paths.Select(p => p.Direction));
            var points = MapUtility.DecodePolyline(paths[0].PathList.Single());
            Assert.Equal(5, points.Count);
            Assert.Equal((45.0512, 38.9705), (points[0].Latitude, points[0].Longitude));
            Assert.Equal((45.015, 39.01), (points[4].Latitude, points[4].Longitude));
        }

        [Fact]
        public void DecodePolyline_StopsAtAnIncompletePointAndIgnoresBlankInput()
        {
            Assert.Null(MapUtility.DecodePolyline(" "));
            // "_p~iF~ps|U" is (38.5, -120.2); a lone latitude after it is dropped.
            Assert.Equal(new[] { (38.5, -120.2) }, MapUtility.DecodePolyline("_p~iF~ps|U_ulL").Select(p => (p.Latitude, p.Longitude)));
        }

        [Fact]
        public async Task LoadTraffic_ReadsTheLevel()
        {
            Assert.Equal("4", (await API.LoadTraffic()).Traffic.Region.Level);
        }

        [Fact]
        public async Task LoadNews_AdvancesPageByPage()
        {
            API.pageLoad = 0;

            var first = await API.LoadNews();
            var second = await API.LoadNews();

            Assert.Equal((20, 5), (first.Count, second.Count));
            Assert.Equal("Изменение движения «маршрута 25»", first[0].Title);
            Assert.Equal(2, API.pageLoad);
        }

        [Fact]
        public async Task GetTransportByNumber_FindsTheVehicleByNumberAndType()
        {
            var bus = await FirestoreService.GetTransportByNumber("1234", "Автобус");

            Assert.True(bus.IsWifi && bus.IsLowEnter && !bus.IsDouble);
            Assert.EndsWith("bus1234.jpg", bus.Photo);
            Assert.Null(await FirestoreService.GetTransportByNumber("1234", "Трамвай"));
        }
    }
}
