// Stand-in for Maui.GoogleMaps (not served here): the map control without the Google Maps SDK.
// It keeps its pins and polylines as plain lists, builds pins from ItemsSource through
// ItemTemplate, and raises PinClicked and MapClicked when SendPinClicked and SendMapClicked stand
// in for the renderer's taps.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Maui.GoogleMaps
{
    public class Map : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(Map), null,
            propertyChanged: (b, o, n) => ((Map)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            nameof(ItemTemplate), typeof(DataTemplate), typeof(Map), null,
            propertyChanged: (b, o, n) => ((Map)b).ResetItems());

        public static readonly BindableProperty MyLocationEnabledProperty = BindableProperty.Create(
            nameof(MyLocationEnabled), typeof(bool), typeof(Map), false);

        public static readonly BindableProperty IsTrafficEnabledProperty = BindableProperty.Create(
            nameof(IsTrafficEnabled), typeof(bool), typeof(Map), false);

        readonly List<(object item, Pin pin)> itemPins = new();

        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public IList<Polyline> Polylines { get; } = new ObservableCollection<Polyline>();

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public bool MyLocationEnabled
        {
            get => (bool)GetValue(MyLocationEnabledProperty);
            set => SetValue(MyLocationEnabledProperty, value);
        }

        public bool IsTrafficEnabled
        {
            get => (bool)GetValue(IsTrafficEnabledProperty);
            set => SetValue(IsTrafficEnabledProperty, value);
        }

        /// <summary>
        /// The region the camera was last moved to.
        /// </summary>
        public MapSpan VisibleRegion { get; private set; }

        public event EventHandler<PinClickedEventArgs> PinClicked;

        public event EventHandler<MapClickedEventArgs> MapClicked;

        public void MoveToRegion(MapSpan mapSpan, bool animate = true)
        {
            VisibleRegion = mapSpan;
        }

        /// <summary>
        /// What the renderer does when a pin is tapped. Returns whether a handler took the tap.
        /// </summary>
        public bool SendPinClicked(Pin pin)
        {
            var args = new PinClickedEventArgs(pin);
            PinClicked?.Invoke(this, args);
            return args.Handled;
        }

        /// <summary>
        /// What the renderer does when the map itself is tapped.
        /// </summary>
        public void SendMapClicked(Position point)
        {
            MapClicked?.Invoke(this, new MapClickedEventArgs(point));
        }

        void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnItemsChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnItemsChanged;
            ResetItems();
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                        AddItem(item);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                        RemoveItem(item);
                    break;
                default:
                    ResetItems();
                    break;
            }
        }

        void ResetItems()
        {
            foreach (var (_, pin) in itemPins)
                Pins.Remove(pin);
            itemPins.Clear();

            if (ItemsSource == null || ItemTemplate == null)
                return;
            foreach (var item in ItemsSource)
                AddItem(item);
        }

        void AddItem(object item)
        {
            if (ItemTemplate == null)
                return;
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var pin = (Pin)template.CreateContent();
            pin.BindingContext = item;
            itemPins.Add((item, pin));
            Pins.Add(pin);
        }

        void RemoveItem(object item)
        {
            var index = itemPins.FindIndex(p => Equals(p.item, item));
            if (index < 0)
                return;
            Pins.Remove(itemPins[index].pin);
            itemPins.RemoveAt(index);
        }
    }

    public class PinClickedEventArgs : EventArgs
    {
        public PinClickedEventArgs(Pin pin)
        {
            Pin = pin;
        }

        public Pin Pin { get; }

        public bool Handled { get; set; }
    }

    public class MapClickedEventArgs : EventArgs
    {
        public MapClickedEventArgs(Position point)
        {
            Point = point;
        }

        public Position Point { get; }
    }
}
