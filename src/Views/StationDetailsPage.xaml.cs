/*
 * Shows one station's details through a StationDetailsViewModel and, while the page is visible,
 * asks the view model to refresh its time once a second. A close button appears only for modal
 * use, and the map button hands the station to other parts of the app through the default
 * weak-reference messenger.
 */
using CommunityToolkit.Mvvm.Messaging;
using Torrador.Models;
using KransdarTransport.Models;
using KransdarTransport.ViewModels;

namespace KransdarTransport.Views;

public partial class StationDetailsPage : ContentPage
{
    private StationDetailsViewModel vm;
    private bool isPageClose;

    public StationDetailsPage()
    {
        InitializeComponent();
    }

    public StationDetailsPage(Station station, bool isModal = false)
    {
        InitializeComponent();

        vm = new StationDetailsViewModel(station);
        BindingContext = vm;

        // The close button calls PopModalAsync, so it is shown only when the caller opens this
        // page modally.
        btnCloseModal.IsVisible = isModal;

    }

    //Закрыть карточку модального окна
    private void OnClose(object sender, EventArgs e)
    {
        Navigation.PopModalAsync();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        Constants.AnalyticsService.TrackEvent("Show StationDetailPage");

        isPageClose = false;
        // The device timer keeps calling OnTick every second for as long as OnTick returns true.
        Device.StartTimer(TimeSpan.FromSeconds(1), OnTick);

    } 

    private void ShowOnMapClick(object sender, EventArgs e)
    {
        if (vm.Station != null)
        {
            Constants.AnalyticsService.TrackEvent("Station show on map");
            // The message goes to any recipients registered for ShowStationMessage, and nothing is
            // sent when no station is set.
            WeakReferenceMessenger.Default.Send(new ShowStationMessage(vm.Station));
        }
    }

    private bool OnTick()
    {
        vm.RefreshTime();
        return !isPageClose;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // The running timer sees this flag on its next tick and stops; OnAppearing clears it.
        isPageClose = true;
    }
}
