/*
 * Keeps the map screen's vehicles in AllTransport, with a static copy, and draws each vehicle as a
 * pair of pins: a text pin and a flat image pin that carries the heading. Both pins are stored in
 * PinOnMapDictionary under the vehicle's unique pin ids, so later UpdatePins calls move the
 * existing pins instead of adding new ones. Which pins are visible depends on the
 * ShowTransportType filter list and on LastSearch; while a search is active,
 * UpdateVisibleTransport leaves visibility alone. OnSearch and UpdatePins take turns through the
 * runUpdatePins flag, each polling every 5 ms until it clears. The class also loads station pins
 * once, loads traffic when it is constructed and reapplies the favorites filter when an
 * UpdateFavoritesMessage arrives.
 */
using CommunityToolkit.Mvvm.Messaging;
using Torrador.Models;
using KransdarTransport.Common;
using KransdarTransport.Helpers;
using KransdarTransport.Models;
using KransdarTransport.Views;
using Maui.GoogleMaps;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;
using System.Collections.ObjectModel;

namespace KransdarTransport.ViewModels
{
    public class MapViewModel : BaseViewModel
    {

        /// <summary>
        /// Turn marker shared by OnSearch and UpdatePins: each one waits in 5 ms steps while this
        /// is true, sets it, and clears it when done (UpdatePins does so in its finally block).
        /// </summary>
        private bool runUpdatePins = false;


        /// <summary>
        /// Passed together with SelectedTransport to the TransportInfoViewModel built when the
        /// details page is opened.
        /// </summary>
        public TransportInfoModel SelectTransportInfo;

        public ObservableCollection<Maui.GoogleMaps.Pin> _stations;

        /// <summary>
        /// Z-order counter for vehicle pins. Each text pin gets _zIndex and its image pin gets
        /// _zIndex - 1, then the counter grows by 3. The first vehicle gets 2 and 1 and the next
        /// gets 5 and 4, so a text pin sits above its own image and later vehicles sit above
        /// earlier ones.
        /// </summary>
        private int _zIndex = 2;

        private bool _isShowDetailTransport;

        private string _detailTransportTitle;

        private string _detailTransportSubtitle;

        private Models.Info _trafficInfo;



        /// <summary>
        /// Picture shown in the details panel until DetailTransportPhoto is assigned; ShowDetails
        /// does not change it.
        /// </summary>
        private string _detailTransportPhoto = "https://firebasestorage.googleapis.com/v0/b/<FIREBASE_PROJECT_ID>.appspot.com/o/KrasnodarTransport%2FTram%2Fnoimage_wide.png?alt=media&token=<FIREBASE_STORAGE_TOKEN>";
        public string DetailTransportTitle
        {
            get => _detailTransportTitle;
            set => SetProperty(ref _detailTransportTitle, value);
        }

        public string DetailTransportSubtitle
        {
            get => _detailTransportSubtitle;
            set => SetProperty(ref _detailTransportSubtitle, value);
        }

        public string DetailTransportPhoto
        {
            get => _detailTransportPhoto;
            set => SetProperty(ref _detailTransportPhoto, value);
        }

        public string TrafficLevel
        {
            get
            {
                // Reads Traffic.Region.Level once traffic has been loaded, and "?" until then.
                if (TrafficInfo != null)
                {
                    return TrafficInfo.Traffic.Region.Level;
                }
                return "?";
            }
        }

        public Info TrafficInfo
        {
            get
            {
                return _trafficInfo;
            }
            set
            {
                // Raises a change only for TrafficLevel, the value derived from this field, not
                // for TrafficInfo itself.
                _trafficInfo = value;
                OnPropertyChanged(nameof(TrafficLevel));
            }
        }

