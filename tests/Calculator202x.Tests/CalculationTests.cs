/*
 * Checks the chart calculator for one birth moment, 28.38N 77.12E at zone 5.30. The tests cover
 * how birth details are read, and sidereal positions under each ayanamsa choice. They also cover
 * the nodes, the lunar day values, the bhavas, KP cusps, rise and set times, and a round trip
 * through RAMC. Birth and Chart build fresh objects for each call, so a change one test makes to
 * its details or chart reaches no other test.
 */
using System;
using HoroFunctions;
using Xunit;
using static Calculator202x.Calculator;
namespace Calculator202x.Tests
{
	/// <summary>
	/// The Swiss Ephemeris keeps global state, so every test that reaches it stays in this one
	/// class, whose tests run one after another.
	/// </summary>
	public class CalculationTests
	{
		// 1 Jan 2000 17:30 at zone 5.30 is 12:00 UT, when the tropical Sun is at 280.37°.
		private static Calculation.BirthDetailsStru Birth()
		{
			var birth = new Calculation.BirthDetailsStru();
			birth.SetBirthDate(new DateTime(2000, 1, 1, 17, 30, 0));
			birth.GMTDiff = 5.30;
			birth.SetLatitude("28.38N");
			birth.SetLongitude("77.12E");
			return birth;
		}
		private static Calculation Chart(AyanamshName ayanamsh, RahuMeanTrue mode = RahuMeanTrue.MeanRahuKetu)
		{
			// Each chart is built from new birth details, with mean nodes unless a test asks for
			// true ones.
			return new Calculation(Birth(), mode, ayanamsh);
		}

		[Fact]
		public void BirthDetailsReadDegreesMinutesAndZone()
		{
			var birth = Birth();
			// Tuples compare degrees, whole minutes and hemisphere in one assertion.
			Assert.Equal((28, 38, LatitudeNorthSouth.North), (birth.LatDeg, birth.LatMT, birth.LatNS));
			Assert.Equal((77, 12, LongitudeEastWest.East), (birth.LongDeg, birth.LongMT, birth.LongEW));
			Assert.Equal(5.5, birth.GMTDiff, 9);
			birth.SetLongitude("77.35W");
			Assert.Equal((77, 35, LongitudeEastWest.West), (birth.LongDeg, birth.LongMT, birth.LongEW));
			// A negative decimal value sets the South hemisphere, and keeps 33 and 52 as separate
			// parts.
			birth.SetLatitude(-33.52m);
			Assert.Equal((33, 52, LatitudeNorthSouth.South), (birth.LatDeg, birth.LatMT, birth.LatNS));
		}

		[Fact]
		public void LatitudeAndLongitudeStringsReadBackToTheSameMinutes()
		{
			var birth = Birth();
			birth.LatMT = 5;
			birth.LongMT = 29;
			// Minutes are written with two digits, so 5 minutes shows as "05" and reads back as 5,
			// not 50.
			Assert.Equal(("28.05N", "77.29E"), (birth.Latitude, birth.Longitude));
			birth.SetLatitude(birth.Latitude);
			birth.SetLongitude(birth.Longitude);
			Assert.Equal((28, 5, 77, 29), (birth.LatDeg, birth.LatMT, birth.LongDeg, birth.LongMT));
		}

