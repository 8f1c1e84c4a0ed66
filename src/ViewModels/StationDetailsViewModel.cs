/*
 * Holds one station's schedule for a details view. The constructor wires RefreshCommand to
 * LoadData and starts a first load at once. LoadData replaces the whole Schedule list from the API
 * while IsRefresh is true. RefreshTime lets a caller update each group's near time without
 * reloading.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;
using KransdarTransport.Models;

namespace KransdarTransport.ViewModels;

public class StationDetailsViewModel : BaseViewModel
{
    private bool _isRefresh;
    private List<ScheduleGroupModel> _schedule;

    public ICommand RefreshCommand { get; set; }

    public bool IsRefresh
    {
        get => _isRefresh;

        set => SetProperty(ref _isRefresh, value);
    }

    public Station Station { get; set; }

    public List<ScheduleGroupModel> Schedule
    {
        get => _schedule;

        set => SetProperty(ref _schedule, value);
    }

    public StationDetailsViewModel(Station station)
    {
        RefreshCommand = new Command(LoadData);
        Station = station;
        LoadData();
    }

    internal void RefreshTime()
    {
        // Schedule is null until a load succeeds, so before that this does nothing.
        if (Schedule != null)
        {
            foreach (var item in Schedule)
            {
                item.RefeshNearTime();
            }
        }
    }

    /// <summary>
    /// async void so it can back a Command; a failed load is reported and keeps the last schedule.
    /// </summary>
    private async void LoadData()
    {
        IsRefresh = true;
        try
        {
            Schedule = await API.LoadSchedule(Station.Id);
        }
        catch (Exception ex)
        {
            Constants.AnalyticsService.ReportError(ex);
        }
        IsRefresh = false;
    }
}
