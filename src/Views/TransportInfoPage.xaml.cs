/*
 * Shows a transport's details through a bound view model and lets the user email a prefilled
 * report about it. The view model is assigned through the ViewModels setter, which also makes it
 * the binding context. SendInfo builds the message subject from that view model's route and
 * number, and analytics events are logged when the page opens and on sending.
 */
using KransdarTransport.ViewModels;
using Microsoft.Maui.ApplicationModel.Communication;
using System;
using System.Collections.Generic;

namespace KransdarTransport.Views;

public partial class TransportInfoPage
{
    public TransportInfoViewModel? _viewModel;

    public TransportInfoViewModel ViewModels
    {
        get => _viewModel;

        internal set
        {
            _viewModel = value;
            // Setting BindingContext here keeps the XAML bindings pointed at whichever view model
            // was assigned last.
            BindingContext = _viewModel;
        }
    }

    public TransportInfoPage()
    {
        InitializeComponent();
        Constants.AnalyticsService.TrackEvent("Open TransportInfoPage");
    }

    private async void SendInfo(object? sender, EventArgs e)
    {
        Constants.AnalyticsService.TrackEvent("Click Send Transport Info");
        // The body is a yes/no checklist template that the user fills in within their mail client
        // before sending.
        EmailMessage message = new()
        {
            Subject = $"Транспорт Краснодар - {_viewModel.Route} {_viewModel.TransportNumber}",
            Body = $"Есть WiFi - Да/Нет{Environment.NewLine}" +
                    $"Низкопольный - Да/Нет{Environment.NewLine}" +
                    $"Два вагона - Да/Нет{Environment.NewLine}" +
                    $"Обогреватель - Да/Нет{Environment.NewLine}" +
                    $"Кондиционер - Да/Нет{Environment.NewLine}" +
                    $" И не забудь добавить фото :)",
            To = new List<string>() { "feedback@transport.example" },
        };
        try
        {
            await Email.ComposeAsync(message);
        }
        catch (FeatureNotSupportedException ex)
        {
            // No mail client on the device.
            Constants.AnalyticsService.ReportError(ex);
        }
    }
}
