/*
 * Holds the usable screen height for the subscription modal; it stays -1 until InitHeights
 * computes it from the main page.
 */
using Microsoft.Maui.Controls;

namespace KransdarTransport.ViewModels
{
    public class ModalSubscriptionViewModel : BaseViewModel
    {
        private double _screenHeight = -1;
        public double ScreenHeight
        {
            get { return _screenHeight; }
            set { SetProperty(ref _screenHeight, value); }
        }

        public ModalSubscriptionViewModel()
        {

        }

        internal void InitHeights(double topPaddingPage, double bottomPaddingPage)
        {
            // Example: page height 800 with paddings 40 and 20 gives 800-70-40-20 = 670; this
            // needs Application.Current.MainPage to be set.
            ScreenHeight = Application.Current.MainPage.Height - 70 - topPaddingPage - bottomPaddingPage;
        }
    }
}
