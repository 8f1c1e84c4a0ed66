/*
 * A layout that shows a single image chosen from the transport type passed to its constructor. It
 * keeps the chosen file name and the type in public properties.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace KransdarTransport.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagePin : AbsoluteLayout
    {
        public string ImageName { get; set; }
        public Models.TransportType TransportType {
            get;
            set;
        }
        public ImagePin(Models.TransportType type)
        {            
            // This call must come before the switch, because it creates img, which the cases set.
            InitializeComponent();

            TransportType = type;

            // Only Bus, TrolleyBus and Tram are handled here; any other value leaves ImageName
            // null and does not change img's source.
            switch(type)
            {
                case Models.TransportType.Bus: {
                    ImageName = "BusPin.png";
                    img.Source = ImageName;
                    break;
                }
                case Models.TransportType.TrolleyBus:
                {
                    ImageName = "TrolleyPin.png";
                    img.Source = ImageName;
                    break;
                }
                case Models.TransportType.Tram:
                {
                    ImageName = "TramPin.png";
                    img.Source = ImageName;
                    break;
                }
            }
        }
    }
}
