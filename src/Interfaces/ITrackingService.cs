/*
 * A contract with one method, RequestAppTracking, which platform code must implement.
 */
using KransdarTransport.Views;

namespace KransdarTransport.Interfaces
{
    public interface ITrackingService
    {
        void RequestAppTracking();
    }
}
