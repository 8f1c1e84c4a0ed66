/*
 * Represents one route tile, showing the route's group, number, icon and end stops and handling
 * taps and favorite toggling. Toggling edits the saved favorites list and writes it back to
 * settings, flips the flag, and broadcasts UpdateFavoritesMessage so list view models can follow.
 * A tap broadcasts ShowRouteMessage with the route.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using Torrador.Models;
using KransdarTransport.Models;

namespace KransdarTransport.ViewModels;

public class TransportTileViewModel : BaseViewModel
{
    private string _startStation = string.Empty;
    private string _endStation = string.Empty;

    private bool _isFavorite;

    private readonly FavoriteTransportModel favoriteModel;

    public Route Route { get; }

    public ICommand OnTap { get; }
    public ICommand OnFavoriteCommand { get; }

    public FavoriteTransportModel FavoriteModel => favoriteModel;

    /// <summary>
    /// These setters, like IsFavorite's, raise no change notification. Only OnFavorite raises one,
    /// and only for IsFavorite.
    /// </summary>
    public string StartStation
    {
        get => _startStation;
        set => _startStation = value;
    }

    public string EndStation
    {
        get => _endStation;
        set => _endStation = value;
    }

    public bool IsFavorite
    {
        get => _isFavorite;
        set => _isFavorite = value;
    }

    public string FavoriteIcon
    {
        get => _isFavorite ? "favorite" : "unfavorite";
    }

    public string GroupName => Route.GroupName;

    public string Number => "Маршрут " + Route.NumberString;

    public string Img => Route.Icon;

    public TransportTileViewModel(Route item, bool isFavorite, string startStation, string endStation)
    {
        Route = item;

        OnTap = new Command(Tap);
        OnFavoriteCommand = new Command(OnFavorite);
        favoriteModel = new FavoriteTransportModel(item);
        _isFavorite = isFavorite;
        StartStation = startStation;
        EndStation = endStation;
    }

    private void OnFavorite(object obj)
    {
        var list = Common.Settings.FavoritesTransport;
        if (_isFavorite)
        {
            // Removal matches by number and transport type, not by reference, so an equal entry
            // held as a different instance is still found.
            var itemForDelete = list.Find(x => x.Number == favoriteModel.Number && x.TypeOfTransport == favoriteModel.TypeOfTransport);
            if (itemForDelete != null)
                list.Remove(itemForDelete);
        }
        else
        {

            list.Add(favoriteModel);
        }
        // The edited list is assigned back so the settings setter receives it.
        Common.Settings.FavoritesTransport = list;
        // The flag is flipped before the message is sent, because handlers read IsFavorite from
        // this tile.
        _isFavorite = !_isFavorite;
        OnPropertyChanged(nameof(IsFavorite));
        WeakReferenceMessenger.Default.Send(new UpdateFavoritesMessage(this));
    }

    private void Tap(object obj)
    {
        if (Route != null)
        {
            Constants.AnalyticsService.TrackEvent("Filter transport " + Route.NumberString);
            WeakReferenceMessenger.Default.Send(new ShowRouteMessage(Route));
        }
    }
}
