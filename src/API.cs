/*
 * Downloads and parses the city transport feeds over one shared HttpClient: live vehicle
 * positions, traffic level, paged news, stop departures, route definitions, stops and route paths.
 * Most loaders read a line-based text response and hand each line to a model constructor or parse
 * method, then filter, group or sort the result. Parsed routes are cached in SplitRoutesList and
 * must exist before stops are built, because each stop's visibility and description are looked up
 * from them; LoadStation calls LoadRoutes itself when that cache is empty. Results are also kept
 * in static fields, and many failures are sent to the analytics service instead of being thrown.
 */
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Http;
using System.Xml.Serialization;
using KransdarTransport.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Constants = KransdarTransport.Constants;

namespace KransdarTransport
{
    public static class API
    {
        /// <summary>
        /// LoadTransport drops vehicles whose NumberDecimal reaches this value, so with 100 a route
        /// numbered 100 or above never appears.
        /// </summary>
        public const int MaxTransportNumber = 100;
        
        public const string BaseDomain = "proezd.kttu.ru";

        /// <summary>
        /// Zero-based page index for LoadNews. It advances by one only after a page deserializes,
        /// so repeated calls page forward and a page that fails is requested again on the next
        /// call.
        /// </summary>
        public static int pageLoad = 0;

        /// <summary>
        /// One client is shared by every loader. The User-Agent that LoadNews adds to its default
        /// headers therefore applies to all later requests.
        /// </summary>
        public static HttpClient Client = new HttpClient();

        #region Lists

        /// <summary>
        /// Routes built by the last LoadTransport that got past reading the feed, ordered by icon
        /// and then by number; null until that first happens.
        /// </summary>
        public static List<Route> TransportRoutes;
        /// <summary>
        /// Stops from the last LoadStation that matched a route, meaning only those with IsShow
        /// set.
        /// </summary>
        public static List<Station> AllStations;

        #endregion

        #region Parameters

        private static DateTime _lastTimeRequest = DateTime.MinValue;

        #endregion

        #region DOWNLOADING LISTS
        
        /// <summary>
        /// Reads the live vehicle feed line by line, keeps only buses, trolleybuses and trams with
        /// a usable number, and rebuilds TransportRoutes from them. On any exception the error is
        /// reported and the vehicles collected so far are returned, while TransportRoutes keeps its
        /// previous value.
        /// </summary>
        public static async Task<ObservableCollection<TransportInfo>> LoadTransport()
        {
            var transports = new ObservableCollection<TransportInfo>();

            try
            {
                await using var stream = await (await Client.GetAsync($"http://proezd.kttu.ru/krasnodar/gps.txt")).Content.ReadAsStreamAsync();
                using (var reader = new StreamReader(stream))
                {
                    while (!reader.EndOfStream)
                    {
                        var lineString = await reader.ReadLineAsync();
                        // A line of five characters or fewer can't hold a vehicle record, so it is
                        // skipped before parsing.
                        if (lineString.Length <= 5)
                            continue;

                        var transInfo = new TransportInfo(lineString);
                        
                        if (transInfo.Type == TransportType.Unknown)
                            continue;
                        
                        // Skips missing numbers, numbers at or above MaxTransportNumber and
                        // zero-padded ones: "07" and "150" are both dropped, while "7" is kept.
                        if (string.IsNullOrEmpty(transInfo.Number) || 
                            transInfo.NumberDecimal >= MaxTransportNumber || 
                            transInfo.Number.StartsWith("0"))
                            continue;

                        // Types other than the three listed fall through the switch and are not
                        // added, even though only Unknown was rejected above.
                        switch (transInfo.Type)
                        {
                            case TransportType.TrolleyBus:
                            case TransportType.Bus:
                            case TransportType.Tram:
                            {
                                transports.Add(transInfo);
                                break;
                            }
                        }
                    }
                }

                // Each vehicle yields a Route, and Distinct removes repeats as judged by Route's
                // equality. Sorting by Icon first groups the routes before ordering them by
                // number.
                TransportRoutes = transports.Select(t => new Route(t.Number?.Trim(), t.IconString, t.TypeText, t.NumberDecimal, t.Type)).Distinct().OrderBy(n => n.Icon)
                    .ThenBy(n => n.Number).ToList();
                
                return transports;
            }
            catch (HttpRequestException ex)
            {
                Constants.AnalyticsService.ReportError(ex);
            }
            catch (Exception ex)
            {
                Constants.AnalyticsService.ReportError(ex);
            }
            return transports;
        }

