using Xamarin.Forms.GoogleMaps;

namespace KransdarTransport.Custom
{
    /// <summary>
    /// Adds nothing to Map; it exists as its own type.
    /// </summary>
    public class CustomMap : Map
    {
        public CustomMap()
        {
        }
    }
}
