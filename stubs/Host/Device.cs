// Headless host (the phone's stand-in): the device services the app reaches through MAUI
// Essentials. Preferences live in a JSON file so they survive a restart; the launcher, share sheet
// and mail composer print and record what they would open; the location and the answer to every
// permission request are the device's settings below.
using System.Reflection;
using HarmonyLib;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Newtonsoft.Json;

namespace KransdarTransport.Host
{
    public class Device : IPreferences, ILauncher, IShare, IEmail, IGeolocation
    {
        readonly string preferencesFile;
        readonly Dictionary<string, string> preferences;

        public Device(string preferencesFile)
        {
            this.preferencesFile = preferencesFile;
            preferences = File.Exists(preferencesFile)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(preferencesFile))
                : new Dictionary<string, string>();
        }

        /// <summary>
        /// The answer to every permission check and request.
        /// </summary>
        public static PermissionStatus PermissionAnswer { get; set; } = PermissionStatus.Granted;

        /// <summary>
        /// Where the device is: Krasnodar's Theatre Square.
        /// </summary>
        public Location Location { get; set; } = new Location(45.0355, 38.9753);

        /// <summary>
        /// What the launcher, the share sheet and the mail composer were asked to open, in order.
        /// </summary>
        public List<string> Opened { get; } = new();

        /// <summary>
        /// Sets this device as MAUI Essentials' implementation of each service.
        /// </summary>
        public void Install()
        {
            SetDefault(typeof(Preferences), this);
            SetDefault(typeof(Launcher), this);
            SetDefault(typeof(Share), this);
            SetDefault(typeof(Email), this);
            SetDefault(typeof(Geolocation), this);

            var harmony = new Harmony("KransdarTransport.Host.Permissions");
            var basePermission = typeof(Permissions.BasePlatformPermission);
            var answer = new HarmonyMethod(typeof(Device).GetMethod(nameof(AnswerPermission), BindingFlags.Static | BindingFlags.NonPublic));
            harmony.Patch(basePermission.GetMethod(nameof(Permissions.BasePlatformPermission.CheckStatusAsync)), prefix: answer);
            harmony.Patch(basePermission.GetMethod(nameof(Permissions.BasePlatformPermission.RequestAsync)), prefix: answer);
        }

        static void SetDefault(Type essentials, object implementation)
        {
            essentials.GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, new[] { implementation });
        }

        static bool AnswerPermission(ref Task<PermissionStatus> __result)
        {
            __result = Task.FromResult(PermissionAnswer);
            return false;
        }

        void Record(string what)
        {
            lock (Opened)
                Opened.Add(what);
            Console.WriteLine(what);
        }

        #region Preferences

        public bool ContainsKey(string key, string sharedName = null)
        {
            lock (preferences)
                return preferences.ContainsKey(key);
        }

        public void Remove(string key, string sharedName = null)
        {
            lock (preferences)
            {
                preferences.Remove(key);
                Save();
            }
        }

        public void Clear(string sharedName = null)
        {
            lock (preferences)
            {
                preferences.Clear();
                Save();
            }
        }

        public void Set<T>(string key, T value, string sharedName = null)
        {
            lock (preferences)
            {
                preferences[key] = JsonConvert.SerializeObject(value);
                Save();
            }
        }

        public T Get<T>(string key, T defaultValue, string sharedName = null)
        {
            lock (preferences)
                return preferences.TryGetValue(key, out var value) ? JsonConvert.DeserializeObject<T>(value) : defaultValue;
        }

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(preferencesFile))!);
            File.WriteAllText(preferencesFile, JsonConvert.SerializeObject(preferences, Formatting.Indented));
        }

        #endregion

        #region Launcher, share sheet, mail composer

        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

        public Task<bool> OpenAsync(Uri uri)
        {
            Record("Open: " + uri);
            return Task.FromResult(true);
        }

        public Task<bool> OpenAsync(OpenFileRequest request)
        {
            Record("Open file: " + request.File?.FullPath);
            return Task.FromResult(true);
        }

        public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);

        public Task RequestAsync(ShareTextRequest request)
        {
            Record("Share: " + string.Join(" ", new[] { request.Title, request.Text, request.Uri }.Where(p => !string.IsNullOrEmpty(p))));
            return Task.CompletedTask;
        }

        public Task RequestAsync(ShareFileRequest request)
        {
            Record("Share file: " + request.File?.FullPath);
            return Task.CompletedTask;
        }

        public Task RequestAsync(ShareMultipleFilesRequest request)
        {
            Record("Share files: " + string.Join(", ", request.Files.Select(f => f.FullPath)));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Whether the device has a mail client; without one composing fails as on the platform.
        /// </summary>
        public bool IsComposeSupported { get; set; } = true;

        public Task ComposeAsync(EmailMessage message)
        {
            if (!IsComposeSupported)
                throw new FeatureNotSupportedException();
            Record($"Email to {string.Join(", ", message.To)}: {message.Subject}\n{message.Body}");
            return Task.CompletedTask;
        }

        #endregion

        #region Geolocation

        public Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Location);

        public Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) =>
            IsEnabled ? Task.FromResult(Location) : throw new FeatureNotEnabledException();

        public bool IsListeningForeground => false;

        /// <summary>
        /// Whether location services are on; when off, asking for the location fails as on the platform.
        /// </summary>
        public bool IsEnabled { get; set; } = true;

        public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request) => Task.FromResult(false);

        public void StopListeningForeground()
        {
        }

        public event EventHandler<GeolocationLocationChangedEventArgs> LocationChanged { add { } remove { } }

        public event EventHandler<GeolocationListeningFailedEventArgs> ListeningFailed { add { } remove { } }

        #endregion
    }
}
