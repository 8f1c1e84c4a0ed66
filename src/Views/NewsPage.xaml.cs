/*
 * Shows a news list bound to a view model, opens a detail page when an item is tapped, and loads
 * more items as the list nears its end. The constructor starts the first load without awaiting it,
 * and the flag stops later LoadPageData calls from loading again.
 */
using KransdarTransport.Models;
using KransdarTransport.ViewModels;

namespace KransdarTransport.Views;

public partial class NewsPage : ContentPage
{
    NewsViewModel vm;
    private bool isFirstShow = true;

    public NewsPage()
    {
        InitializeComponent();
        vm = new NewsViewModel();
        BindingContext = vm;
        NavigationPage.SetHasNavigationBar(this, false);
        LoadPageData().ConfigureAwait(false);
    }
    async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        var newsItem = e.Item as News;
        await Navigation.PushAsync(new DetailNewsPage(newsItem));
    }

    async void Handle_ItemAppearing(object sender, ItemVisibilityEventArgs e)
    {
        // Triggers on the second-to-last item; with 10 items, index 8 appearing tracks an event
        // and loads more.
        if (e.ItemIndex == vm.AllTransaportNews.Count - 2)
        {
            Constants.AnalyticsService.TrackEvent("ReadNews");
            await vm.Load();
        }
    }
    public async Task LoadPageData()
    {
        Constants.AnalyticsService.TrackEvent("ShowNews");
        // The event is tracked on every call, but the load happens only once.
        if (isFirstShow)
        {
            await vm.Load();
            isFirstShow = false;
        }
    }
}
