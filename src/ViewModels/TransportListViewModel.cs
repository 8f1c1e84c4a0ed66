/*
 * Builds the transport tile list and keeps it in step with favorites. AddTiles loads routes
 * through the API and turns each distinct route into a TransportTileViewModel kept in _groupsOrig.
 * FilterTiles then copies either all tiles or only the favorites into the bound Groups collection.
 * A favorites message sent by a toggled tile updates the matching entries in _groupsOrig on the
 * main thread. In favorite mode, the same message also removes an unfavorited tile from Groups.
 * Until AddTiles has built tiles, both FilterTiles and the message handler do nothing.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Messaging;
using Torrador.Models;
using KransdarTransport.Common;
using KransdarTransport.Helpers;
using KransdarTransport.Models;

namespace KransdarTransport.ViewModels;

public class TransportListViewModel : BaseViewModel
{
    private const string NotFound = "не найдено";
    private bool _isFavoriteMode;

    private List<TransportTileViewModel> _groupsOrig;

    private ObservableCollection<TransportTileViewModel> _groups;

    public bool IsFavoriteMode
    {
        get { return _isFavoriteMode; }
        set { SetProperty(ref _isFavoriteMode, value); }
    }

    public ObservableCollection<TransportTileViewModel> Groups
    {
        get => _groups;
        set => SetProperty(ref _groups, value);
    }

    public TransportListViewModel()
    {
        // The handler is registered against this instance through the weak-reference messenger.
        // The message's Value is the tile that was toggled.
        WeakReferenceMessenger.Default.Register<UpdateFavoritesMessage>(this, (r, m) =>
        {
            if (_groupsOrig is not null)
            {
                MainThread.BeginInvokeOnMainThread(() =>

                {
                    foreach (TransportTileViewModel item in _groupsOrig)
                    {
                        // update orig collect for future filter
                        if (item.Number == m.Value.Number && item.GroupName == CommonHelper.TypeToText(m.Value.Route.Type))
                        {
                            // Only removal in favorite mode touches Groups. A tile favorited while
                            // favorite mode is on appears there only on the next FilterTiles.
                            item.IsFavorite = m.Value.IsFavorite;
                            // update bindable collections and UI
                            if (IsFavoriteMode && !item.IsFavorite && Groups.Any(itm =>
                                    itm.Number == item.Number && itm.GroupName == item.Route.GroupName))
                            {  // remove from favorite list
                                Groups.Remove(Groups.FirstOrDefault(itm =>
                                    itm.Number == item.Number && itm.GroupName == item.Route.GroupName));
                                OnPropertyChanged(nameof(Groups));
                            }
                        }
                    }
                });
            }
        });
    }

    public async Task AddTiles()
    {
        IsBusy = true;
        await API.LoadRoutes();
        if (API.TransportRoutes != null)
        {
            // Tiles are built only while Groups is null or empty, so later calls reload routes but
            // keep the existing tiles. An empty favorites view also counts as empty and triggers a
            // rebuild.
            if (Groups == null || Groups?.Count == 0)
            {
                IsBusy = true;
                // Routes are grouped by GroupName. Within a group, entries with the same icon and
                // number string collapse to the first one, so two entries with equal Icon and
                // NumberString "5" give a single tile.
                var routeGroup = API.TransportRoutes
                    .GroupBy(x => x.GroupName)
                    .Select(g => new RouteGroup(g.Key,
                        g.DistinctBy(m => (m.Icon, m.NumberString))
                            .ToList()))
                    .ToList();
                var records = new List<TransportTileViewModel>();
                foreach (var group in routeGroup)
                {
                    foreach (var item in group)
                    {
                        if (item is not null)
                        {
                            // The favorite state comes from saved settings at build time; later
                            // toggles arrive through the message.
                            bool isFavorite = Common.Settings.IsFavorite(new FavoriteTransportModel(item));
                            RouteModel foundRoute = null;
                            if (API.SplitRoutesList != null && !string.IsNullOrEmpty(item.NumberString))
                            {
                                // Start and end stops come from the first split route with the
                                // same number and type, direction "a-b" and a non-empty
                                // StreetToStreet. When there is none, both fall back to NotFound.
                                foundRoute = API.SplitRoutesList.FirstOrDefault(a =>
                                a != null && a.Number == item.NumberString && a.Type == item.Type && a.Direction == "a-b" && !string.IsNullOrEmpty(a.StreetToStreet));
                            }
                            TransportTileViewModel model;
                            if (foundRoute != null)
                            {
                                model = new TransportTileViewModel(item, isFavorite, foundRoute.StartStop,
                                    foundRoute.EndStop);
                            }
                            else
                            {
                                model = new TransportTileViewModel(item, isFavorite, NotFound, NotFound);
                            }

                            records.Add(model);
                        }
                    }
                }

                // This is assigned before filtering so that FilterTiles and the favorites handler
                // see the new tiles.
                _groupsOrig = records; // save original collection
                FilterTiles(IsFavoriteMode); // filter elemnts
                IsBusy = false;
            }
        }

        IsBusy = false;
    }

    /// <param name="filterFaforited">true - show only faforited</param>
    public void FilterTiles(bool filterFaforited)
    {
        IsFavoriteMode = filterFaforited;
        // With no tiles yet, Groups keeps its current value, although IsFavoriteMode still
        // changes.
        if (_groupsOrig is not null && _groupsOrig.Count > 0)
        {
            if (IsFavoriteMode)
            {
                // A new collection is made each time, but the tile objects are shared with
                // _groupsOrig, so their favorite flags stay the same in both.
                Groups = new ObservableCollection<TransportTileViewModel>(_groupsOrig.Where(a => a.IsFavorite));
            }
            else
            {
                Groups = new ObservableCollection<TransportTileViewModel>(_groupsOrig);
            }
        }
    }
}
