/*
 * Navigation page whose size handling can be switched off through a flag; otherwise it behaves as
 * a plain NavigationPage.
 */
using Microsoft.Maui.Controls;

namespace KransdarTransport.Custom
{
    public class CustomNavigationPage : NavigationPage
    {
        public CustomNavigationPage()
        {
        }

        public CustomNavigationPage(Page root) : base(root)
        {
        }

        public bool IgnoreLayoutChange { get; set; } = false;

        protected override void OnSizeAllocated(double width, double height)
        {
            // While the flag is true, the base size-allocation pass for this change is skipped.
            if (!IgnoreLayoutChange)
                base.OnSizeAllocated(width, height);
        }
    }
}
