// Stand-in for Android's logcat (Android.Util.Log): there is no device log here, so the entry is
// written to standard error.
namespace Android.Util
{
    public static class Log
    {
        public static int Error(string tag, string msg)
        {
            Console.Error.WriteLine($"E/{tag}: {msg}");
            return 0;
        }
    }
}
