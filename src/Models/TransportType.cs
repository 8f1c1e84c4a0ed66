/*
 * Transport kinds with explicit values, where Favorite is minus one and All is four.
 */
namespace KransdarTransport.Models
{
    public enum TransportType
    {
        Unknown = 0,
        TrolleyBus = 1,
        Tram = 3,
        Bus = 2,
        Favorite = -1,
        All = 4
    }
}
