// Stand-in for Maui.GoogleMaps (not served here): positions, distances, spans, regions, marker
// bitmaps and polylines, as plain values; nothing is drawn.
using System.Collections.ObjectModel;

namespace Maui.GoogleMaps
{
    public readonly record struct Position(double Latitude, double Longitude);

    public readonly record struct Distance(double Meters)
    {
        public double Kilometers => Meters / 1000;

        public static Distance FromMeters(double meters) => new(meters);
    }

    public class MapSpan
    {
        const double EarthRadiusKm = 6371;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latitudeDegrees = 2 * radius.Kilometers / EarthRadiusKm * 180 / Math.PI;
            var longitudeDegrees = latitudeDegrees / Math.Cos(center.Latitude * Math.PI / 180);
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }
    }

    /// <summary>
    /// The part of the map the camera shows.
    /// </summary>
    public class MapRegion
    {
    }

    /// <summary>
    /// A marker image named by Id; the platform factory turns it into a bitmap.
    /// </summary>
    public class BitmapDescriptor
    {
        internal BitmapDescriptor(string id, Func<View> view = null)
        {
            Id = id;
            View = view;
        }

        public string Id { get; }

        public Func<View> View { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBundle(string bundleName) => new(bundleName);

        public static BitmapDescriptor FromView(Func<View> viewFactory) => new(null, viewFactory);
    }

    public class Polyline
    {
        public IList<Position> Positions { get; } = new ObservableCollection<Position>();

        public Color StrokeColor { get; set; } = Colors.Blue;

        public float StrokeWidth { get; set; } = 1f;
    }
}
