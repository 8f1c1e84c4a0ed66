/*
 * Exposes one vehicle's details for display. The feature flags and cover photo come from Info, and
 * the route label and vehicle number come from RouteInfo. Each flag is false when Info is null, so
 * IsNoFeatures is then true.
 */
using KransdarTransport.Models;

namespace KransdarTransport.ViewModels;

public class TransportInfoViewModel : BaseViewModel
{
    private TransportInfoModel _info;

    private TransportInfo _routeInfo;

    public string CoverPhoto
    {
        get
        {
            // Falls back to the fixed placeholder image when there is no info, or when its photo
            // is null or empty.
            if (!string.IsNullOrEmpty(_info?.Photo)) return _info.Photo;
            return
                "https://images.example/noimage_wide.png?alt=media&token=YOUR_TOKEN_HERE";
        }
    }

    /// <summary>
    /// Unlike the flags, Route and TransportNumber read RouteInfo with no null check, so RouteInfo
    /// must be set before they are read.
    /// </summary>
    public string Route => "Маршрут " + _routeInfo.Number;

    public string TransportNumber => _routeInfo.TypeText + " " + _routeInfo.TransportNumber;
    
    public bool IsWifi => _info is not null && _info.IsWifi;
    
    public bool IsConditioner => _info is not null && _info.IsConditioner;
    
    public bool IsDouble => _info is not null && _info.IsDouble;
    
    public bool IsHeater => _info is not null && _info.IsHeater;
    
    public bool IsLowEnter => _info is not null && _info.IsLowEnter;
    
    public bool IsNoFeatures => !IsWifi && !IsConditioner && !IsDouble && !IsHeater && !IsLowEnter;

    public TransportInfoModel Info
    {
        get => _info;

        set { SetProperty(ref _info, value); }
    }

    public TransportInfo RouteInfo
    {
        get => _routeInfo;

        set { SetProperty(ref _routeInfo, value); }
    }

    public TransportInfoViewModel()
    {
    }

    public TransportInfoViewModel(TransportInfoModel model, TransportInfo info)
    {
        Info = model;
        RouteInfo = info;
        // The two derived labels read RouteInfo, so their change is raised explicitly once it is
        // set. CoverPhoto and the flags get no such notification here.
        OnPropertyChanged(nameof(Route));
        OnPropertyChanged(nameof(TransportNumber));
    }
}
