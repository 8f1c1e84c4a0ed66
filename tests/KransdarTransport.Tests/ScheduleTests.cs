/*
 * Drives the schedule tab of a started app. Open makes the tab current and waits for its stops,
 * Item builds a stop's list cell from the page's template, and Tap runs a view's first tap command
 * as a tap would. The tests cover stop order by distance and favourites, the text filter, the
 * timetable a stop opens and refreshing with the feed offline.
 */
using KransdarTransport.Custom;
using KransdarTransport.Models;
using KransdarTransport.ViewModels;
using KransdarTransport.Views;
using Xunit;
using static KransdarTransport.Tests.TestPhone;

namespace KransdarTransport.Tests
{
    /// <summary>
    /// The schedule tab (StationPage) and a stop's timetable (StationDetailsPage) in the started app.
    /// </summary>
    public class ScheduleTests
    {
        readonly Host.Phone phone = Start();
        readonly StationPage page;

        public ScheduleTests()
        {
            // The page is only captured here; its stops are awaited in Open after the tab is made
            // current.
            page = phone.StationPage();
        }

        void Open()
        {
            Ui(() => phone.MainPage.CurrentPage = phone.MainPage.Children[2]);
            WaitUntil(() => page.vm.Stations?.Count > 0);
        }

        string[] Names() => Ui(() => page.vm.Stations.Select(s => s.Name).ToArray());

        /// <summary>
        /// The list item for the stop, made from the page's own template.
        /// </summary>
        Grid Item(Station station) => Ui(() =>
        {
            var list = page.FindByName<CollectionView>("scheduleList");
            var item = (Grid)list.ItemTemplate.CreateContent();
            item.BindingContext = station;
            // The cell is parented to the list, as a shown item would be.
            item.Parent = list;
            return item;
        });

        static void Tap(View view) => Ui(() =>
        {
            // The first recognizer must be a tap gesture; running its Command with its
            // CommandParameter does what a tap on the view does.
            var tap = (TapGestureRecognizer)view.GestureRecognizers[0];
            tap.Command.Execute(tap.CommandParameter);
        });

        [Fact]
        public void Stops_NearbyByDistance_FavouriteFirst()
        {
            Open();
            Assert.Equal("Театральная площадь", Names()[0]);
            Assert.Equal("Сквер Жукова", Names()[^1]);
            var distances = Ui(() => page.vm.Stations.Select(s => s.Distance).ToArray());
            // The list must already be in ascending order of distance.
            Assert.Equal(distances.OrderBy(d => d), distances);

            var square = Ui(() => page.vm.Stations.Single(s => s.Name == "Сквер Жукова"));
            // The image in a stop's cell is the favourite toggle; tapping it on the farthest stop
            // moves that stop to the top.
            Tap(Item(square).Children.OfType<Image>().Single());

            Assert.True(Ui(() => square.IsFavorites));
            Assert.Equal("Сквер Жукова", Names()[0]);
        }

        [Fact]
        public void Stops_WithoutLocation_AreAllListedFavouritesFirst()
        {
            // Host.Device is reached statically, so the denial is undone in finally for the tests
            // that follow.
            Host.Device.PermissionAnswer = PermissionStatus.Denied;
            try
            {
                // Setting this preference before the tab loads marks stop 1006 as a favourite.
                // Without a location every stop is listed, with the favourite first and no
                // distances shown.
                Preferences.Set("StationFavorites_1006", true);
                Open();
                Assert.Equal(new[] { "Улица Головатого", "Театральная площадь", "Театральная площадь", "Улица Ленина" }, Names().Take(4));
                Assert.All(Ui(() => page.vm.Stations), s => Assert.False(s.IsVisibleDistance));
            }
            finally
            {
                Host.Device.PermissionAnswer = PermissionStatus.Granted;
            }
        }

        [Fact]
        public void Stops_WithLocationOff_ClearingTheFilterListsThemAllAgain()
        {
            // With location off on this phone, filtering and then clearing must still bring back
            // the full list.
            phone.Device.IsEnabled = false;
            Open();
            var all = Names();
            var searchBar = Ui(() => page.FindByName<CustomSearchBar>("searchBar"));

            Ui(() => searchBar.Text = "ули");
            Assert.Equal(3, Names().Length);
            Ui(() => searchBar.Text = "");
            WaitUntil(() => Names().SequenceEqual(all));
        }

