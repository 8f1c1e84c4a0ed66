/*
 * Converts map pin descriptors into native Google Maps bitmap descriptors on Android, drawing
 * custom pins from drawable resources and caching what it builds. ToNative works from the
 * descriptor Id. "Station" returns one cached image. "TextPin_…" builds a route-number label
 * beside a round transport icon, cached per number, type and sector. "ImagePin_…" decodes a stop
 * image, cached per transport type. Any other Id goes to the default factory. The constructor must
 * run before any rendering: it sets the shared decode options, measures the pin and round-icon
 * resources and loads the label bitmap, and every layout depends on these. Paints, typeface,
 * densities and measured text bounds are static, so all instances share them.
 */
using System.Collections.Concurrent;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Graphics;
using KransdarTransport.Helpers;
using KransdarTransport.Models;
using Maui.GoogleMaps;
using Maui.GoogleMaps.Android.Factories;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using BitmapDescriptor = Maui.GoogleMaps.BitmapDescriptor;
using Color = Android.Graphics.Color;
using Paint = Android.Graphics.Paint;
using Rect = Android.Graphics.Rect;

namespace KransdarTransport.Droid;

public sealed class DefailtCachingNativeBitmapDescriptorFactory : IBitmapDescriptorFactory
{
	public DefailtCachingNativeBitmapDescriptorFactory()
	{
		// On low-end devices InPreferQualityOverSpeed is turned off; because the flag is static,
		// later instances keep the lowered setting too.
		if (!DeviceHelper.IsHighPerformanceDevice())
			_isHighQuality = false;

		// The options object is built on first Value access. InMutable lets decoded bitmaps be
		// changed, and InScaled false keeps the resource's own pixel size whatever the screen
		// density.
		bitmapOptions = new Lazy<BitmapFactory.Options>(
			() =>
				new BitmapFactory.Options
				{
					InMutable = true,
					InScaled = false,
					InPreferQualityOverSpeed = _isHighQuality
				});

		// InJustDecodeBounds makes DecodeResource fill only OutWidth and OutHeight without
		// allocating pixels. Both size methods reuse this one instance, so each reads its outputs
		// right after its own decode.
		OnlySizeOptions = new BitmapFactory.Options
		{
			InJustDecodeBounds = true,
			InScaled = false
		};

		// Pin and round-icon sizes must be known before any text or icon pin is laid out.
		_bitmapPinSize = GetBitmapPinSize();
		_bitmapIconRoundSize = GetBitmapIconRoundSize();

		LabelBitmap =
					BitmapFactory.DecodeResource(Platform.AppContext?.Resources, Resource.Drawable.label, bitmapOptions.Value)!;
	}

	private static readonly Lazy<Typeface> _typeface = new(() => Typeface.Create(Typeface.Default, TypefaceStyle.Bold));
	/// <summary>
	/// Measured text bounds keyed by route-number string, shared by all instances.
	/// </summary>
	private static readonly Lazy<ConcurrentDictionary<string, Rect>> _textBounds = new();
	private static bool _isHighQuality = true;
	/// <summary>
	/// Zero means not read yet; the first ToNative call fills it from the current activity's
	/// display density.
	/// </summary>
	private static float _Density = 0;
	private global::Android.Gms.Maps.Model.BitmapDescriptor? _stationImageCache;
	private static Lazy<BitmapFactory.Options> bitmapOptions = null!;
	private static BitmapFactory.Options OnlySizeOptions = null!;

	private static Lazy<Paint> paint = new(() => new Paint
	{
		Color = Color.Black,
	});

	private static Lazy<Paint> whitePaint = new(() => new Paint
	{
		Color = Color.White,
	});
	/// <summary>
	/// Zero until the first non-station ToNative call, which also sets the black paint's text size
	/// and bold typeface.
	/// </summary>
	private static float _scaledDensity = 0f;
	private Bitmap LabelBitmap = null!;

	private (int width, int height) GetBitmapIconRoundSize()
	{
		BitmapFactory.DecodeResource(Platform.AppContext?.Resources, Resource.Drawable.iconround, OnlySizeOptions);

		return (OnlySizeOptions.OutWidth, OnlySizeOptions.OutHeight);
	}

	private (int width, int height) GetBitmapPinSize()
	{
		BitmapFactory.DecodeResource(Platform.AppContext?.Resources, Resource.Drawable.stop, OnlySizeOptions);

		return (OnlySizeOptions.OutWidth, OnlySizeOptions.OutHeight);
	}

	private readonly ConcurrentDictionary<TransportType, global::Android.Gms.Maps.Model.BitmapDescriptor>
		_imageCache = new();

