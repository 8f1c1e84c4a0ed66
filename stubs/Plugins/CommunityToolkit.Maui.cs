// Stand-in for CommunityToolkit.Maui (not served here): the status bar calls. A headless phone has
// no status bar, so the style is only kept.
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]

namespace CommunityToolkit.Maui.Core
{
    public enum StatusBarStyle
    {
        Default,
        LightContent,
        DarkContent
    }
}

namespace CommunityToolkit.Maui.Core.Platform
{
    public static class StatusBar
    {
        public static Core.StatusBarStyle Style { get; private set; }

        public static void SetStyle(Core.StatusBarStyle statusBarStyle)
        {
            Style = statusBarStyle;
        }
    }
}

namespace CommunityToolkit.Maui.Behaviors
{
    public class StatusBarBehavior : Behavior<Page>
    {
        public Color StatusBarColor { get; set; }

        public Core.StatusBarStyle StatusBarStyle { get; set; }
    }
}
