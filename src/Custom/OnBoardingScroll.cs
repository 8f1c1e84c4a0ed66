using Xamarin.Forms;

namespace KransdarTransport.Custom
{
    /// <summary>
    /// Adds nothing to ScrollView; it exists as its own type.
    /// </summary>
    public class OnBoardingScroll : ScrollView
    {
        public OnBoardingScroll()
        {
        }
    }
}
