/*
 * A list cell whose layout comes from its XAML, which is compiled at build time.
 */
using KransdarTransport.Models;
using Microsoft.Maui.Controls.Xaml;
using System.Runtime.CompilerServices;

namespace KransdarTransport.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ScheduleCell : ViewCell
{
    public ScheduleCell()
    {
        // Loads the cell's views from that XAML.
        InitializeComponent();
    }
}
