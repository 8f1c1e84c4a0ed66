using System.Collections.Generic;
using Microsoft.Maui.ApplicationModel;
using KransdarTransport.Interfaces;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace KransdarTransport.Droid;

public class ReadWriteStorageAndLocationPermission : BasePlatformPermission, IReadWritePermission
{
#if ANDROID
	/// <summary>
	/// All four are runtime permissions, so a request asks for storage and location together.
	/// </summary>
	public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new List<(string androidPermission, bool isRuntime)>
	{
		(global::Android.Manifest.Permission.ReadExternalStorage, true),
		(global::Android.Manifest.Permission.WriteExternalStorage, true),
		(global::Android.Manifest.Permission.AccessCoarseLocation, true),
		(global::Android.Manifest.Permission.AccessFineLocation, true)
	}.ToArray();
#endif
}