        #endregion

        #region Models

        #region Traffic

        /// <summary>
        /// Fetches the regional traffic XML and deserializes it into Info. A failure during
        /// deserialization is reported and gives null.
        /// </summary>
        public static async Task<Info> LoadTraffic()
        {
            Info info = null;

            string url = "https://export.yandex.ru/bar/reginfo.xml?region=35";
            
            var stream = await Client.GetStreamAsync(url);

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Info));

                using (StreamReader reader = new StreamReader(stream))
                {
                    info = (Info)serializer.Deserialize(reader);
                    reader.Close();
                }

                return info;
            }
            catch (Exception e)
            {
                Constants.AnalyticsService.ReportError(e);
                return null;
            } 
        }

        #endregion
        
        #region News

        /// <summary>
        /// Fetches one page of twenty news articles for the current pageLoad. The response is a
        /// JSON array whose second element holds the articles, and that element is deserialized
        /// into News items. If deserialization fails, the error is reported and an empty collection
        /// is returned without advancing the page.
        /// </summary>
        public static async Task<ObservableCollection<News>> LoadNews()
        {
            var url = $"http://www.kttu.ru/api/articles?page={pageLoad}&per_page=20&category=news";
            
            // The header is added only when absent, so repeated calls don't append another
            // User-Agent value to the shared client.
            if (!Client.DefaultRequestHeaders.Contains("User-Agent"))
                Client.DefaultRequestHeaders.Add("User-Agent", "Transport Online");
            
            var jsonString = await Client.GetStringAsync(url);
            
            var arr = JArray.Parse(jsonString);
            var newSection = arr[1];
            try
            {
                var newsList = JsonConvert.DeserializeObject<ObservableCollection<News>>(newSection.ToString());
                
                pageLoad++;

                return newsList;
            }
            catch (Exception ex)
            {
                Constants.AnalyticsService.ReportError(ex);
                return new ObservableCollection<News>();
            }
        }

        #endregion

        #region Schedule

        /// <summary>
        /// Downloads the departures for one stop, parses each non-empty line into a ScheduleModel
        /// and groups them per route. Groups are keyed by route number together with transport
        /// type, so a bus and a tram both numbered 5 stay separate. The groups are sorted by type
        /// and then by route number, both descending.
        /// </summary>
        public static async Task<List<ScheduleGroupModel>> LoadSchedule(string stopId)
        {
            var stream = await (await Client.GetAsync($"https://proezd.kttu.ru/krasnodar/departures2.php?stopid={stopId}")).Content.ReadAsStreamAsync();
            var scheduleList = new List<ScheduleModel>();
            
            using (var reader = new StreamReader(stream))
            {
                // The first line is read and discarded because it is not parsed as a departure.
                await reader.ReadLineAsync();
                
                while (!reader.EndOfStream)
                {
                    var line = await reader.ReadLineAsync();
                    if (string.IsNullOrEmpty(line))
                        continue;
                    
                    var schedule = new ScheduleModel(line);
                    scheduleList.Add(schedule);
                }
                reader.DiscardBufferedData();
            }

            var scheduleGroupedList = scheduleList
                .GroupBy(x => (x.RouteNumber, x.TypeOfTransport))
                .Select(g => new ScheduleGroupModel(g.Key.TypeOfTransport, g.Key.RouteNumber, g.ToList()))
                .OrderByDescending(c => c.TransportType)
                .ThenByDescending(c => c.RouteNumber)
                .ToList();
                
            return scheduleGroupedList;
        }

        #endregion

        #region Routes

        /// <summary>
        /// Cache of parsed routes shared by LoadRoutes, GetEndRouteNameByStationId and LoadStation.
        /// It is emptied again when parsing fails.
        /// </summary>
        public static List<RouteModel> SplitRoutesList = new();
        
        /// <summary>
        /// Parses the routes file once and caches the result. A line starting with a digit begins a
        /// new route, a line starting with ';' adds details to the current route, and any other
        /// line is path data for it. On error the partial cache is cleared and null is returned, so
        /// the next call parses from scratch.
        /// </summary>
        public static async Task<List<RouteModel>> LoadRoutes()
        {
            try
            {
                // Carries the latest recognised type forward, so a route whose fourth field is not
                // bus, tram or trol inherits the type of the route before it.
                var lastType = TransportType.Unknown;
                
                if (SplitRoutesList.Any())
                    return SplitRoutesList;
                
                var data = await Client.GetStringAsync($"https://proezd.kttu.ru/krasnodar/krasnodar/routes.txt");
                var routesList = data.Split('\n', StringSplitOptions.RemoveEmptyEntries).ToList();
                
                // Empty lines are dropped, then leading lines until one starts with a digit, which
                // is the first route record.
                while (routesList.Count > 0 && !char.IsNumber(routesList.FirstOrDefault()[0]))
                {
                    routesList.RemoveAt(0);
                }

                RouteModel currentRoute = null;
                
                foreach (var line in routesList)
                {
                    // After the leading lines are trimmed the first line starts with a digit, so
                    // currentRoute is set before any ';' line or path line uses it.
                    if (char.IsNumber(line[0]))
                    {
                        currentRoute = new RouteModel();
                        SplitRoutesList.Add(currentRoute);

                        // Both branches below amount to lastType taking any recognised type. For
                        // type fields "bus", "" and "tram" the routes get Bus, Bus and Tram.
                        // Routes that come before the first recognised type stay Unknown.
                        var transportType = line.Split(';')[3] switch
                        {
                            "bus" => TransportType.Bus,
                            "tram" => TransportType.Tram,
                            "trol" => TransportType.TrolleyBus,
                            _ => lastType
                        };

                        //Если предыдущий маршрут выше был без типа, то переназначим тип 
                        if (lastType == TransportType.Unknown && transportType != TransportType.Unknown)
                        {
                            lastType = transportType;
                        }
                        else if (transportType != TransportType.Unknown && transportType != lastType)
                        {
                            lastType = transportType;
                        }
                        
                        currentRoute.ParseInfo(line);
                        currentRoute.Type = lastType;
                    }
                    else if (line[0] == ';')
                    {
                        currentRoute.ParseAdditionalInfo(line);
                    }
                    else
                    {
                        currentRoute.ParsePath(line);
                    }
                }

                return SplitRoutesList;
            }
            catch (Exception e)
            {
                Constants.AnalyticsService.ReportError(e);
                SplitRoutesList.Clear();
                return null;
            }
        }
        
        #endregion

        #region Station

        /// <summary>
        /// Finds the first station group in any cached route that lists this stop and returns the
        /// trimmed text after the em dash in its StreetToStreet, so "A — B" gives "B". Non-numeric
        /// ids, unmatched stops and descriptions without exactly one dash give null, as does every
        /// call while SplitRoutesList is empty.
        /// </summary>
        public static string GetEndRouteNameByStationId(string id)
        {
            if (!int.TryParse(id, out _))
                return null;
            
            var selectedGroup = SplitRoutesList.AsParallel()
                .SelectMany(route => route.StationsDictionary.Values)
                .SelectMany(
                    stationGroup => stationGroup.StationList,
                    (stationGroup, stationId) => new { StationGroup = stationGroup, StationId = stationId })
                .FirstOrDefault(x => x.StationId == id);
            
            if (selectedGroup != null)
            {
                var routeDetails = selectedGroup.StationGroup.StreetToStreet.Split('—');

                if (routeDetails.Length == 2)
                {
                    return routeDetails[1].Trim();
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the stop list. It downloads the stops file on first use and otherwise reads the
        /// copy saved in settings. Routes are loaded first because each stop's description comes
        /// from GetEndRouteNameByStationId, and only stops that have a description end up in
        /// AllStations.
        /// </summary>
        public static async Task<List<Station>> LoadStation()
        {
            if (!SplitRoutesList.Any())
                await LoadRoutes();

            var transports = new List<Station>();
            
            if (string.IsNullOrEmpty(Common.Settings.StationCache))
            {
                var responseStream = await (await Client.GetAsync($"http://proezd.kttu.ru/krasnodar/krasnodar/stops.txt")).Content.ReadAsStreamAsync();
                
                using (var reader = new StreamReader(responseStream))
                {
                    Station previousStation = null;
                    
                    while (!reader.EndOfStream)
                    {
                        // Each stop is parsed with the previous one passed in, so lines must be
                        // handled in file order.
                        var station = new Station(await reader.ReadLineAsync(), previousStation);
                        
                        var routeDescription = GetEndRouteNameByStationId(station.Id);
                        station.IsShow = routeDescription != null;
                        station.Description = routeDescription;
                        
                        transports.Add(station);

                        previousStation = station;
                    }

                    // Dropping the reader's buffer and rewinding lets the whole response be read
                    // again as raw text and stored as the cache. This requires the response stream
                    // to support seeking.
                    reader.DiscardBufferedData();
                    
                    reader.BaseStream.Seek(0, SeekOrigin.Begin);
                    Common.Settings.StationCache = await reader.ReadToEndAsync();
                }
            }
            else
            {
                using var reader = new StringReader(Common.Settings.StationCache);
                
                var line = await reader.ReadLineAsync();

                Station previousStation = null;
                
                // The cached text is read until its first empty line or its end.
                while (!string.IsNullOrEmpty(line))
                {
                    var station = new Station(line, previousStation);
                    
                    var routeDescription = GetEndRouteNameByStationId(station.Id);
                    station.IsShow = routeDescription != null;
                    station.Description = routeDescription;
                    
                    transports.Add(station);
                    
                    previousStation = station;
                    
                    line = await reader.ReadLineAsync();
                }
            }
            
            AllStations = transports.Where(t => t.IsShow).ToList();
            
            return AllStations;
        }

        #endregion

        #region Path
        
        /// <summary>
        /// Downloads a path file from the lowercased URL. A line of five characters or fewer starts
        /// a new PathModel with that line as its Direction, and each longer line is appended to the
        /// current model's PathList. Lines before the first short line go into a PathModel that is
        /// never returned. Errors are reported and give null.
        /// </summary>
        public static async Task<List<PathModel>> LoadPath(string url)
        {
            var responseStream = await (await Client.GetAsync(url.ToLower())).Content.ReadAsStreamAsync();
            try
            {
                using (var reader = new StreamReader(responseStream))
                {
                    List<PathModel> listPath = new List<PathModel>();
                    
                    PathModel path = new PathModel();

                    while (!reader.EndOfStream)
                    {
                        var line = await reader.ReadLineAsync();
                        if (line.Length <= 5)
                        {
                            path = new PathModel();

                            path.Direction = line;

                            listPath.Add(path);
                        }
                        else
                        {
                            path.PathList.Add(line);
                        }
                    }

                    return listPath;
                }
            }
            catch (Exception e)
            {
                Constants.AnalyticsService.ReportError(e);
            }
            
            return null;
        }

        #endregion

        #endregion
    }
}