        /// <summary>
        /// Default filter: all three vehicle kinds shown, favorites off. ResetSearch and the All
        /// branch of OnFilterByType restore the same set.
        /// </summary>
        private List<TransportType> _showTransportType = new List<TransportType>()
            {
                TransportType.Bus,
                TransportType.Tram,
                TransportType.TrolleyBus,
            };
        public List<TransportType> ShowTransportType
        {
            get => _showTransportType;
            // OnSearch and OnFilterByType change the list in place, which bypasses this setter, so
            // they call UpdateFilterIcons themselves.
            set
            {
                SetProperty(ref _showTransportType, value);
                UpdateFilterIcons();
            }
        }

        /// <summary>
        /// The four *Filtered flags are computed from ShowTransportType and have no backing fields,
        /// so they must be raised here whenever the list changes.
        /// </summary>
        private void UpdateFilterIcons()
        {
            OnPropertyChanged(nameof(FavoriteFiltered));
            OnPropertyChanged(nameof(BusFiltered));
            OnPropertyChanged(nameof(TrolleyBusFiltered));
            OnPropertyChanged(nameof(TramFiltered));
        }

        public void RefreshTraffic()
        {
            OnPropertyChanged(nameof(TrafficLevel));
            // Broadcasts through the weak messenger to any recipient registered for
            // RefreshTrafficMessage.
            WeakReferenceMessenger.Default.Send(new RefreshTrafficMessage("RefreshTrafficMessage"));
        }

        public void CameraChange(MapRegion region)
        {
        }

        /// <summary>
        /// Each *Filtered flag is true exactly when ShowTransportType contains the matching type.
        /// </summary>
        public bool FavoriteFiltered
        {
            get
            {
                if (ShowTransportType.Contains(TransportType.Favorite))
                {
                    return true;
                }
                return false;
            }
        }
        public bool TrolleyBusFiltered
        {
            get
            {
                if (ShowTransportType.Contains(TransportType.TrolleyBus))
                {
                    return true;
                }
                return false;
            }
        }
        public bool BusFiltered
        {
            get
            {
                if (ShowTransportType.Contains(TransportType.Bus))
                {
                    return true;
                }
                return false;
            }
        }
        public bool TramFiltered
        {
            get
            {
                if (ShowTransportType.Contains(TransportType.Tram))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Ключ - идентификатор пина (текстового или с изображением), значение - пин на карте.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, PinToMap> PinOnMapDictionary = new System.Collections.Generic.Dictionary<string, PinToMap>();

        /// <summary>
        /// Holds two pins per vehicle, the text pin first and then the image pin. CreatePins
        /// replaces the whole collection; CreateOrUpdatePin appends to it on the main thread.
        /// </summary>
        private ObservableCollection<PinToMap> _allPinsForMap = new ObservableCollection<PinToMap>();

        public ObservableCollection<PinToMap> AllPinsForMap
        {
            get
            {
                return _allPinsForMap;
            }
            set
            {
                SetProperty(ref _allPinsForMap, value);
            }
        }

        /// <summary>
        /// Kept in step by the AllTransport setter; UpdatePins and CreatePins iterate this static
        /// list.
        /// </summary>
        public static ObservableCollection<Models.TransportInfo> AllTransportStatic;
        private ObservableCollection<Models.TransportInfo> _allTransport;
        public ObservableCollection<Models.TransportInfo> AllTransport
        {
            get
            {
                return _allTransport;
            }
            set
            {
                // Assigned before SetProperty, so the static copy is refreshed even when the same
                // instance is assigned again and no change is raised.
                AllTransportStatic = value;
                SetProperty(ref _allTransport, value);
            }
        }





        /// <summary>
        /// Vehicles are matched on CacheIdWithouDirection, so the same vehicle with a different
        /// heading counts as one. A single match is returned as it is. With several matches, the
        /// last one is removed if it has the same latitude and longitude as the first, and the
        /// first is returned either way, so at most one duplicate goes per call. With no match, the
        /// item is appended and returned.
        /// </summary>
        private TransportInfo FindTransportInfo(TransportInfo item)
        {
            List<TransportInfo> transports = AllTransport.Where(x => x.CacheIdWithouDirection == item.CacheIdWithouDirection).ToList();
            //Если уже добавленный транспорт, возвращаем его.
            if (transports.Count == 1)
            {
                return transports.First();
            }
            //Если несколько транспортов, проверяем совпадают ли координаты. Если да, удаляем последний.
            if (transports.Count > 1)
            {
                if (transports.Last().Lat == transports.First().Lat && transports.Last().Lon == transports.First().Lon)
                {
                    AllTransport.Remove(transports.Last());
                }
                return transports.First();
            }
            //Если не было такого TL, добавляем его и отдаем дальше.
            AllTransport.Add(item);
            return item;
        }


        private ObservableCollection<TransportInfo> _showTransport = new ObservableCollection<TransportInfo>();

        public ObservableCollection<TransportInfo> ShowTransport
        {
            get
            {
                return _showTransport;
            }
            set
            {
                _showTransport = value;
                OnPropertyChanged(nameof(ShowTransport));
            }
        }

        /// <summary>
        /// loadStationComplete is called when LoadStation finishes; clearPath is stored in
        /// ClearPath.
        /// </summary>
        public MapViewModel(Action loadStationComplete, Action clearPath)
        {
            AllPinsForMap = new ObservableCollection<PinToMap>();

            Stations = new ObservableCollection<Pin>();
            SearchCommand = new Command<string>(OnSearch);
            OpenTransportInfoCommand = new Command(OnOpenTransportInfo);
            LoadStationComplete = loadStationComplete;
            ClearPath = clearPath;
            // Each OnTimeUpdateEnd call starts a traffic load on the thread pool without awaiting
            // it; invoking it right away loads traffic once at construction.
            OnTimeUpdateEnd += () =>
            {
                _ = Task.Run(async () => await OnTimeUpdateEndEvent());
            };
            OnTimeUpdateEnd?.Invoke();
            WeakReferenceMessenger.Default.Register<UpdateFavoritesMessage>(this, (r, m) =>
            {
                // OnUpdateFavorites can change pin visibility through OnFilterByType, so the
                // handler is run on the main thread.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    OnUpdateFavorites(m.Value.FavoriteModel);
                });
            });
        }