		[Fact]
		public void ChartHoldsSiderealBodiesAyanamsaNodesAndHourLaterSlots()
		{
			var chart = Chart(AyanamshName.NCLahiri);
			double ayanamsa = chart.GetPlanetPos(PlanetEnu.Ayanamsh);
			Assert.Equal(23.86, ayanamsa, 0.01);
			// The sidereal Sun plus the ayanamsa gives the tropical Sun again.
			Assert.Equal(280.37, chart.GetPlanetPos(PlanetEnu.Sun) + ayanamsa, 0.01);
			// The Sun moves about 1.02° a day, and the Moon between 0.45° and 0.65° an hour.
			Assert.Equal(1.02 / 24, chart.GetPlanetPos((int)PlanetEnu.Sun + 13) - chart.GetPlanetPos(PlanetEnu.Sun), 0.003);
			// An index 13 past a body holds that body an hour later.
			Assert.InRange(chart.GetPlanetPos((int)PlanetEnu.Moon + 13) - chart.GetPlanetPos(PlanetEnu.Moon), 0.45, 0.65);
			// The mean node is at 125.04° at J2000.
			Assert.Equal(125.04, chart.GetPlanetPos(PlanetEnu.Rahu) + ayanamsa, 0.01);
			var trueChart = Chart(AyanamshName.NCLahiri, RahuMeanTrue.TrueRahuKetu);
			// With precision 1, the two node positions must differ after rounding to one decimal
			// place.
			Assert.NotEqual(chart.GetPlanetPos(PlanetEnu.Rahu), trueChart.GetPlanetPos(PlanetEnu.Rahu), 1);
			foreach (var c in new[] { chart, trueChart })
			{
				// In both node modes, Ketu is exactly opposite Rahu, to nine decimals.
				Assert.Equal(Functions.Expunger360(c.GetPlanetPos(PlanetEnu.Rahu) + 180), c.GetPlanetPos(PlanetEnu.Ketu), 9);
			}
		}

		[Fact]
		public void AyanamsaChoicesAreRemovedFromTheBodies()
		{
			// KP comes from the ephemeris, Fagan-Bradley from its formula, Custom from the value set;
			// Sayan removes none.
			var kp = Chart(AyanamshName.KP);
			Assert.Equal(23.76, kp.GetPlanetPos(PlanetEnu.Ayanamsh), 0.01);
			Assert.Equal(280.37, kp.GetPlanetPos(PlanetEnu.Sun) + kp.GetPlanetPos(PlanetEnu.Ayanamsh), 0.01);
			var fagan = Chart(AyanamshName.FaganBradley);
			// (2000 − 199) × 49.636 / 3600 = 1801 × 49.636 / 3600 ≈ 24.83°.
			Assert.Equal((2000 - 199) * 49.636 / 3600, fagan.GetPlanetPos(PlanetEnu.Ayanamsh), 0.001);
			Assert.Equal(280.37, fagan.GetPlanetPos(PlanetEnu.Sun) + fagan.GetPlanetPos(PlanetEnu.Ayanamsh), 0.01);
			var custom = Chart(AyanamshName.Custom);
			custom.CustomAyanamshVal = 23;
			// The custom value is set after construction, so Calculate must run again before it
			// takes effect.
			custom.Calculate();
			Assert.Equal(280.37 - 23, custom.GetPlanetPos(PlanetEnu.Sun), 0.01);
			// The value removed is the one recorded, and the ascendant loses it too.
			Assert.Equal(23, custom.GetPlanetPos(PlanetEnu.Ayanamsh));
			var lahiri = Chart(AyanamshName.NCLahiri);
			// Adding the Lahiri ayanamsa back gives the tropical ascendant, which the Custom and
			// Sayan charts are measured against.
			double tropicalAsc = lahiri.GetPlanetPos(PlanetEnu.Ascendant) + lahiri.GetPlanetPos(PlanetEnu.Ayanamsh);
			Assert.Equal(tropicalAsc - 23, custom.GetPlanetPos(PlanetEnu.Ascendant), 0.001);
			var sayan = Chart(AyanamshName.Sayan);
			Assert.Equal(280.37, sayan.GetPlanetPos(PlanetEnu.Sun), 0.01);
			Assert.Equal(tropicalAsc, sayan.GetPlanetPos(PlanetEnu.Ascendant), 0.001);
		}

		[Fact]
		public void TithiNakshatraYogaCharanAndRasiComeFromTheMoonAndSun()
		{
			// The Moon at 199.46° is behind the Sun at 256.51°, and their sum passes 27 yogas.
			var chart = Chart(AyanamshName.NCLahiri);
			// The Moon less the Sun is −57.05°, which wraps to 302.95°; at 12° per tithi that is
			// 25.25, the 26th. Their sum, 455.97°, wraps to 95.97°; divided by 13.33° that is 7.2,
			// the 8th yoga.
			Assert.Equal((26, 14, 8, 4, 6), (chart.Tithi, chart.Nakshatra, chart.Yoga, chart.Charan, chart.Rasi));
		}

