/*
 * Runs the map tab: a MapViewModel holds the data, API supplies live vehicles every tick, stations
 * arrive as pins, and a chosen route is drawn as polylines. Pin taps are matched first to vehicles
 * by tag, then to stations by position. MainPage drives it through OnChangeRoute, OnShowStation
 * and isSearch.
 */
using CommunityToolkit.Mvvm.Messaging;
using KransdarTransport.Common;
using KransdarTransport.Models;
using KransdarTransport.Services;
using KransdarTransport.ViewModels;
using Maui.GoogleMaps;
using Torrador.Models;

namespace KransdarTransport.Views;

public partial class MapPage : ContentPage
{
    /// <summary>
    /// How often the live feed is read again.
    /// </summary>
    private static readonly TimeSpan UpdateInterval = TimeSpan.FromSeconds(10);

    public MapViewModel vm;

    /// <summary>
    /// Set by MainPage before it switches to this tab for a route, so the search it starts is kept
    /// when the page appears.
    /// </summary>
    public bool isSearch;

    public MapPage()
    {
        InitializeComponent();
        // The view model gets the page's pin-adding and path-clearing callbacks because only the
        // page can reach the map control.
        vm = new MapViewModel(OnLoadStationComplete, ClearPath);
        BindingContext = vm;

        // Enabling the location layer is posted to the main thread because the message can be sent
        // from any thread.
        WeakReferenceMessenger.Default.Register<LocationGrantedPermission>(this, (r, m) =>
        {
            MainThread.BeginInvokeOnMainThread(() => map.MyLocationEnabled = true);
        });

        // The first update runs at once, then one every UpdateInterval.
        _ = UpdateTransport();
        Device.StartTimer(UpdateInterval, () =>
        {
            _ = UpdateTransport();
            return true;
        });
        _ = vm.LoadStation();
    }

    /// <summary>
    /// The whole vehicle list is replaced before the pins are rebuilt from it. OnTimeUpdateEnd runs
    /// last, and only when it has been set.
    /// </summary>
    internal async Task UpdateTransport()
    {
        vm.AllTransport = await API.LoadTransport();
        await vm.UpdatePins();
        vm.OnTimeUpdateEnd?.Invoke();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any other way onto the map drops the route search and its path.
        if (!isSearch && !string.IsNullOrEmpty(searchBar.Text))
            searchBar.Text = string.Empty;
        // The flag is reset on every appearance, so a route search survives only the first
        // appearance after MainPage sets it.
        isSearch = false;
    }

    public void OnChangeRoute(Route route)
    {
        // The bar shows the route number, the same number is searched, and the path is drawn
        // without being awaited.
        searchBar.Text = route.NumberString;
        vm.SearchCommand.Execute(route.NumberString);
        _ = DrawPath(route);
    }

    public void OnShowStation(Station station)
    {
        map.MoveToRegion(MapSpan.FromCenterAndRadius(station.Position, Distance.FromMeters(300)));
    }

    private async Task DrawPath(Route route)
    {
        // The old path is removed before loading, so a route with no path data leaves no polylines
        // at all.
        ClearPath();
        var paths = await API.LoadPath(vm.GetRequestUrl(route.Type, route.NumberString));
        if (paths == null)
            return;

        var color = route.Type switch
        {
            TransportType.Bus => Constants.BusColor,
            TransportType.TrolleyBus => Constants.TrollBusColor,
            _ => Constants.TramColor
        };
        foreach (var line in paths.SelectMany(p => p.PathList))
        {
            var polyline = new Polyline { StrokeColor = color, StrokeWidth = 5 };
            // A route may hold several encoded lines, and each becomes its own polyline. A line
            // that decodes to null yields an empty polyline.
            foreach (var position in MapUtility.DecodePolyline(line) ?? new List<Position>())
                polyline.Positions.Add(position);
            map.Polylines.Add(polyline);
        }
    }

    private void ClearPath()
    {
        map.Polylines.Clear();
    }

    private void OnLoadStationComplete()
    {
        foreach (var station in vm.Stations)
            map.Pins.Add(station);
    }

    /// <summary>
    /// Only an emptied bar acts here: the vehicle filter resets and any drawn path is removed.
    /// </summary>
    private void OnSearchTextChanged(object sender, TextChangedEventArgs e)
    {
        if (string.IsNullOrEmpty(e.NewTextValue))
        {
            vm.ResetSearch();
            ClearPath();
        }
    }

    private void OnFilterClicked(object sender, EventArgs e)
    {
        vm.OnFilterByType((TransportType)((Button)sender).CommandParameter);
    }

    private async void OnTrafficClicked(object sender, EventArgs e)
    {
        // The traffic layer is a premium feature.
        if (AdsManager.CheckAdsDisabled())
        {
            map.IsTrafficEnabled = !map.IsTrafficEnabled;
            return;
        }

        await DisplayAlert(MessageConstants.TrafficMessageTitle,
            Constants.IsiOS ? MessageConstants.TrafficMessageiOS : MessageConstants.TrafficMessageAndroid, "Ок");
    }

    private async void OnNearClicked(object sender, EventArgs e)
    {
        // Null means no vehicle was found, and the map is then left unchanged.
        var info = await vm.NearVisiblePin();
        if (info == null)
            return;

        map.MoveToRegion(MapSpan.FromCenterAndRadius(info.Position, Distance.FromMeters(500)));
        await ShowTransport(info);
    }

    private async void OnPinClicked(object sender, PinClickedEventArgs e)
    {
        e.Handled = true;

        // A vehicle has a text pin and an image pin, and a tap on either one finds the same
        // vehicle.
        var info = vm.AllTransport?.FirstOrDefault(t => Equals(e.Pin.Tag, t.UniqueTextPinId) || Equals(e.Pin.Tag, t.UniqueImagePinId));
        if (info != null)
        {
            await ShowTransport(info);
            return;
        }

        // A pin that matches no vehicle is looked up among the stations by exact position. If
        // there is no match, the tap does nothing.
        var station = API.AllStations?.FirstOrDefault(s => s.Position == e.Pin.Position);
        if (station != null)
            await Navigation.PushModalAsync(new StationDetailsPage(station, true));
    }

    private void OnMapClicked(object sender, MapClickedEventArgs e)
    {
        vm.ResetDetails();
    }

    private async Task ShowTransport(TransportInfo info)
    {
        // Details show before the slower Firestore lookup. A vehicle with no stored record gets
        // the default photo.
        vm.SelectedTransport = info;
        await vm.ShowDetails(info);
        vm.SelectTransportInfo = await FirestoreService.GetTransportByNumber(info.TransportNumber, info.TypeText);
        vm.DetailTransportPhoto = vm.SelectTransportInfo?.Photo ?? Constants.DefaultImage;
    }
}