        private void OnOpenTransportInfo()
        {
            (((Application.Current.MainPage as TabbedPage).Children[0] as NavigationPage).Navigation).PushAsync(new TransportInfoPage()
            {
                ViewModels = new TransportInfoViewModel(SelectTransportInfo, SelectedTransport)
            });
        }

        private async Task OnTimeUpdateEndEvent()
        {
            // Runs inside Task.Run, so TrafficInfo is set off the main thread before
            // RefreshTraffic raises its changes.
            TrafficInfo = await API.LoadTraffic();
            RefreshTraffic();
        }

        //update favorites pin
        private void OnUpdateFavorites(FavoriteTransportModel favorite)
        {
            // Favorites are reapplied only while the favorites filter is active; otherwise a
            // change to the favorites leaves the visible pins as they are.
            if (ShowTransportType.Contains(TransportType.Favorite))
            {
                OnFilterByType(TransportType.Favorite);
            }
        }

        public Microsoft.Maui.Controls.Command SearchCommand { get; }
        public Microsoft.Maui.Controls.Command OpenTransportInfoCommand { get; }

        bool isLoadStation;
        public async Task LoadStation()
        {
            // isLoadStation is set only after LoadStationComplete has run, so calls after a
            // finished load return at once.
            if (!isLoadStation)
            {
                // Stations the API names "Unknow" are dropped, while stations with a null or empty
                // name are kept and labelled "Unknow" further down.
                List<KransdarTransport.Models.Station> stationList = (await API.LoadStation()).Where(x => x.Name != "Unknow").ToList();
                // One icon descriptor is shared by every station pin.
                BitmapDescriptor stationIcon = BitmapDescriptorFactory.FromBundle("Station");

                foreach (var station in stationList)
                {
                    var stationPin = new Pin()
                    {
                        Position = new Position(station.Lat, station.Lon),
                        Label = station.Name ?? "",
                        Icon = stationIcon,
                        IsVisible = true,
                    };

                    if (string.IsNullOrEmpty(stationPin.Label))
                    {
                        stationPin.Label = "Unknow";
                    }
                    Stations.Add(stationPin);
                }
                OnPropertyChanged(nameof(Stations));

                LoadStationComplete.Invoke();
                isLoadStation = true;
            }
        }

