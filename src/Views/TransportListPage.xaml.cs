/*
 * Runs the transport list: the view model is asked to add tiles each time the page appears, and
 * the favourites switch filters those tiles.
 */
using KransdarTransport.ViewModels;

namespace KransdarTransport.Views;

public partial class TransportListPage : ContentPage
{
    public TransportListViewModel vm;

    public TransportListPage()
    {
        InitializeComponent();
        vm = new TransportListViewModel();
        BindingContext = vm;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await vm.AddTiles();
    }

    private void OnFavoriteToggled(object sender, ToggledEventArgs e)
    {
        vm.FilterTiles(e.Value);
    }
}
