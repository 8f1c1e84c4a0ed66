// Stand-in for FFImageLoading.Maui (not served here): a plain MAUI Image that takes the caching
// and fade options the XAML sets; nothing is cached or animated.
namespace FFImageLoading.Maui
{
    public class CachedImage : Image
    {
        public bool BitmapOptimizations { get; set; }

        public int FadeAnimationDuration { get; set; }

        public bool FadeAnimationEnabled { get; set; }

        public bool FadeAnimationForCachedImages { get; set; }
    }
}
