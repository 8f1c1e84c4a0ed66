/*
 * ScrollView subclass that adds nothing beyond the base ScrollView behaviour.
 */
using Microsoft.Maui.Controls;

namespace KransdarTransport.Custom
{
    public class OnBoardingScroll : ScrollView
    {
        public OnBoardingScroll()
        {
        }
    }
}
