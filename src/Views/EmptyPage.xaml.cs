/*
 * A page that only loads its XAML and has an empty click handler.
 */
using System;

namespace KransdarTransport.Views;

public partial class EmptyPage : ContentPage
{
	int count = 0;

	public EmptyPage()
	{
		InitializeComponent();
	}

    private void CounterBtn2_Clicked_1(object sender, EventArgs e)
    {

    }
}
