using Maui.GoogleMaps;
using System.ComponentModel;

namespace KransdarTransport.Models;

/// <summary>
/// Bindable pin description for the map. Setting PinPosition, Direction, IsVisible or Image raises
/// PropertyChanged with that property's name, so a bound pin moves, rotates, hides or changes its
/// image. The other properties are plain auto-properties, so changing them after binding raises no
/// notification.
/// </summary>
public class PinToMap : INotifyPropertyChanged
{
	public bool IsFlat { get; set; }
	Position _pinPosition;
	/// <summary>
	/// Raises the event even when the new value equals the old one.
	/// </summary>
	public Position PinPosition { get { return _pinPosition; } set { _pinPosition = value;  PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PinPosition")); } }
	float _direction;
	public float Direction { get { return _direction; } set { _direction = value;  PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Direction")); } }
	public string Label { get; set; }
	public string Address { get; set; }

	public event PropertyChangedEventHandler PropertyChanged;

	bool _isVisible;
	public bool IsVisible { get { return _isVisible; } set { _isVisible = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsVisible")); } }
	public int ZIndex { get; set; }
	public string Tag { get; set; }
	BitmapDescriptor _image;
	public BitmapDescriptor Image { get { return _image; } set { _image = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Image")); } }
	public bool IsDraggable { get; set; }
	public string Number { get; set; }
	public string Id { get; set; }

	public TransportType TransportType { get; set; }
}