		[Fact]
		public void BhavasFollowTheSiderealTimeAndObliquity()
		{
			var chart = Chart(AyanamshName.NCLahiri);
			// Sidereal time is in hours, so multiplying by 15 gives degrees of RAMC: 23.84 × 15 ≈
			// 357.6°.
			Assert.Equal(23.84, chart.SidTime, 0.01);
			Assert.Equal(23.4393, chart.Obliq, 0.0005);
			double ayanamsa = chart.GetPlanetPos(PlanetEnu.Ayanamsh);
			// The returned cusps are tropical and indexed from 1, with the ascendant at 1 and the
			// mid-heaven at 10, so the sidereal mid-points get the ayanamsa added back.
			var cusps = Calculation.CalcHousesRAMC(chart.SidTime * 15, 28 + 38 / 60.0, chart.Obliq);
			// The first mid-point is the ascendant and the tenth the mid-heaven.
			Assert.Equal(chart.GetPlanetPos(PlanetEnu.Ascendant), chart.GetBhavaMidDeg(0));
			Assert.Equal(cusps[1], chart.GetBhavaMidDeg(0) + ayanamsa, 0.02);
			Assert.Equal(cusps[10], chart.GetBhavaMidDeg(9) + ayanamsa, 0.02);
			for (int i = 1; i <= 11; i++)
			{
				double from = chart.GetBhavaMidDeg(i - 1);
				// The arc is wrapped so that mid-points either side of 0° still work: mids at 350°
				// and 20° give an arc of 30° and a beginning at 5°.
				double arc = Functions.Expunger360(chart.GetBhavaMidDeg(i) - from);
				Assert.Equal(Functions.Expunger360(from + arc / 2), chart.GetBhavaBeginDeg(i), 9);
			}
		}

		[Fact]
		public void KPCuspsArePlacidusCuspsLessTheKPAyanamsa()
		{
			var chart = Chart(AyanamshName.NCLahiri);
			// The KP cusps of a Lahiri chart use the KP ayanamsa, so it is read from a separate KP
			// chart.
			double kpAyanamsa = Chart(AyanamshName.KP).GetPlanetPos(PlanetEnu.Ayanamsh);
			var cusps = Calculation.CalcHousesRAMC(chart.SidTime * 15, 28 + 38 / 60.0, chart.Obliq);
			// Index 0 gives the same cusp as house 1.
			Assert.Equal(chart.GetKPHouse(0), chart.GetKPHouse(1), 0.01);
			Assert.Equal(Functions.Expunger360(cusps[10] - kpAyanamsa), chart.GetKPHouse(10), 0.02);
		}

		[Fact]
		public void SunRisesAndSetsInLocalTime()
		{
			var day = new DateTime(2000, 1, 1);
			AssertTime(new DateTime(2000, 1, 1, 7, 14, 0), Calculation.GetPlanetRiseTime(day, 28.6, 77.2, 5.5, PlanetEnu.Sun));
			AssertTime(new DateTime(2000, 1, 1, 17, 35, 0), Calculation.GetPlanetSetTime(day, 28.6, 77.2, 5.5, PlanetEnu.Sun));
			// New York checks a western longitude with a negative zone.
			AssertTime(new DateTime(2000, 1, 1, 7, 20, 0), Calculation.GetPlanetRiseTime(day, 40.71, -74.01, -5, PlanetEnu.Sun));
			AssertTime(new DateTime(2000, 1, 1, 16, 39, 0), Calculation.GetPlanetSetTime(day, 40.71, -74.01, -5, PlanetEnu.Sun));
		}
		private static void AssertTime(DateTime expected, DateTime actual)
		{
			// A result within 1.5 minutes either way passes.
			Assert.InRange((actual - expected).TotalMinutes, -1.5, 1.5);
		}

		[Theory]
		[InlineData(30)]
		[InlineData(100)]
		[InlineData(200)]
		[InlineData(300)]
		public void RamcFromAscendantGivesTheAscendantBack(double asc)
		{
			// CalculateRAMC turns an ascendant, latitude and obliquity into RAMC; the house
			// routine must then give that ascendant back, for each of the four cases.
			double ramc = Calculation.CalculateRAMC(asc, 28.6, 23.44);
			Assert.Equal(asc, Calculation.CalcHousesRAMC(ramc, 28.6, 23.44)[1], 0.001);
		}
	}
}
