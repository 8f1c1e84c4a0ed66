/*
 * Helpers that the UI tests build on. Start copies the default feed data into a new temporary
 * folder and starts the host phone on it. The Ui overloads run code on the static Phone.Loop and
 * return its result, and WaitUntil polls a condition there. The extension methods find tabs by
 * index: 0 map, 1 routes, 2 schedule, 3 settings. Parallel runs are turned off for the whole
 * assembly.
 */
using KransdarTransport.Host;
using KransdarTransport.Views;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KransdarTransport.Tests
{
    /// <summary>
    /// Starts the app through the host with fresh preferences and its own copy of the feed data,
    /// and drives it on the main thread.
    /// </summary>
    public static class TestPhone
    {
        public static Phone Start(string preferencesFile = null)
        {
            var dir = Directory.CreateTempSubdirectory("krd-").FullName;
            CopyDirectory(Phone.DefaultDataDir, Path.Combine(dir, "data"));
            // A given preferences file lets a caller carry launch state over several starts, while
            // the data folder is always a new copy.
            return Phone.Start(preferencesFile ?? Path.Combine(dir, "preferences.json"), Path.Combine(dir, "data"));
        }

        public static T Ui<T>(Func<T> function) => Phone.Loop.Invoke(function);

        public static T Ui<T>(Func<Task<T>> function) => Phone.Loop.Invoke(function);

        public static void Ui(Action action) => Phone.Loop.Invoke(action);

        /// <summary>
        /// The task is wrapped as a Task&lt;bool&gt; so the result-returning Invoke awaits it.
        /// </summary>
        public static void Ui(Func<Task> function) => Phone.Loop.Invoke(async () => { await function(); return true; });

        /// <summary>
        /// Waits, letting the main thread run, until the condition holds.
        /// </summary>
        public static void WaitUntil(Func<bool> condition, int seconds = 10)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            // The condition is read on the main loop, and the test thread sleeps 20 ms between
            // reads so the loop keeps running; after the timeout a TimeoutException is thrown.
            while (!Ui(condition))
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("The condition did not come true in time.");
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// The route numbers of the vehicle pins shown on the map.
        /// </summary>
        public static string[] VisibleRoutes(this Maui.GoogleMaps.Map map) =>
            Ui(() => map.Pins.Where(p => p.Tag != null && p.IsVisible).Select(p => p.Label).Distinct().OrderBy(l => l).ToArray());

        /// <summary>
        /// The map, schedule and settings tabs are navigation pages wrapping the root page, while
        /// the routes tab is the page itself.
        /// </summary>
        public static MapPage MapPage(this Phone phone) => (MapPage)((NavigationPage)phone.MainPage.Children[0]).RootPage;

        public static TransportListPage RoutesPage(this Phone phone) => (TransportListPage)phone.MainPage.Children[1];

        public static StationPage StationPage(this Phone phone) => (StationPage)((NavigationPage)phone.MainPage.Children[2]).RootPage;

        public static SettingsPage SettingsPage(this Phone phone) => (SettingsPage)((NavigationPage)phone.MainPage.Children[3]).RootPage;

        static void CopyDirectory(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (var dir in Directory.GetDirectories(from))
                CopyDirectory(dir, Path.Combine(to, Path.GetFileName(dir)));
        }
    }
}