	/// <summary>
	/// Keyed "number_type_sector", matching the last three parts of a TextPin Id.
	/// </summary>
	private readonly ConcurrentDictionary<string, global::Android.Gms.Maps.Model.BitmapDescriptor> _textCache = new();
	private readonly ConcurrentDictionary<string, global::Android.Gms.Maps.Model.BitmapDescriptor> _iconCache = new();
	/// <summary>
	/// Keyed by the transport type's int value and used only by OnRenderIconPin.
	/// </summary>
	private readonly ConcurrentDictionary<int, global::Android.Gms.Maps.Model.BitmapDescriptor> _bitmapCache = new();
	private (int, int) _bitmapIconRoundSize;
	/// <summary>
	/// Round icons are decoded once per type and reused by every text pin.
	/// </summary>
	private readonly ConcurrentDictionary<int, Bitmap> _bitmapIconRoundCache = new();
	private (int, int) _bitmapPinSize;
	/// <summary>
	/// Multiplied by the density, so density 2.0 gives a 28-pixel text size.
	/// </summary>
	private static int fontSize = 14;

	public global::Android.Gms.Maps.Model.BitmapDescriptor ToNative(
		BitmapDescriptor descriptor,
		IMauiContext mauiContext)
	{
		if (_Density == 0)
			_Density = Platform.CurrentActivity!.Resources!.DisplayMetrics!.Density;

		// Station descriptors skip the Id splitting; the image is decoded on the first request and
		// then reused.
		if (descriptor.Id == "Station")
		{
			if (_stationImageCache == null)
			{
				Bitmap bitmap = BitmapFactory.DecodeResource(
					Platform.CurrentActivity?.ApplicationContext?.Resources,
					Resource.Drawable.apple,
					bitmapOptions.Value)!;

				_stationImageCache = BitmapDescriptorFactory.FromBitmap(bitmap);
			}

			return _stationImageCache;
		}

		if (_scaledDensity == 0)
		{
			_scaledDensity = mauiContext.Context.Resources!.DisplayMetrics!.Density;
			paint.Value.TextSize = _scaledDensity * fontSize;
			paint.Value.SetTypeface(_typeface.Value);
		}

		// For example "TextPin_12_1_2" gives number "12", type value 1, sector value 2 and cache
		// key "12_1_2".
		var info = descriptor.Id.Split('_');

		if (info[0] == "TextPin")
		{
			// A failed parse leaves 0, so unreadable type or sector text becomes the enum value 0.
			int.TryParse(info[2], out var typeValue);
			var type = (TransportType)typeValue;
			int.TryParse(info[3], out var _sector);

			// Under concurrent calls GetOrAdd may run the render more than once, but only one
			// result is stored.
			return _textCache.GetOrAdd(
				$"{info[1]}_{info[2]}_{info[3]}",
				_ => OnRenderTextPin(info[1], type, (DirectonSector)_sector))!;
		}

		if (info[0] == "ImagePin")
		{
			// Keyed by type only, so every ImagePin Id whose second part maps to the same type
			// shares one descriptor.
			var type = CommonHelper.TextToType(info[1]);

			return _imageCache.GetOrAdd(
				type,
				_ => OnRenderImagePin(type))!;
		}

		return DefaultBitmapDescriptorFactory.Instance.ToNative(
			descriptor,
			mauiContext);
	}

	/// <summary>
	/// Types other than Bus, TrolleyBus and Tram throw ArgumentOutOfRangeException from the
	/// resource mappers.
	/// </summary>
	public Bitmap DecodeResBitmapForIcon(TransportType type, bool useRound = false)
	{
		int id = useRound ? GetRoundIconResource(type) : GetIconResource(type);

		return BitmapFactory.DecodeResource(
			Platform.CurrentActivity?.ApplicationContext?.Resources,
			id,
			bitmapOptions.Value)!;
	}

	public global::Android.Gms.Maps.Model.BitmapDescriptor? OnRenderIconPin(TransportType type)
	{
		return _bitmapCache.GetOrAdd((int)type,
			_ =>
			{
				// The canvas is the stop pin's size with the icon centered; for example, a
				// 40-pixel width and a 24-pixel icon put the icon's left edge at 8.
				Bitmap plainBitmap = Bitmap.CreateBitmap(_bitmapPinSize.Item1, _bitmapPinSize.Item2, Bitmap.Config.Argb8888!);
				Canvas canvas = new Canvas(plainBitmap!);
				Bitmap iconBitmap = DecodeResBitmapForIcon(type);
				canvas.DrawBitmap(iconBitmap, canvas.Width / 2 - iconBitmap.Width / 2, canvas.Height / 2 - iconBitmap.Height / 2, null);

				return BitmapDescriptorFactory.FromBitmap(plainBitmap);
			});
	}

	private int GetRoundIconResource(TransportType type)
	{
		return type switch
		{
			TransportType.Bus => Resource.Drawable.iconround,
			TransportType.TrolleyBus => Resource.Drawable.icontroleyround,
			TransportType.Tram => Resource.Drawable.icontramround,
			_ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
		};
	}

	private int GetIconResource(TransportType type)
	{
		return type switch
		{
			TransportType.Bus => Resource.Drawable.icon,
			TransportType.TrolleyBus => Resource.Drawable.icontroley,
			TransportType.Tram => Resource.Drawable.icontram,
			_ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
		};
	}

