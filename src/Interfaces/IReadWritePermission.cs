/*
 * An asynchronous permission contract where both the check and the request return a MAUI
 * PermissionStatus.
 */
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;

namespace KransdarTransport.Interfaces
{
    public interface IReadWritePermission
    {
        Task<PermissionStatus> CheckStatusAsync();
        Task<PermissionStatus> RequestAsync();
    }
}
