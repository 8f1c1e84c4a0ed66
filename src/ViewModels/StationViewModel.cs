/*
 * Drives the station list. Init loads every station from the API into _fullStations, then Sort
 * decides what Stations shows. If location permission is already granted, Sort keeps stations not
 * named "Unknow" whose DistanceForMe is under 20, with favorites first and then nearest. Without
 * permission, or on any location failure, it shows the full list with favorites first. Filter text
 * of two or more characters searches the full list by name, and clearing the text reruns Sort.
 * OnAppearing keeps calling Init until one call completes without throwing.
 */
using System.Windows.Input;
using KransdarTransport.Models;
using KransdarTransport.Views;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices.Sensors;

namespace KransdarTransport.ViewModels;

public class StationViewModel : BaseViewModel
{
    private List<Station> _fullStations;
    private List<Station> _stations;

    private bool _isShowOneWarning;
    private bool _isRefresh;

    public List<Station> Stations
    {
        get => _stations;
        set => SetProperty(ref _stations, value);
    }

    public bool IsRefresh
    {
        get => _isRefresh;
        set => SetProperty(ref _isRefresh, value);
    }

    public ICommand FavoriteCommand { get; }

    public ICommand OnFilterStationsCommand { get; }

    private INavigation _navigation { get; set; }

    public ICommand RefreshCommand { get; set; }

    public ICommand StationTapCommand { get; set; }    
    private bool _isFirstLoad = true;

    public StationViewModel(INavigation navigation)
    {
        _navigation = navigation;
        OnFilterStationsCommand = new Command<string>(OnFilterStations);
        FavoriteCommand = new Command<Station>(OnFavorite);
        // Init runs on a thread-pool thread here, which is why Sort and ShowAllStations set
        // Stations through MainThread.
        RefreshCommand = new Command(() => Task.Run(Init));
        StationTapCommand = new Command<Station>(OnStationTap);
    }

    private async void OnStationTap(Station station)
    {
        if (station != null)
            await _navigation.PushAsync(new StationDetailsPage(station, isModal: false));
    }

    internal async Task OnAppearing()
    {
        if (_isFirstLoad)
        {
            await Init();
            _isFirstLoad = false;
        }
    }

    private void OnFavorite(Station station)
    {
        if (station != null)
            station.IsFavorites = !station.IsFavorites;
        // Reorders the list currently shown, not the full list, so an active name filter or
        // distance cut is kept: favorites first, then ascending Distance.
        Stations = Stations.OrderByDescending(o => o.IsFavorites).ThenBy(d => d.Distance).ToList();
    }

    private async void OnFilterStations(string text)
    {
        if (_fullStations is not null)
        {
            // A single character leaves the previous list in place, so "a" changes nothing while
            // "ab" filters. Matching is a lowercase substring test over the full list and ignores
            // distance. Whitespace-only text of length two or more, such as two spaces, is checked
            // here first, so it filters by that text instead of reaching Sort.
            if (text?.Length >= 2)
            {
                var filter = text.ToLower();
                Stations = _fullStations.Where(x => x.Name.ToLower().Contains(filter)).ToList();
            }
            else if (string.IsNullOrWhiteSpace(text))
            {
                await Sort();
            }
        }
        else
        {
            // _fullStations stays null until Init's API call returns, so filter input before then
            // is only tracked.
            Constants.AnalyticsService.TrackEvent("OnFilterStations _fullStations is null");
        }
    }
    public async Task Init()
    {
        IsRefresh = true;
        try
        {
            _fullStations = await API.LoadStation();
            await Sort();
        }
        catch (Exception ex)
        {
            // Reported and passed on, so a failed first load is still retried on the next
            // appearance.
            Constants.AnalyticsService.ReportError(ex);
            throw;
        }
        finally
        {
            IsRefresh = false;
        }
    }

    private async Task Sort()
    {
        // This only checks the status and does not ask for permission, so without an earlier grant
        // the full list is shown.
        var permission = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
        if (permission == PermissionStatus.Granted)
        {
            try
            {

                var myPosition = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium,
                    TimeSpan.FromSeconds(5)));
                // The query is deferred: the name check and DistanceForMe run when ToList executes
                // in the main-thread callback, not at this line.
                var nearStops = _fullStations.Where(s => s.Name != "Unknow" && s.DistanceForMe(myPosition) < 20);
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    Stations = nearStops
                        .OrderByDescending(o => o.IsFavorites)
                        .ThenBy(d => d.Distance)
                        .ToList();
                });
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                Constants.AnalyticsService.ReportError(fnsEx);
                // Handle not supported on device exception
                ShowAllStations();
            }
            catch (FeatureNotEnabledException fneEx)
            {
                // The alert is shown at most once per view model; the full list is shown every time.
                if (!_isShowOneWarning)
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        _isShowOneWarning = true;
                        await Application.Current.MainPage.DisplayAlert("Геолокация выключена",
                            "Чтобы отобразить дистанцию до остановок включите геолокацию на устройстве", "Ок");
                    });
                }
                // Handle not enabled on device exception
                ShowAllStations();
                Constants.AnalyticsService.ReportError(fneEx);
            }
            catch (PermissionException pEx)
            {
                Constants.AnalyticsService.ReportError(pEx);
                // Handle permission exception
                ShowAllStations();
            }
            catch (Exception ex)
            {       
                Constants.AnalyticsService.ReportError(ex);
                // Unable to get location
                ShowAllStations();
            }
        }
        else
        {
            ShowAllStations();
        }
    }

    /// <summary>
    /// This skips both the distance cut and the "Unknow" exclusion, so every station is shown. The
    /// sort is stable, so favorites come first and the API order is kept otherwise.
    /// </summary>
    private void ShowAllStations()
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            Stations = _fullStations
                .OrderByDescending(o => o.IsFavorites)
                .ToList();
        });
    }
}
