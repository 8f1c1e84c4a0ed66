/*
 * An ad provider contract with an initialization flag, an init call and interstitial display.
 */
namespace KransdarTransport.Services
{
    public interface IAdService
    {
        bool IsInited { get; }

        void InitService();

        void ShowInterstisial();
    }
}
