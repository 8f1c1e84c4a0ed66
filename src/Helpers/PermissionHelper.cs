using CommunityToolkit.Mvvm.Messaging;
using KransdarTransport.Interfaces;
using Torrador.Models;

namespace KransdarTransport.Helpers
{
    public static class PermissionHelper
    {
        /// <summary>
        /// Asks for storage and location through the registered IReadWritePermission; once granted,
        /// the map is told through LocationGrantedPermission.
        /// </summary>
        public static async Task RequestMapPermission()
        {
            var permission = DependencyService.Get<IReadWritePermission>();
            var status = await permission.CheckStatusAsync();
            if (status != PermissionStatus.Granted)
                status = await permission.RequestAsync();

            if (status == PermissionStatus.Granted)
                WeakReferenceMessenger.Default.Send(new LocationGrantedPermission(nameof(LocationGrantedPermission)));
        }
    }
}
