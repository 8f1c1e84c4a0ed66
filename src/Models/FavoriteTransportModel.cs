/*
 * Stores a favorite as a transport type plus a route number, built from a TransportInfo or from a
 * Route whose group name CommonHelper converts to a type.
 */
using KransdarTransport.Helpers;

namespace KransdarTransport.Models;

public class FavoriteTransportModel
{
	public TransportType TypeOfTransport { get; set; }
	public string Number { get; set; }

	public FavoriteTransportModel() { }

	public FavoriteTransportModel(TransportInfo info)
	{
		this.Number = info.Number;
		this.TypeOfTransport = info.Type;
	}

	public FavoriteTransportModel(Route route)
	{
		this.Number = route.NumberString;
		this.TypeOfTransport = CommonHelper.TextToType(route.GroupName);
	}
}
