/*
 * Layout view that shows the given number as text.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace KransdarTransport.Views
{
    public partial class TextPin : AbsoluteLayout
    {
        public string Number { get; set; }

        public TextPin(string number)
        {
            // InitializeComponent creates txt, so it must run before the text is set.
            InitializeComponent();
            Number = number;

            txt.Text = number;
        }
    }
}
