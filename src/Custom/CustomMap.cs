/*
 * Map subclass that adds no behaviour beyond the base Maui.GoogleMaps map.
 */
using Maui.GoogleMaps;

namespace KransdarTransport.Custom
{
    public class CustomMap : Maui.GoogleMaps.Map
    {
        public CustomMap()
        {
        }
    }
}
