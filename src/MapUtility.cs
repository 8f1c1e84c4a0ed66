/*
 * Decodes an encoded polyline string into map positions using the well-known encoded polyline
 * format. Each coordinate is stored as a difference from the previous one, split into 5-bit chunks
 * offset by 63, at five decimal places.
 */
using Maui.GoogleMaps;

namespace KransdarTransport
{
	public static class MapUtility
	{
		/// <summary>
		/// Returns null for empty or whitespace input. For "_p~iF" the chunks are 0, 17, 31, 10 and
		/// 7, giving a sum of 7700000; that sum is even, so the latitude is 3850000 / 100000 =
		/// 38.5.
		/// </summary>
		public static List<Position> DecodePolyline(string encodedPoints)
		{
			if (string.IsNullOrWhiteSpace(encodedPoints))
			{
				return null;
			}

			int index = 0;
			char[] polylineChars = encodedPoints.ToCharArray();
			List<Position> points = new();

			int currentLat = 0;
			int currentLng = 0;

			while (index < polylineChars.Length)
			{
				// считано значение lat
				int sum = 0;
				int shifter = 0;
				int nextFiveBits;
				do
				{
					// Subtracting 63 gives a 6-bit value: bit 32 means more chunks follow, and the
					// low 5 bits are data, least significant chunk first.
					nextFiveBits = polylineChars[index++] - 63;
					sum |= (nextFiveBits & 31) << shifter;
					shifter += 5;
				} while (nextFiveBits >= 32 && index < polylineChars.Length);

				// If the input ends right after a latitude, that latitude has no longitude and no
				// point is added.
				if (index >= polylineChars.Length)
				{
					break;
				}

				// An odd sum means a negative delta, so a sum of 3 gives ~1, which is -2.
				currentLat += (sum & 1) == 1 ? ~(sum >> 1) : sum >> 1;

				// считываем значение lng
				sum = 0;
				shifter = 0;

				do
				{
					nextFiveBits = polylineChars[index++] - 63;
					sum |= (nextFiveBits & 31) << shifter;
					shifter += 5;
				} while (nextFiveBits >= 32 && index < polylineChars.Length);

				if (index >= polylineChars.Length && nextFiveBits >= 32)
				{
					break;
				}

				currentLng += (sum & 1) == 1 ? ~(sum >> 1) : sum >> 1;

				Position point = new(Convert.ToDouble(currentLat) / 100000.0, Convert.ToDouble(currentLng) / 100000.0);
				points.Add(point);
			}

			return points;
		}
	}
}
