/*
 * Groups the arrivals for one route and transport type, with title and image taken from
 * CommonHelper. Items are sorted by arrival time. NearTime is the earliest arrival minus the
 * current time of day and is recomputed only when RefeshNearTime is called.
 */
using KransdarTransport.Helpers;
using KransdarTransport.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace KransdarTransport.Models;

public class ScheduleGroupModel : BaseViewModel
{
	List<ScheduleModel> _items;
	public List<ScheduleModel> Items { get { return _items; } set { SetProperty(ref _items, value); } }

	public string RouteNumber { get; set; }

	public TimeSpan _nearTime;
	public TimeSpan NearTime { get { return _nearTime; } set { SetProperty(ref _nearTime, value); } }
	public string Image { get; set; }
	public TransportType TransportType { get; set; }

	public ScheduleGroupModel(TransportType type, string routeNumber, List<ScheduleModel> all)
	{
		Title = CommonHelper.TypeToText(type);
		Image = CommonHelper.TypeToImage(type);
		this.RouteNumber = routeNumber;

		Items = all.OrderBy(s => s.TimeToArrive).ToList();
		TransportType = type;
		RefeshNearTime();
	}

	public void RefeshNearTime()
	{
		// Min throws on an empty list, so the constructor needs at least one item.
		var time = Items.Min(x => x.TimeToArrive);
		NearTime = time.Subtract(DateTime.Now.TimeOfDay);
	}
}
