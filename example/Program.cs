/*
 * Builds birth details for one moment and place, computes a chart with mean nodes and the Lahiri
 * ayanamsa, and prints the positions, twelve bhavas with KP cusps, the lunar day values, and that
 * day's sunrise and sunset. The details must be filled in before the Calculation is built, since
 * the constructor takes them.
 */
using System;
using static Calculator202x.Calculator;
namespace Example
{
	/// <summary>
	/// Computes a Lahiri chart for 1 Jan 2000 17:30, zone 5.30, 28.38N 77.12E and prints it.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			var birth = new Calculation.BirthDetailsStru();
			birth.SetBirthDate(new DateTime(2000, 1, 1, 17, 30, 0));
			// Written as hours.minutes; the tests show 5.30 reads back as 5.5 hours.
			birth.GMTDiff = 5.30;
			birth.SetLatitude("28.38N");
			birth.SetLongitude("77.12E");
			var chart = new Calculation(birth, RahuMeanTrue.MeanRahuKetu, AyanamshName.NCLahiri);

			Console.WriteLine("Chart for " + birth.GetBirthDate() + ", zone " + birth.GMTDiff + ", " + birth.Latitude + " " + birth.Longitude);
			for (int i = 0; i <= 13; i++)
			{
				Console.WriteLine("{0,-10} {1,10:F4}", (PlanetEnu)i, chart.GetPlanetPos(i));
			}
			Console.WriteLine("Bhava      mid       begin     KP cusp");
			for (int i = 0; i < 12; i++)
			{
				// The bhava methods take a 0-based index, while GetKPHouse is given the 1-based
				// house number.
				Console.WriteLine("{0,-10} {1,9:F4} {2,9:F4} {3,9:F4}", i + 1, chart.GetBhavaMidDeg(i), chart.GetBhavaBeginDeg(i), chart.GetKPHouse(i + 1));
			}
			Console.WriteLine("Tithi {0}, nakshatra {1}, yoga {2}, charan {3}, rasi {4}", chart.Tithi, chart.Nakshatra, chart.Yoga, chart.Charan, chart.Rasi);
			// Rebuilds decimal degrees from the stored parts, so 28 and 38 give 28.6333; no sign
			// is taken from LatNS or LongEW here.
			double lat = birth.LatDeg + birth.LatMT / 60.0;
			double lon = birth.LongDeg + birth.LongMT / 60.0;
			Console.WriteLine("Sunrise " + Calculation.GetPlanetRiseTime(birth.GetBirthDate().Date, lat, lon, birth.GMTDiff, PlanetEnu.Sun));
			Console.WriteLine("Sunset  " + Calculation.GetPlanetSetTime(birth.GetBirthDate().Date, lat, lon, birth.GMTDiff, PlanetEnu.Sun));
		}
	}
}
