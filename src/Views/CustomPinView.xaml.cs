/*
 * Displays a transport pin whose XAML bindings read a TransportInfo, which the constructor both
 * stores and binds.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using KransdarTransport.Models;

namespace KransdarTransport.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CustomPinView : AbsoluteLayout
{
    /// <summary>
    /// Includes visibility, so a shown and a hidden pin for the same vehicle get different Ids.
    /// </summary>
    public string Id { get { return $"{_info.TypeText}{_info.Number}{_info.IsVisible}"; } }
    public bool IsVisiblePin { get => _info.IsVisible; }

    private TransportInfo _info { get; set; }

    public CustomPinView(TransportInfo info)
    {
        InitializeComponent();
        _info = info;
        BindingContext= info;
    }

    public CustomPinView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Rebinds only the display; Id and IsVisiblePin still read the info given to the constructor.
    /// </summary>
    public void UpdateView(TransportInfo info)
    {
        BindingContext = info;
    }
}