        public ObservableCollection<Pin> Stations
        {
            get => _stations;
            set => SetProperty(ref _stations, value);
        }

        internal async Task ShowDetails(TransportInfo info)
        {
            // Fills the panel with the vehicle's label as title and its address as subtitle; the
            // photo is left unchanged.
            IsShowDetailTransport = true;
            DetailTransportSubtitle = info.Address;
            DetailTransportTitle = info.Label;
        }

        internal void ResetDetails()
        {
            IsShowDetailTransport = false;
        }

        public bool IsShowDetailTransport
        {
            get => _isShowDetailTransport;
            set => SetProperty(ref _isShowDetailTransport, value);
        }
        public TransportInfo SelectedTransport { get; internal set; }

        /// <summary>
        /// While this is non-empty, UpdateVisibleTransport does nothing and newly created pins
        /// start hidden.
        /// </summary>
        public string LastSearch = string.Empty;

        private async void OnSearch(string find)
        {
            // Waits its turn with UpdatePins before touching the filter or pin visibility.
            while (runUpdatePins)
            {
                await Task.Delay(5);
            }
            runUpdatePins = true;
            // Stored before the null check, so an empty search clears the active search even
            // before any vehicles have loaded.
            LastSearch = find;
            if (AllTransport == null)
            {
                runUpdatePins = false;
                return;
            }
             if (!string.IsNullOrEmpty(find))
            {
                // Uses exact label equality, so searching "7" does not match "17". If no vehicle
                // matches, only LastSearch changes and visibility stays as it was.
                TransportInfo info = AllTransport.FirstOrDefault(p => p.Label == find);
                if (info != null)
                {
                    // The filter shrinks to the found vehicle's type, and only pins with exactly
                    // that label stay visible; both pins of a vehicle share the label, so both are
                    // shown.
                    ShowTransportType.Clear();
                    ShowTransportType.Add(info.Type);
                    UpdateFilterIcons();
                    foreach (PinToMap transport in AllPinsForMap)
                    {
                        transport.IsVisible = (transport.Label == find) && ShowTransportType.Contains(transport.TransportType);
                    }
                }
            }
            else
            {
                // LastSearch is empty by now, so the UpdateVisibleTransport call inside
                // OnFilterByType applies the type filter again.
                OnFilterByType();
            }
            runUpdatePins = false;
        }

        /// <summary>
        /// Возвращает ближайший к пользователю транспорт среди видимых на карте пинов.
        /// </summary>
        internal async Task<TransportInfo> NearVisiblePin()
        {
            if (AllTransport == null)
            {
                return null;
            }
            var permissionLocation = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>() == PermissionStatus.Granted;

            // Visible pins are matched back to vehicles by Id. The text pin and the image pin
            // share an Id, but visiblePins is built from AllTransport, so each vehicle appears
            // only once.
            List<string> visiblePinsIds = AllPinsForMap.Where(t => t.IsVisible == true).Select(s => s.Id).ToList();
            List<TransportInfo> visiblePins = AllTransport.Where(t => visiblePinsIds.Contains(t.Id)).ToList();

            if (visiblePins.Count == 0)
            {
                return null;
            }
            if (visiblePins.Count == 1)
            {
                // With a single candidate, no location is needed.
                return visiblePins[0];
            }
            TransportInfo nearestTransport;
            // Without location permission, the first visible vehicle in AllTransport order is
            // returned instead of the nearest.
            if (permissionLocation)
            {
                Location myGeo;
                try
                {
                    // Uses the last known location rather than requesting a new fix. Any exception
                    // here is sent to analytics and the method returns null.
                    myGeo = await Geolocation.GetLastKnownLocationAsync();
                    nearestTransport = visiblePins.MinBy(p => Location.CalculateDistance(p.Location, myGeo, DistanceUnits.Kilometers));
                }
                catch (Exception ex)
                {
                    Constants.AnalyticsService.TrackEvent("Error calculate distance to near trnsport");
                    Constants.AnalyticsService.ReportError(ex);
                    return null;
                }
            }
            else
            {
                nearestTransport = visiblePins.FirstOrDefault();
            }
            return nearestTransport;
        }

