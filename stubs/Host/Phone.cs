// Headless host (the phone's stand-in): starts the app as the platform would. It installs the
// main loop and the device, points API.Client at the feed stand-in, builds MauiProgram, creates
// the window and runs OnStart on the main thread.
using KransdarTransport.Views;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;

namespace KransdarTransport.Host
{
    public class Phone
    {
        static readonly object startLock = new();

        /// <summary>
        /// The one main thread of the process.
        /// </summary>
        public static MainLoop Loop { get; } = new();

        Phone(Device device, FeedHandler feed, App app, Window window)
        {
            Device = device;
            Feed = feed;
            App = app;
            Window = window;
        }

        public Device Device { get; }
        public FeedHandler Feed { get; }
        public App App { get; }
        public Window Window { get; }

        public MainPage MainPage => (MainPage)Window.Page;

        public static string DefaultDataDir => Path.Combine(AppContext.BaseDirectory, "data");

        /// <summary>
        /// Starts the app with its preferences in preferencesFile and the feed from dataDir.
        /// </summary>
        public static Phone Start(string preferencesFile, string dataDir = null)
        {
            lock (startLock)
            {
                DispatcherProvider.SetCurrent(Loop);

                var device = new Device(preferencesFile);
                device.Install();
                DependencyService.Register<IFontNamedSizeService, FontSizes>();

                var feed = new FeedHandler(dataDir ?? DefaultDataDir);
                API.Client = new HttpClient(feed);

                return Loop.Invoke(() =>
                {
                    var mauiApp = MauiProgram.CreateMauiApp();
                    var app = (App)mauiApp.Services.GetRequiredService<IApplication>();
                    var context = new MauiContext(mauiApp.Services);
                    var window = (Window)((IApplication)app).CreateWindow(new ActivationState(context));
                    window.Handler = new WindowHandler(context);
                    ((IWindow)window).Created();
                    ((IWindow)window).Activated();
                    return new Phone(device, feed, app, window);
                });
            }
        }
    }

    /// <summary>
    /// The window's handler: no platform window, only the MAUI context whose services (the
    /// animation manager among them) the pages in the window find through it.
    /// </summary>
    class WindowHandler : IElementHandler
    {
        public WindowHandler(IMauiContext mauiContext)
        {
            MauiContext = mauiContext;
        }

        public object PlatformView => null;
        public IElement VirtualView { get; private set; }
        public IMauiContext MauiContext { get; private set; }

        public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;
        public void SetVirtualView(IElement view) => VirtualView = view;
        public void UpdateValue(string property) { }
        public void Invoke(string command, object args = null) { }
        public void DisconnectHandler() => VirtualView = null;
    }
}
