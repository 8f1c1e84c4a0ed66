using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Platform;
using CommunityToolkit.Mvvm.Messaging;
using Torrador.Models;
using KransdarTransport.Models;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace KransdarTransport.Views;

public partial class MainPage : TabbedPage
{
	public MainPage()
	{        
        InitializeComponent();
	}
    protected override void OnDisappearing()
    {
        // Registration lives in OnAppearing and removal here, so the tab page reacts to show
        // requests only while it is on screen; without unregistering, the next OnAppearing would
        // register again for the same recipient and message type.
        WeakReferenceMessenger.Default.Unregister<ShowStationMessage>(this);
        WeakReferenceMessenger.Default.Unregister<ShowRouteMessage>(this);
    }
    protected override void OnAppearing()
    {
        WeakReferenceMessenger.Default.Register<ShowStationMessage>(this, (r, m) =>
        {
            // Messages can be sent from any thread, and switching tabs touches UI, so the handler
            // is posted to the main thread.
            MainThread.BeginInvokeOnMainThread(() =>
               OnShowStation(m.Value));
        });
        WeakReferenceMessenger.Default.Register<ShowRouteMessage>(this, (r, m) =>
        {
            MainThread.BeginInvokeOnMainThread(() =>
             OnChangeRoute(m.Value));
        });
        StatusBar.SetStyle(StatusBarStyle.LightContent);
    }

    private void OnChangeRoute(Route obj)
    {
        // The map tab must stay first in the XAML, with MapPage as its root page; otherwise
        // requests are dropped (and logged on Android).
        if (Children[0] is not NavigationPage navigationPage)
        {
#if ANDROID
            Android.Util.Log.Error("#map#", "NavigationPage is null");
#endif
            return;
        }
        
        if(navigationPage.CurrentPage is not MapPage page)
        {
#if ANDROID
            Android.Util.Log.Error("#map#", "MapPage is null");
#endif
            return;
        }
        
        // Set before the tab switch so MapPage sees it when it appears.
        page.isSearch = true;
        
        CurrentPage = navigationPage;
        
        // A null route still switches to the map tab.
        if (obj != null)
            page.OnChangeRoute(obj);
        
    }

    private void OnShowStation(Station station)
    {
        if (Children[0] is not NavigationPage navigationPage)
        {
#if ANDROID
            Android.Util.Log.Error("#map#", "NavigationPage is null");
#endif
            return;
        }

        if (navigationPage.CurrentPage is not MapPage page)
        {
#if ANDROID
            Android.Util.Log.Error("#map#", "MapPage is null");
#endif
            return;
        }        

        CurrentPage = navigationPage;

        page.OnShowStation(station);
    }

    protected override void OnCurrentPageChanged()
    {
        if (CurrentPage is not TransportListPage)
        {
            if (CurrentPage is NavigationPage navigationPage)
            {
                if (navigationPage.CurrentPage is StationPage page)
                    Task.Run(page.LoadPageData);
            }
        }
    }
}
