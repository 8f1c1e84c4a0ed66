/*
 * An asynchronous contract that renders background pins from an observable collection of
 * TransportInfo items.
 */
using KransdarTransport.Models;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace KransdarTransport.Service
{
    public interface IPinRenderService
    {
        Task RenderBackgroundPins(ObservableCollection<TransportInfo> infoes);
    }
}