	public global::Android.Gms.Maps.Model.BitmapDescriptor? OnRenderTextPin(
		string number,
		TransportType type,
		DirectonSector sector)
	{
		// The canvas is twice the pin size on each axis, so the label can sit to any side of the
		// centered icon.
		Bitmap bmp = Bitmap.CreateBitmap(_bitmapPinSize.Item1 * 2, _bitmapPinSize.Item2 * 2, Bitmap.Config.Argb8888!);

		Bitmap iconBitmap = _bitmapIconRoundCache.GetOrAdd((int)type, _ => DecodeResBitmapForIcon(type, true));

		Canvas canvas = new Canvas(bmp!);

		Rect? textBounds;

		// Each number is measured once with the shared paint, so its bounds reflect the text size
		// set before its first measurement.
		if (_textBounds.Value.ContainsKey(number))
			_textBounds.Value.TryGetValue(number, out textBounds);
		else
		{
			textBounds = new Rect();
			paint.Value.GetTextBounds(number, 0, number.Length, textBounds);
			_textBounds.Value.TryAdd(number, textBounds);
		}

		float x = 0;
		float y = 0;
		int xLabelTextPositionOffset = 0;
		// For a 40×40 pin and a 20×20 round icon, sectorOne gives x = 32 + 10 = 42 and y = 32 − 10
		// = 22. The halved icon sizes use integer division.
		switch (sector)
		{
			case DirectonSector.sectorOne:
				x = _bitmapPinSize.Item1 * 0.8f + _bitmapIconRoundSize.Item1 / 2;
				y = _bitmapPinSize.Item2 * 0.8f - _bitmapIconRoundSize.Item2 / 2;
				xLabelTextPositionOffset = -1;
				break;
			case DirectonSector.sectorTwo:
				x = _bitmapPinSize.Item1 * 0.75f + _bitmapIconRoundSize.Item1 / 2;
				y = _bitmapPinSize.Item2 * 0.75f + _bitmapIconRoundSize.Item2 / 2;
				xLabelTextPositionOffset = -1;
				break;
			case DirectonSector.sectorThree:
			// sectorThree and any unlisted sector put the label at the left edge.
			default:
				x = 0;
				y = _bitmapPinSize.Item2 * 0.8f + _bitmapIconRoundSize.Item2 / 2;
				xLabelTextPositionOffset = -2;
				break;
			case DirectonSector.sectorFour:
				// Moves left and up by half the label and half the icon, then down by the text
				// height.
				x = _bitmapPinSize.Item1 * 0.8f - LabelBitmap.Width / 2 - _bitmapIconRoundSize.Item1 / 2;
				y = _bitmapPinSize.Item2 * 0.8f - LabelBitmap.Height / 2 - _bitmapIconRoundSize.Item2 / 2 + textBounds!.Height();
				xLabelTextPositionOffset = -2;
				break;
		}

		canvas.DrawBitmap(LabelBitmap, x, y, null);
		// Centers the text horizontally on the label, nudged by the sector offset in density
		// pixels; the baseline sits the text height plus 4 density pixels below the label's top.
		canvas.DrawText(number, x + LabelBitmap.Width / 2 - textBounds!.Width() / 2 + xLabelTextPositionOffset * _Density, y + textBounds.Height() + 4 * _Density, paint.Value);

		// The icon is drawn last so it covers any overlapping label, centered on the canvas.
		canvas.DrawBitmap(iconBitmap, canvas.Width / 2 - _bitmapIconRoundSize.Item1 / 2, canvas.Height / 2 - _bitmapIconRoundSize.Item2 / 2, null);

		return BitmapDescriptorFactory.FromBitmap(bmp);
	}


	public global::Android.Gms.Maps.Model.BitmapDescriptor? OnRenderImagePin(TransportType type)
	{
		// Stays 0 for any type other than the three handled.
		int iconResource = 0;
		switch (type)
		{
			case TransportType.Bus:
				iconResource = Resource.Drawable.stop;
				break;
			case TransportType.TrolleyBus:
				iconResource = Resource.Drawable.stopcontroley;
				break;
			case TransportType.Tram:
				iconResource = Resource.Drawable.stoptram;
				break;
		}

		Bitmap bitmap = BitmapFactory.DecodeResource(
				  Platform.CurrentActivity?.ApplicationContext?.Resources,
				  iconResource,
				  bitmapOptions.Value)!;
		return BitmapDescriptorFactory.FromBitmap(bitmap);
	}

	/// <summary>
	/// Picks the same stop resource as OnRenderImagePin but returns the decoded Bitmap itself,
	/// neither wrapped nor cached.
	/// </summary>
	public Bitmap GetImagePin(TransportType type)
	{
		int iconResource = 0;
		switch (type)
		{
			case TransportType.Bus:
				iconResource = Resource.Drawable.stop;
				break;
			case TransportType.TrolleyBus:
				iconResource = Resource.Drawable.stopcontroley;
				break;
			case TransportType.Tram:
				iconResource = Resource.Drawable.stoptram;
				break;
		}

		Bitmap bitmap = BitmapFactory.DecodeResource(
				  Platform.CurrentActivity?.ApplicationContext?.Resources,
				  iconResource,
				  bitmapOptions.Value)!;
		return bitmap;
	}
}
