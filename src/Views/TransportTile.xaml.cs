/*
 * Code-behind for a tile view that loads its compiled XAML and removes the border shadow on iOS
 * when its binding context is a TransportTileViewModel.
 */
using KransdarTransport.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Controls.Xaml;
using FFImageLoading.Maui;

namespace KransdarTransport.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransportTile : ContentView
    {
        public TransportTile()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // This runs on every context change, after base handling, and a cleared shadow is
            // never restored if the context later becomes a different type.
            if (DeviceInfo.Platform == DevicePlatform.iOS &&
                BindingContext is TransportTileViewModel)
            {
                borderView.Shadow = null;
            }
        }
    }
}
