/*
 * Click handler adds 45 to Rotate and animates img to that absolute angle; the page is its own
 * binding context.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace KransdarTransport.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        public int Rotate { get; set; } = 45;
        public AboutPage()
        {
            InitializeComponent();
            this.BindingContext = this;
        }

        private async void Click(object sender, EventArgs e)
        {
            // Rotate starts at 45, so the first click turns the image to 90 degrees and the second
            // to 135.
            Rotate+=(45);
            await img.RotateTo(Rotate);
        }
    }
}
