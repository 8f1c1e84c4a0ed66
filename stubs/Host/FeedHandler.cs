// Stand-in for the city transport server, the traffic service and the news site: an
// HttpMessageHandler behind API.Client that answers each URL the app asks from the files in a
// data folder, and 404 for anything else. Nothing goes to the network.
using System.Globalization;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace KransdarTransport.Host
{
    public class FeedHandler : HttpMessageHandler
    {
        /// <summary>
        /// Departures listed per route and direction.
        /// </summary>
        const int DeparturesPerRoute = 3;

        readonly string dataDir;

        public FeedHandler(string dataDir)
        {
            this.dataDir = dataDir;
        }

        /// <summary>
        /// Every URL asked, in order.
        /// </summary>
        public List<string> Requests { get; } = new();

        /// <summary>
        /// When set, every request fails as with no network.
        /// </summary>
        public bool Offline { get; set; }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            lock (Requests)
                Requests.Add(request.RequestUri.ToString());
            if (Offline)
                throw new HttpRequestException("No network");

            var path = Uri.UnescapeDataString(request.RequestUri.AbsolutePath);
            var query = HttpUtility.ParseQueryString(request.RequestUri.Query);
            var body = path switch
            {
                "/krasnodar/gps.txt" => Read("gps.txt"),
                "/krasnodar/krasnodar/routes.txt" => Read("routes.txt"),
                "/krasnodar/krasnodar/stops.txt" => Read("stops.txt"),
                "/krasnodar/departures2.php" => Departures(query["stopid"], DateTime.Now),
                "/bar/reginfo.xml" => Read("reginfo.xml"),
                "/api/articles" => News(int.Parse(query["page"]), int.Parse(query["per_page"])),
                _ when path.StartsWith("/krasnodar/krasnodar/krasnodar_") => Read(Path.Combine("paths", Path.GetFileName(path))),
                _ => null
            };

            var response = body == null
                ? new HttpResponseMessage(HttpStatusCode.NotFound)
                : new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8) };
            response.RequestMessage = request;
            return Task.FromResult(response);
        }

        public string DataFile(string file) => Path.Combine(dataDir, file);

        string Read(string file)
        {
            var fullPath = DataFile(file);
            return File.Exists(fullPath) ? File.ReadAllText(fullPath) : null;
        }

        /// <summary>
        /// The next departures after now from the stop, from timetable.txt
        /// ("stopid,type,route,direction,first,last,interval minutes,board number"): a header line,
        /// then "type,route,direction,seconds,number" with seconds from today's midnight, so a
        /// departure after midnight counts on from 86400.
        /// </summary>
        string Departures(string stopId, DateTime now)
        {
            var timetable = Read("timetable.txt");
            if (timetable == null || stopId == null)
                return null;

            var result = new StringBuilder("type,route,direction,seconds,number\n");
            foreach (var line in timetable.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Skip(1))
            {
                var fields = line.Split(',');
                if (fields[0] != stopId)
                    continue;

                var first = TimeSpan.ParseExact(fields[4], @"hh\:mm", CultureInfo.InvariantCulture);
                var last = TimeSpan.ParseExact(fields[5], @"hh\:mm", CultureInfo.InvariantCulture);
                var interval = TimeSpan.FromMinutes(int.Parse(fields[6]));
                var listed = 0;
                for (var day = TimeSpan.Zero; day <= TimeSpan.FromDays(1) && listed < DeparturesPerRoute; day += TimeSpan.FromDays(1))
                {
                    for (var time = first; time <= last && listed < DeparturesPerRoute; time += interval)
                    {
                        var departure = day + time;
                        if (departure <= now.TimeOfDay)
                            continue;
                        result.Append($"{fields[1]},{fields[2]},{fields[3]},{(int)departure.TotalSeconds},{fields[7]}\n");
                        listed++;
                    }
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Page `page` (from 0) of `perPage` articles from news.json, as the news API sends it:
        /// [{paging}, [articles]].
        /// </summary>
        string News(int page, int perPage)
        {
            var articles = JArray.Parse(Read("news.json"));
            var slice = new JArray(articles.Skip(page * perPage).Take(perPage));
            var paging = new JObject { ["page"] = page, ["per_page"] = perPage, ["total"] = articles.Count };
            return new JArray(paging, slice).ToString(Formatting.None);
        }
    }
}
