/*
 * Route holds one route's display number, numeric value, icon, group name and transport type.
 * RouteGroup is a titled list of routes whose contents are copied from the given list when it is
 * constructed.
 */
using System;
using System.Collections.Generic;
using KransdarTransport.Helpers;

namespace KransdarTransport.Models;

public class Route
{
	public string NumberString { get; set; }
	public decimal Number { get; set; }
	public string Icon { get; set; }
	public string GroupName { get; set; }
	public TransportType Type { get; set; }

	public bool IsFavorites { get; set; }

	public Route(string name, string icon, string groupName, decimal number, TransportType type)
	{
		this.NumberString = name;
		this.Icon = icon;
		this.GroupName = groupName;
		this.Number = number;
		this.Type = type;
	}
}

public class RouteGroup : List<Route>
{
	public string Title { get; set; }

	public RouteGroup(string title, List<Route> all) : base(all)
	{
		this.Title = title;
	}
}
