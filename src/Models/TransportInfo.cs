using System.Globalization;
using KransdarTransport.Helpers;
using Location = Microsoft.Maui.Devices.Sensors.Location;

namespace KransdarTransport.Models
{
    /// <summary>
    /// One vehicle of the live feed, parsed from "type,route,lon,lat,speed,azimuth,id,board";
    /// coordinates come as degrees times 1000000. A line with fewer fields stays Unknown.
    /// </summary>
    public class TransportInfo
    {
        public TransportInfo(string line)
        {
            var split = line.Split(',');
            if (split.Length < 8)
                return;

            Type = split[0] switch
            {
                "1" => TransportType.TrolleyBus,
                "2" => TransportType.Bus,
                "3" => TransportType.Tram,
                _ => TransportType.Unknown
            };
            Number = split[1].Trim();
            Lon = int.Parse(split[2]) / 1000000d;
            Lat = int.Parse(split[3]) / 1000000d;
            // An empty azimuth leaves the heading unknown.
            if (!string.IsNullOrEmpty(split[5]))
                Direction = float.Parse(split[5], CultureInfo.InvariantCulture);
            Id = split[6];
            TransportNumber = split[7].Trim();
        }

        public TransportType Type { get; set; } = TransportType.Unknown;

        /// <summary>
        /// Route number as the feed sends it, for example "5" or "10а".
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Leading digits of the route number, 0 if there are none: "10а" gives 10.
        /// </summary>
        public decimal NumberDecimal
        {
            get
            {
                var digits = new string((Number ?? string.Empty).TakeWhile(char.IsDigit).ToArray());
                return digits.Length == 0 ? 0 : decimal.Parse(digits);
            }
        }

        public string TypeText => CommonHelper.TypeToText(Type);

        public string IconString => CommonHelper.TypeToImage(Type);

        public string PinIconString => Type switch
        {
            TransportType.Bus => "BusPin.png",
            TransportType.TrolleyBus => "TrolleyPin.png",
            TransportType.Tram => "TramPin.png",
            _ => null
        };

        public string Label => Number;

        /// <summary>
        /// Board number, shown under the route number in the details panel.
        /// </summary>
        public string Address => TransportNumber;

        public double Lat { get; set; }
        public double Lon { get; set; }

        public Maui.GoogleMaps.Position Position => new Maui.GoogleMaps.Position(Lat, Lon);

        public Location Location => new Location(Lat, Lon);

        public float? Direction { get; set; }

        public string Id { get; set; }

        public string TransportNumber { get; set; }

        public string CacheIdWithouDirection => $"{(int)Type}_{Number}_{Id}";

        public string UniqueTextPinId => $"Text_{(int)Type}_{Id}";

        public string UniqueImagePinId => $"Image_{(int)Type}_{Id}";

        public bool IsVisible { get; set; } = true;
    }
}
