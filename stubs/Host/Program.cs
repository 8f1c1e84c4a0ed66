// Headless host (the phone's stand-in): starts the app and keeps it running until it is stopped.
using KransdarTransport.Host;

var preferencesFile = args.Length > 0
    ? args[0]
    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "KransdarTransport", "preferences.json");

var phone = Phone.Start(preferencesFile);
var tabs = Phone.Loop.Invoke(() => string.Join(", ", phone.MainPage.Children.Select(p => p.Title)));
Console.WriteLine($"Started: {tabs}");

var stop = new ManualResetEventSlim();
Console.CancelKeyPress += (s, e) =>
{
    e.Cancel = true;
    stop.Set();
};
AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
stop.Wait();
