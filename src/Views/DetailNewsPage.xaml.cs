/*
 * Shows one news item: its fields bind to the page, its Content is wrapped in html tags for the
 * Browser, and an analytics event is logged.
 */
namespace KransdarTransport.Views;

public partial class DetailNewsPage : ContentPage
{
    public DetailNewsPage(Models.News news)
    {
        InitializeComponent();
        BindingContext = news;
        Browser.Source = new HtmlWebViewSource { Html = $@"<html>{news.Content}</html>" };
        Constants.AnalyticsService.TrackEvent("ShowDetailNews");
    }
}