        public void IsPinVisible()
        {

        }

        /// <summary>
        /// A null type only reapplies the current filter. Favorite switches to favorites alone. All
        /// restores the three kinds and calls ResetSearch, which runs OnSearch("") and in turn
        /// OnFilterByType(). Any other type first drops Favorite and then toggles that type: from
        /// {Bus, Tram, TrolleyBus}, choosing Tram gives {Bus, TrolleyBus}, and choosing it again
        /// brings Tram back; from {Favorite}, choosing Bus gives {Bus}.
        /// </summary>
        public void OnFilterByType(TransportType? type = null)
        {

            if (type != null)
            {
                if (type == TransportType.Favorite)
                {
                    ShowTransportType.Clear();
                    ShowTransportType.Add(TransportType.Favorite);
                }
                else if (type == TransportType.All)
                {
                    ShowTransportType.Clear();
                    ShowTransportType.Add(TransportType.Bus);
                    ShowTransportType.Add(TransportType.TrolleyBus);
                    ShowTransportType.Add(TransportType.Tram);
                    ResetSearch();
                }
                else
                {
                    ShowTransportType.Remove(TransportType.Favorite);

                    if (ShowTransportType.Contains((TransportType)type))
                    {
                        ShowTransportType.Remove((TransportType)type);
                    }
                    else
                    {
                        ShowTransportType.Add((TransportType)type);
                    }
                }
                UpdateFilterIcons();
                // Logs the chosen filter to analytics; this runs only when a type was passed.
                Constants.AnalyticsService.TrackEvent($"FilterByType {CommonHelper.TypeToText((TransportType)type)}");
            }
            UpdateVisibleTransport();
        }

        private void UpdateVisibleTransport()
        {
            if (AllTransport == null)
            {
                return;
            }
            // An active search decides visibility itself, so the type filter is not applied over
            // it.
            if (!string.IsNullOrEmpty(LastSearch))
            {
                return;
            }

            // Favorites mode ignores any other types in the list.
            if (ShowTransportType.Contains(TransportType.Favorite))
            {
                FilterFavoritesPin();
            }
            else
            {
                // When all three kinds are selected, every pin is shown, whatever its type.
                // Otherwise a pin is shown only if its type is in the list, so an empty list hides
                // every pin.
                bool showAll = ShowTransportType.Contains(TransportType.Bus)
                    && ShowTransportType.Contains(TransportType.TrolleyBus)
                    && ShowTransportType.Contains(TransportType.Tram);

                foreach (PinToMap transport in AllPinsForMap)
                {
                    transport.IsVisible = showAll ? true : ShowTransportType.Contains(transport.TransportType);
                }
            }
        }

        private void FilterFavoritesPin()
        {
            // Favorites are read from Settings on every call. A favorite such as Tram 5 shows both
            // pins of every tram numbered 5.
            List<FavoriteTransportModel> favorites = Settings.FavoritesTransport;
            foreach (PinToMap transport in AllPinsForMap)
            {
                bool check = favorites.Any(item => item.TypeOfTransport == transport.TransportType && item.Number == transport.Number);
                transport.IsVisible = check;
            }
        }

