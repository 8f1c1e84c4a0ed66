/*
 * One route direction: its street-to-street name and its station list as strings.
 */
using System.Collections.Generic;

namespace KransdarTransport.Models
{
	public class RouteDirectionModel
	{
		public string StreetToStreet { get; set; }
		public List<string> StationList { get; set; }
	}
}