        [Fact]
        public void Filter_StartsAtTwoLetters_AndClearingRestoresTheList()
        {
            Open();
            var all = Names();
            var searchBar = Ui(() => page.FindByName<CustomSearchBar>("searchBar"));

            Ui(() => searchBar.Text = "у");
            // A single letter does not filter. Three letters match regardless of case and leave
            // three stops.
            Assert.Equal(all, Names());
            Ui(() => searchBar.Text = "ули");
            Assert.Equal(new[] { "Улица Ленина", "Улица Северная", "Улица Головатого" }, Names());
            Ui(() => searchBar.Text = "");
            WaitUntil(() => Names().SequenceEqual(all));
        }

        [Fact]
        public void StopTap_ShowsTheTimetable_TickingRefreshingAndShownOnTheMap()
        {
            Open();
            var station = Ui(() => page.vm.Stations.Single(s => s.Id == "1001"));
            // Tapping the whole cell of stop 1001 pushes its timetable onto the schedule tab's
            // stack.
            Tap(Item(station));

            var navigation = (NavigationPage)phone.MainPage.Children[2];
            WaitUntil(() => navigation.CurrentPage is StationDetailsPage);
            var details = Ui(() => (StationDetailsPage)navigation.CurrentPage);
            var vm = Ui(() => (StationDetailsViewModel)details.BindingContext);
            WaitUntil(() => vm.Schedule != null);
            Assert.Equal(new[] { "5", "10а", "2" }, vm.Schedule.Select(g => g.RouteNumber));
            // On this pushed page the close button stays hidden.
            Assert.False(Ui(() => details.FindByName<Button>("btnCloseModal").IsVisible));

            var near = vm.Schedule[0].NearTime;
            // The nearest time must drop within 5 seconds, which shows that it counts down.
            WaitUntil(() => vm.Schedule[0].NearTime < near, 5);

            var loaded = vm.Schedule;
            Ui(() => vm.RefreshCommand.Execute(null));
            // Refresh replaces the Schedule list and then clears IsRefresh.
            WaitUntil(() => vm.Schedule != loaded && !vm.IsRefresh);

            // The first toolbar item switches to the map tab and centres the map on the stop.
            Ui(() => ((IMenuItemController)details.ToolbarItems[0]).Activate());
            WaitUntil(() => phone.MainPage.CurrentPage == phone.MainPage.Children[0]);
            Assert.Equal(station.Position, Ui(() => phone.MapPage().FindByName<CustomMap>("map").VisibleRegion.Center));

            // Back on the schedule tab the nearest time ticks on.
            Ui(() => phone.MainPage.CurrentPage = navigation);
            // After 1.5 seconds back on the tab, a new baseline is read; the countdown must then
            // drop again within 3 seconds.
            Thread.Sleep(1500);
            near = Ui(() => vm.Schedule[0].NearTime);
            WaitUntil(() => vm.Schedule[0].NearTime < near, 3);
        }

        [Fact]
        public void Refresh_WithoutNetwork_StopsTheSpinner()
        {
            Open();
            Tap(Item(Ui(() => page.vm.Stations.Single(s => s.Id == "1001"))));
            var navigation = (NavigationPage)phone.MainPage.Children[2];
            WaitUntil(() => navigation.CurrentPage is StationDetailsPage);
            var vm = Ui(() => (StationDetailsViewModel)navigation.CurrentPage.BindingContext);
            WaitUntil(() => vm.Schedule != null);
            // The feed goes offline only after the timetable has loaded, so only the refreshes
            // meet the failure.
            phone.Feed.Offline = true;

            Ui(() => vm.RefreshCommand.Execute(null));
            WaitUntil(() => !vm.IsRefresh);

            // Clearing the station cache makes the stops refresh ask the feed for stops.txt again.
            // The request count shows that it did, and no HttpRequestException may reach the
            // loop's errors.
            Common.Settings.StationCache = null;
            var asked = phone.Feed.Requests.Count(r => r.EndsWith("stops.txt"));
            Ui(() => page.vm.RefreshCommand.Execute(null));
            WaitUntil(() => phone.Feed.Requests.Count(r => r.EndsWith("stops.txt")) > asked && !page.vm.IsRefresh);
            Assert.DoesNotContain(Host.Phone.Loop.Errors, e => e is HttpRequestException);
        }
    }
}
