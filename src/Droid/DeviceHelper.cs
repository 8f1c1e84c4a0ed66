/*
 * Counts a device as high-performance when it is not flagged low-RAM, has at least four cores and
 * reports a memory class of at least 128 MB.
 */
using Android.App;
using Android.Content;
using Java.Lang;
using Microsoft.Maui.ApplicationModel;

namespace KransdarTransport.Droid;

public static class DeviceHelper
{
	public static bool IsHighPerformanceDevice()
	{
		ActivityManager? activityManager =
			Platform.AppContext.GetSystemService(Context.ActivityService) as ActivityManager;

		var coresCount = Runtime.GetRuntime()!.AvailableProcessors();

		return !activityManager!.IsLowRamDevice && coresCount >= 4 && activityManager.MemoryClass >= 128;
	}
}
