// Headless host (the phone's stand-in): the platform's named font sizes (Micro, Subtitle, ...),
// with Android's values in device-independent units.
using Microsoft.Maui.Controls.Internals;

namespace KransdarTransport.Host
{
    public class FontSizes : IFontNamedSizeService
    {
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            return size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Small => 14,
                NamedSize.Medium => 17,
                NamedSize.Large => 22,
                NamedSize.Body => 16,
                NamedSize.Header => 14,
                NamedSize.Title => 24,
                NamedSize.Subtitle => 16,
                NamedSize.Caption => 12,
                _ => 14
            };
        }
    }
}
