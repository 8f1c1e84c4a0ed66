/*
 * Converts a TransportType to its Russian display label or its list icon file, converts a label
 * back to a type, and maps a compass azimuth to a quarter-circle sector.
 */
using KransdarTransport.Models;

namespace KransdarTransport.Helpers
{
    public static class CommonHelper
    {
        public static string TypeToText(TransportType type)
        {
            // TypeToText and TextToType undo each other for the five named types. Any other type
            // maps to an empty string, and any other text, empty text included, maps to Unknown.
            return type switch
            {
                TransportType.Bus => "Автобус",
                TransportType.TrolleyBus => "Троллейбус",
                TransportType.Tram => "Трамвай",
                TransportType.Favorite => "Избранное",
                TransportType.All => "Все",
                _ => string.Empty
            };
        }

        public static TransportType TextToType(string text)
        {
            return text switch
            {
                "Автобус" => TransportType.Bus,
                "Троллейбус" => TransportType.TrolleyBus,
                "Трамвай" => TransportType.Tram,
                "Избранное" => TransportType.Favorite,
                "Все" => TransportType.All,
                _ => TransportType.Unknown
            };
        }

        public static string TypeToImage(TransportType type)
        {
            // Only the three vehicle kinds have an icon, so Favorite, All or any other type gets
            // an empty file name.
            return type switch
            {
                TransportType.Bus => "icon.png",
                TransportType.TrolleyBus => "icontroley.png",
                TransportType.Tram => "icontram.png",
                _ => string.Empty
            };
        }

        /// <summary>
        /// Quarter of the circle the azimuth points into: 0-90 is sector one, 90-180 two, 180-270
        /// three, 270-360 four.
        /// </summary>
        public static DirectonSector DirectonToSector(float azimuth)
        {
            // The double modulo folds negative angles and angles past 360 into [0, 360). For
            // example, -30 becomes 330, 330 / 90 truncates to 3, and adding 1 gives sector four.
            // An azimuth of 360 folds to 0 and lands in sector one.
            var angle = (azimuth % 360 + 360) % 360;
            return (DirectonSector)((int)(angle / 90) + 1);
        }
    }
}
