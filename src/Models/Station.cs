/*
 * A stop built from a semicolon-separated record: id, integer latitude and longitude,
 * comma-separated nearby stops and an optional name. Favorite state is kept in Preferences under a
 * key built from the id, so it persists outside the object. Distance is computed from the user's
 * location and cached. Setting it clears the cached text and notifies the dependent display
 * properties.
 */
using KransdarTransport.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Location = Microsoft.Maui.Devices.Sensors.Location;

namespace KransdarTransport.Models;

public class Station : NotifyChanged
{
	public string Id;

	public string PreferenceKey;

	public double Lat;

	public double Lon;

	public Maui.GoogleMaps.Position Position
	{
		get { return new Maui.GoogleMaps.Position(Lat, Lon); }
	}

	public string FavoriteImage
	{
		get
		{
			if (IsFavorites)
				return "Favorite";

			return "Unfavorite";
		}
	}

	public bool IsFavorites
	{
		// Reads the stored value on every access, defaulting to false.
		get { return Preferences.Get(this.PreferenceKey, false); }
		set
		{
			Preferences.Set(this.PreferenceKey, value);
			OnPropertyChanged("IsFavorites");
			OnPropertyChanged("FavoriteImage");
		}
	}

	public bool IsVisibleDistance
	{
		get { return this.Distance > 0; }
	}

	public string DistanceText
	{
		get 
		{
			// The text is built once and cached until Distance changes.
			if(string.IsNullOrEmpty(_distanceText))
				_distanceText = $"{Distance} км.";

			return _distanceText;
		}
	}

	public string _distanceText;

	double _disatance;
	public double Distance
	{
		get { return _disatance; }
		set
		{
			SetProperty(ref _disatance, value);
			// Clearing the cached text makes DistanceText rebuild from the new value.
			_distanceText = null;
			OnPropertyChanged(nameof(DistanceText));
			OnPropertyChanged(nameof(IsVisibleDistance));
		}
	}

	public List<string> NearStops { get; set; }

	public string Name { get; set; }
	public string Description { get; set; }

	public bool IsShow = true;

	public Station(string info, Station previousStation)
	{
		var split = info.Split(';');
		this.Id = split[0];
		this.PreferenceKey = "StationFavorites_" + this.Id;

		try
		{
			// Coordinates are scaled integers, so 4503512 becomes 45.03512; bad or missing fields
			// are swallowed and leave 0.
			var lon = int.Parse(split[2]);
			var lat = int.Parse(split[1]);
			this.Lat = lat / 100000f;
			this.Lon = lon / 100000f;
		}
		catch (Exception)
		{
		}

		if (split.Length >= 4)
		{
			var arrNearStopts = split[3].Split(',');
			this.NearStops = arrNearStopts.ToList();
		}
		else
		{
			this.NearStops = new List<string>();
		}

		if (split.Length >= 5)
			this.Name = split[4];
		else
		{
			// Without a name field, the name is copied from the previous station when one is
			// given.
			if (previousStation != null)
			{
				this.Name = previousStation.Name;
				return;
			}
		}
	}

	public double DistanceForMe(Location mePosition)
	{
		// Any nonzero Distance is reused, so later positions do not change it; a null position
		// returns 0 without caching.
		if (this.Distance != 0)
			return this.Distance;

		if (mePosition == null)
			return 0;

		var point = new Microsoft.Maui.Devices.Sensors.Location(this.Lat, this.Lon);
		double distance = Microsoft.Maui.Devices.Sensors.Location.CalculateDistance(mePosition, point, Microsoft.Maui.Devices.Sensors.DistanceUnits.Kilometers);
		this.Distance = Math.Round(distance, 2);

		return Distance;
	}
}
