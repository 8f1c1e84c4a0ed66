/*
 * Message types for the CommunityToolkit messenger, each wrapping one value (a string, Route,
 * Station or TransportTileViewModel), so recipients can register for a message by its class.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using KransdarTransport.Models;
using KransdarTransport.ViewModels;

namespace Torrador.Models;

public class LocationGrantedPermission(string value) : ValueChangedMessage<string>(value) { }
public class ShowRouteMessage(Route value) : ValueChangedMessage<Route>(value) {}
public class ShowStationMessage(Station value) : ValueChangedMessage<Station>(value) {}
public class RefreshTrafficMessage(string value) : ValueChangedMessage<string>(value) { }
public class UpdateFavoritesMessage(TransportTileViewModel value) : ValueChangedMessage<TransportTileViewModel>(value) { }
