/*
 * Exercises the routes tab of a started app. The constructor waits for the map's 14 vehicle pins
 * and then for the tab's four tiles, and each test finds tiles by number through Tile. The tests
 * check tile contents, that favourite toggles reach Settings.FavoritesTransport and the map's
 * favourites filter, the favourites-only switch, and that a tap moves to the map.
 */
using KransdarTransport.Common;
using KransdarTransport.Custom;
using KransdarTransport.Models;
using KransdarTransport.ViewModels;
using KransdarTransport.Views;
using Xunit;
using static KransdarTransport.Tests.TestPhone;

namespace KransdarTransport.Tests
{
    /// <summary>
    /// The routes tab (TransportListPage) in the started app.
    /// </summary>
    public class RoutesTests
    {
        readonly Host.Phone phone = Start();
        readonly TransportListPage page;
        readonly CustomMap map;

        public RoutesTests()
        {
            map = Ui(() => phone.MapPage().FindByName<CustomMap>("map"));
            // The map's vehicles are waited for first, because two tests count which of them stay
            // visible.
            WaitUntil(() => map.Pins.Count(p => p.Tag != null) == 14);
            page = phone.RoutesPage();
            Ui(() => phone.MainPage.CurrentPage = page);
            WaitUntil(() => page.vm.Groups?.Count == 4);
        }

        /// <summary>
        /// Single throws unless exactly one tile carries the label, so each lookup also checks that
        /// the label is unique.
        /// </summary>
        TransportTileViewModel Tile(string number) => Ui(() => page.vm.Groups.Single(t => t.Number == "Маршрут " + number));

        string[] Tiles() => Ui(() => page.vm.Groups.Select(t => t.Number).ToArray());

        [Fact]
        public void Tiles_ShowTheFeedsRoutesWithStartAndEndStops()
        {
            Assert.Equal("Маршруты", page.Title);
            var five = Tile("5");
            Assert.Equal(("Автобус", "Театральная площадь", "Кубанский университет"), (five.GroupName, five.StartStation, five.EndStation));
            Assert.Equal(("Театральная площадь", "Улица Северная"), (Tile("10а").StartStation, Tile("10а").EndStation));
            Assert.Equal(("Троллейбус", "icontroley.png"), (Tile("2").GroupName, Tile("2").Img));
        }

        [Fact]
        public void FavoriteToggle_IsSaved_AndTheMapsFavouritesFilterFollows()
        {
            var mapPage = phone.MapPage();
            Ui(() => mapPage.FindByName<Button>("favoriteFilter").SendClicked());
            // With the filter on and no favourite yet, no vehicle stays visible.
            WaitUntil(() => map.VisibleRoutes().Length == 0);

            Ui(() => Tile("4").OnFavoriteCommand.Execute(null));

            Assert.True(Tile("4").IsFavorite);
            // The toggle is stored together with its transport type, so route 4 is kept as a tram.
            Assert.Contains(Settings.FavoritesTransport, f => f.Number == "4" && f.TypeOfTransport == TransportType.Tram);
            WaitUntil(() => map.VisibleRoutes().SequenceEqual(new[] { "4" }));
        }

        [Fact]
        public void FavouritesOnly_ShowsTheFavourites_AndDropsAnUnfavouritedTile()
        {
            Ui(() => Tile("5").OnFavoriteCommand.Execute(null));
            Ui(() => Tile("2").OnFavoriteCommand.Execute(null));

            Ui(() => page.FindByName<Switch>("favoriteSwitch").IsToggled = true);
            Assert.Equal(new[] { "Маршрут 5", "Маршрут 2" }, Tiles());

            Ui(() => Tile("5").OnFavoriteCommand.Execute(null));
            // Unfavouriting a tile while the switch is on drops it from the list shortly
            // afterwards, so the result is awaited.
            WaitUntil(() => Tiles().SequenceEqual(new[] { "Маршрут 2" }));
            Assert.DoesNotContain(Settings.FavoritesTransport, f => f.Number == "5");

            Ui(() => page.FindByName<Switch>("favoriteSwitch").IsToggled = false);
            Assert.Equal(4, Tiles().Length);
        }

        [Fact]
        public void TileTap_SwitchesToTheMapAndShowsThatRouteWithItsPath()
        {
            Ui(() => Tile("5").OnTap.Execute(null));

            // The tap switches to the map tab and filters it to route 5. It draws two polylines,
            // the first in the bus colour, and sets the search bar to the route number.
            WaitUntil(() => phone.MainPage.CurrentPage == phone.MainPage.Children[0]);
            WaitUntil(() => map.VisibleRoutes().SequenceEqual(new[] { "5" }) && map.Polylines.Count == 2);
            Assert.Equal(Constants.BusColor, Ui(() => map.Polylines[0].StrokeColor));
            Assert.Equal("5", Ui(() => phone.MapPage().FindByName<SearchBar>("searchBar").Text));
        }
    }
}
