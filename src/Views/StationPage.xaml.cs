/*
 * Code-behind that binds the page to a station view model, sends each search-text change to its
 * filter command, and loads data when called.
 */
using KransdarTransport.ViewModels;

namespace KransdarTransport.Views;

public partial class StationPage : ContentPage
{
	public StationViewModel vm;

	public StationPage()
	{
		InitializeComponent();
		vm = new StationViewModel(Navigation);
		NavigationPage.SetHasNavigationBar(this, false);
		BindingContext = vm;
	}

	private void OnTextChanged(object sender, TextChangedEventArgs e)
	{
		vm.OnFilterStationsCommand.Execute(e.NewTextValue);
	}

    public async Task LoadPageData()
    {
        Constants.AnalyticsService.TrackEvent("Show StationPage");
        // The analytics event is logged before this await, so it is recorded even if loading
        // throws.
        await vm.OnAppearing();
    }
}