        public string GetRequestUrl(TransportType transportType, string number)
        {
            try
            {
                string type = "";

                // Only Bus, Tram and TrolleyBus map to a path fragment; any other type returns an
                // empty string. For example, Tram with number "5" ends in krasnodar_tram_5.txt.
                switch (transportType)
                {
                    case TransportType.Bus:
                        type = "bus";
                        break;
                    case TransportType.Tram:
                        type = "tram";
                        break;
                    case TransportType.TrolleyBus:
                        type = "trol";
                        break;
                    default:
                        return string.Empty;
                }
                return $"http://{API.BaseDomain}/krasnodar/krasnodar/krasnodar_{type}_{number}.txt";
            }
            catch
            {
                return string.Empty;
            }
        }

        internal void ResetSearch()
        {
            LastSearch = string.Empty;
            // Assigned through the setter so the filter icons refresh. OnSearch("") then waits its
            // turn and reapplies type filtering; because OnSearch is async void, this method can
            // return before that work is done.
            ShowTransportType = new List<TransportType>()
            {
                TransportType.Bus,
                TransportType.Tram,
                TransportType.TrolleyBus,
            };
            OnSearch(string.Empty);
        }

        /// <summary>
        /// Обновляет пины и позицию всего транспорта
        /// </summary>
        public async Task UpdatePins()
        {
            try
            {
                //Обновляем видимы ли пины.
                UpdateVisibleTransport();

                // Waits for any running search or update to finish before changing pins.
                while (runUpdatePins)
                {
                    await Task.Delay(5);
                }
                runUpdatePins = true;
                // On the first run, when the pin list is empty, the whole list is built at once;
                // later runs update vehicle by vehicle. If AllPinsForMap is null, "?.Count == 0"
                // is false and the per-vehicle path runs.
                if (AllPinsForMap?.Count == 0)
                {
                    CreatePins();
                }
                else
                {
                    for (var i = 0; i < AllTransportStatic.Count; i++)
                        CreateOrUpdatePin(AllTransportStatic[i]);
                }

                OnPropertyChanged(nameof(AllPinsForMap));

            }
            catch (Exception ex)
            {
                // Errors are reported, not rethrown. The finally block clears the flag so that a
                // failed update does not block later searches or updates.
                Constants.AnalyticsService.ReportError(ex);
            }
            finally
            {
                runUpdatePins = false;
            }
        }
        private void CreatePins()
        {
            List<PinToMap> _tempPins = new List<PinToMap>();
            foreach (var vehicle in AllTransportStatic)
            {
                // The text pin's bundle image is chosen by number, type and heading sector, so
                // each vehicle's label picture also shows its heading; the image pin's picture
                // depends only on the type.
                var sector = CommonHelper.DirectonToSector(vehicle?.Direction ?? 0);

                var textPinId = $"TextPin_{vehicle.Number}_{(int)vehicle.Type}_{(int)sector}";
                var imagePinId = $"ImagePin_" + vehicle.TypeText;

                var pinText = new PinToMap()
                {
                    PinPosition = vehicle.Position,
                    Label = vehicle.Label,
                    Address = vehicle.Address,
                    IsVisible = true,
                    ZIndex = _zIndex,
                    Tag = vehicle.UniqueTextPinId,
                    Image = BitmapDescriptorFactory.FromBundle(textPinId),
                    IsDraggable = false,
                    Number = vehicle.Number,
                    Id = vehicle.Id,
                    TransportType = vehicle.Type

                };
                var direction = vehicle?.Direction ?? 0;
                var pinImage = new PinToMap()
                {
                    PinPosition = vehicle.Position,
                    IsVisible = true,
                    Direction = direction,
                    ZIndex = _zIndex - 1,
                    Label = vehicle.Label,
                    Address = "ImagePin",
                    Tag = vehicle.UniqueImagePinId,
                    IsFlat = true,
                    Image = BitmapDescriptorFactory.FromBundle(imagePinId),
                    IsDraggable = false,
                    Number = vehicle.Number,
                    Id = vehicle.Id,
                    TransportType = vehicle.Type
                };

                // The counter grows even for vehicles skipped below as duplicates.
                _zIndex = _zIndex + 3;
                // A vehicle whose UniqueTextPinId is already in the dictionary is skipped, so each
                // unique id gets only one pin pair.
                if (!PinOnMapDictionary.ContainsKey(vehicle.UniqueTextPinId))
                {
                    _tempPins.Add(pinText);
                    _tempPins.Add(pinImage);
                    PinOnMapDictionary.Add(vehicle.UniqueTextPinId, pinText);
                    PinOnMapDictionary.Add(vehicle.UniqueImagePinId, pinImage);
                }
            }
            // The collection is replaced through the setter, which raises a single change for the
            // whole new set.
            AllPinsForMap = new ObservableCollection<PinToMap>(_tempPins);

        }

