/*
 * Builds a route from semicolon-separated text records. ParseInfo must run first: it sets the
 * number and direction, and for the a-b direction also the start and end stops, then stores that
 * direction's stations. ParseAdditionalInfo adds further directions keyed by field 8, and
 * ParsePath collects path lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KransdarTransport.Helpers;

namespace KransdarTransport.Models;

public class RouteModel
{
	private const string NotFound = "не найдено";
	public string Number { get; set; }

	public TransportType Type { get; set; }

	/// <summary>
	/// a-b / b-a
	/// </summary>
	public string Direction { get; set; }
	public string NameDirection { get; set; }

	public string StreetToStreet { get; set; }
	public string StartStop { get; set; }
	public string EndStop { get; set; }

	public List<string> PathList { get; set; }

	public string StationsListSource { get; set; }

	public Dictionary<string, RouteDirectionModel> StationsDictionary { get; set; }

	public RouteModel()
	{
		this.PathList = new List<string>();
		this.StationsDictionary = new Dictionary<string, RouteDirectionModel>();
	}

	public void ParseInfo(string data)
	{
		string[] split = data.Split(';');

		this.Number = split[0];
		this.Direction = split[8];
		this.NameDirection = split[9];

		if (this.Direction == "a-b")
		{
			this.StreetToStreet = split[10];
			// "Street A — Street B" gives start "Street A" and end "Street B"; without the
			// separator the end becomes the NotFound text.
			var splitStreetStartEnd = this.StreetToStreet.Split(" — ");
			string start = splitStreetStartEnd == null ? NotFound : splitStreetStartEnd[0].Trim();
			string end = splitStreetStartEnd.Length < 2 ? NotFound : splitStreetStartEnd[1].Trim();
			this.StartStop = start;
			// Upper-cases only the first character of the end stop.
			this.EndStop = end[0].ToString().ToUpper() + end[1..];
		}

		RouteDirectionModel info = CreateRouteDirectionModel(split);
		// Dictionary.Add throws if the same direction key is added twice.
		this.StationsDictionary.Add(Direction, info);
	}

	public void ParsePath(string data)
	{
		string[] split = data.Split(';');
		// Only single-field lines that do not contain "nwB" count as path entries.
		if (split.Length == 1 && !split[0].Contains("nwB"))
			this.PathList.Add(split[0]);
	}

	public void ParseAdditionalInfo(string data)
	{
		string[] split = data.Split(';');
		RouteDirectionModel info = CreateRouteDirectionModel(split);
		this.StationsDictionary.Add(split[8], info);
	}

	/// <summary>
	/// Field 10 is the street-to-street name and field 13 a comma-separated station list.
	/// </summary>
	private RouteDirectionModel CreateRouteDirectionModel(string[] split)
	{
		return new RouteDirectionModel
		{
			StreetToStreet = split[10],
			StationList = split[13].Split(',').ToList()
		};
	}
}