        private void CreateOrUpdatePin(TransportInfo info)
        {
            var direction = CommonHelper.DirectonToSector(info?.Direction ?? 0);

            var textPinId = $"TextPin_{info.Number}_{(int)info.Type}_{(int)direction}";
            var imagePinId = $"ImagePin_" + info.TypeText;

            // An existing pair is moved only when both pins are found; otherwise a new pair is
            // built.
            PinOnMapDictionary.TryGetValue(info.UniqueTextPinId, out var existTextPin);
            PinOnMapDictionary.TryGetValue(info.UniqueImagePinId, out var existImagePin);

            if (existTextPin != null && existImagePin != null)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    existTextPin.PinPosition = info.Position;
                    existImagePin.PinPosition = info.Position;
                    // The text pin's image is reloaded only when the heading differs from the one
                    // stored on the image pin, because its bundle name includes the heading
                    // sector.
                    if (info.Direction != null)
                    {
                        if (info.Direction != existImagePin.Direction)
                        {
                            existImagePin.Direction = info.Direction.Value;
                            existTextPin.Image = BitmapDescriptorFactory.FromBundle(textPinId);
                        }
                    }
                }
                );
            }
            else
            {
                //set visible
                bool isVisible = string.IsNullOrEmpty(LastSearch) && ShowTransportType.Contains(info.Type);

                // A new pin starts visible only if no search is active and its type is selected,
                // so in favorites mode new pins stay hidden until the favorites filter runs again.
                var pinText = new PinToMap()
                {
                    PinPosition = info.Position,
                    Label = info.Label,
                    Address = info.Address,
                    IsVisible = isVisible,
                    ZIndex = _zIndex,
                    Tag = info.UniqueTextPinId,
                    Image = BitmapDescriptorFactory.FromBundle(textPinId),

                    IsDraggable = false,
                    Number = info.Number,
                    Id = info.Id,
                    TransportType = info.Type
                };
                var pinImage = new PinToMap()
                {
                    PinPosition = info.Position,
                    IsVisible = isVisible,
                    Direction = info?.Direction ?? 0,
                    ZIndex = _zIndex - 1,
                    Label = info.Label,
                    Address = "ImagePin",
                    Tag = info.UniqueImagePinId,
                    IsFlat = true,
                    Image = BitmapDescriptorFactory.FromBundle(imagePinId),
                    IsDraggable = false,
                    Number = info.Number,
                    Id = info.Id,
                    TransportType = info.Type
                };

                _zIndex = _zIndex + 3;

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // The lookup above runs before this queued action, so two calls for the same
                    // vehicle can both get here; checking again on the main thread keeps a single
                    // pair.
                    if (!PinOnMapDictionary.ContainsKey(info.UniqueTextPinId))
                    {
                        PinOnMapDictionary.Add(info.UniqueTextPinId, pinText);
                        PinOnMapDictionary.Add(info.UniqueImagePinId, pinImage);
                        AllPinsForMap.Add(pinText);
                        AllPinsForMap.Add(pinImage);
                    }

                }

                );

            }
        }

        public Location LastLocation;
        /// <summary>
        /// Called by LoadStation once station pins have been added.
        /// </summary>
        public Action LoadStationComplete;
        /// <summary>
        /// The constructor subscribes a handler to this, so every invocation starts a traffic
        /// reload.
        /// </summary>
        public Action OnTimeUpdateEnd;
        public Action ClearPath;
    }

}
