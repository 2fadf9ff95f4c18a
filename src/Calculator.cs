/*
 * Builds a sidereal birth chart: the constructor stores the birth data and calls Calculate, which
 * turns local clock time into UT and then runs a fixed sequence of steps over shared arrays.
 * Ephemeris longitudes from PLRocks are taken at birth and one hour later, the chosen ayanamsa is
 * subtracted, twelve house midpoints and starts are built from local sidereal time with the
 * class's own spherical formulas, and tithi, nakshatra, yoga, charan and sign are derived from the
 * Moon and Sun. All steps read and write the Planet array through GetPlanetPos/SetPlanetPos, where
 * index 0 is redirected to the ascendant in BhavMid[0] and index 13 carries the ayanamsa between
 * steps. Static helpers find rise and set times and Placidus cusps from a RAMC value.
 * BirthDetailsStru holds the input and reads and writes coordinates as degrees.minutes strings or
 * signed decimals.
 */
using System;
using System.Collections.Generic;
using HoroFunctions;
using PLRocksNet;
using PLRocksNet.CPort;
namespace Calculator202x
{
	public class Calculator
	{
		public class Calculation
		{
			/// <summary>
			/// Used only in CalcBhavSpecial, where sidereal hours are turned into radians; the
			/// other helpers use Math.PI.
			/// </summary>
			private const double RoundedPi = 3.14159265359D;
			/// <summary>
			/// Approximately π/180; multiplying by it converts degrees to radians, and dividing
			/// converts back.
			/// </summary>
			private const double RadiansPerDegree = 0.017453292519944444D;
			/// <summary>
			/// These are the unrounded values: [0] tithi, [1] raw nakshatra, [2] yoga, [3] raw rasi.
			/// </summary>
			private double[] Unrounded = new double[5];
			private double _Obliq;
			public double SidTime;
			/// <summary>
			/// House midpoints, house n at index n-1; index 12 is written by the last
			/// CalcBhavGeneral call and comes back round to the ascendant value.
			/// </summary>
			private double[] BhavMid = new double[13];
			/// <summary>
			/// House starting points, each the midpoint of two neighbouring BhavMid entries, filled
			/// in Bhav.
			/// </summary>
			private double[] BhavBegin = new double[13];
			/// <summary>
			/// Indexed by PlanetEnu values: 1-12 hold positions at birth, 13 the ayanamsa, and body
			/// k one hour later sits at k+13. Index 0 is never read or written, because the
			/// accessors redirect it to BhavMid[0].
			/// </summary>
			private double[] Planet = new double[27];
			/// <summary>
			/// Copy of the ayanamsa slot taken at the start of Bhav; CalcBhavSpecial subtracts it
			/// from every angle it returns.
			/// </summary>
			private double AyanamshaVal;
			private double J;
			private double H6;
			private double B6;
			private RahuMeanTrue m_RahuKetuMode;
			/// <summary>
			/// Cusps 1-12 sit at indices 1-12. They are first filled by swe_houses in CalcPlanets
			/// and then overwritten in Bhav with BhavMid plus the ayanamsa, with no wrap, so a
			/// value can exceed 360.
			/// </summary>
			private double[] m_PlaciHouse = new double[14];
			/// <summary>
			/// Indices 1-12 come from the swe_houses cusps minus the KP ayanamsa; Bhav writes index
			/// 0 from the computed ascendant.
			/// </summary>
			private double[] m_KPHouse = new double[14];
			/// <summary>
			/// Receives the second output array of swe_houses in CalcPlanets.
			/// </summary>
			private double[] m_PlaciMC = new double[11];
			private AyanamshName m_AyanType;
			private double m_CustomAyanVal;
			private double TithiVal;
			private double NakshVal;
			private double YogaVal;
			private double CharanVal;
			private double RasiVal;
			public BirthDetailsStru BirthDetails;
			/// <summary>
			/// Everything is computed eagerly, so all results are ready when the constructor
			/// returns. Changing RahuKetuMode, AyanType or CustomAyanamshVal afterwards changes
			/// nothing until Calculate runs again. CustomAyanamshVal can only be set after
			/// construction, so the first run with Custom subtracts 0.
			/// </summary>
			public Calculation(BirthDetailsStru BirthDetail, RahuMeanTrue RahKetMode, AyanamshName Ayanamsh)
			{
				BirthDetails = BirthDetail;
				this.RahuKetuMode = RahKetMode;
				AyanType = Ayanamsh;
				Calculate();
			}
			/// <summary>
			/// Finds the next rising of the body for a site on longitude 0 at the given latitude,
			/// then shifts the result by the gap between the zone meridian and the real longitude.
			/// Time goes into swe_julday unchanged, with no zone shift.
			/// </summary>
			public static DateTime GetPlanetRiseTime(DateTime searchAfter, double lat, double longi, double GMTDiffDec, PlanetEnu pl)
			{
				var pr = new PLRocks();
				double tret = 0;
				var geoposArray = new double[11];
				geoposArray[0] = 0;
				geoposArray[1] = lat;
				geoposArray[2] = 0;
				var serr = "";
				string star = "";
				double dt, jd_ut;
				int epheflag = 2;

				//~~~~~ Set Planet code according to PLRocks API basis
				int planetCode = ConvertPlanetEnuToSECode(pl);
				jd_ut = pr.swe_julday(searchAfter.Year, searchAfter.Month, searchAfter.Day, searchAfter.Hour+searchAfter.Minute/60.0+searchAfter.Second/3600.0, SE.SE_GREG_CAL);
				// Four minutes of time per degree (1440 minutes / 360°). For example, zone 5.5 h
				// and longitude 77 give (82.5 − 77) × 4 = 22 minutes = 0.01528 day; east longitude
				// flips the sign, so 22 minutes are added to the result.
				dt = (Math.Abs(GMTDiffDec) * 15 - Math.Abs(longi)) * 4 / 1440.0;
				if (longi > 0)
				{
					dt = -(dt);
				}
				// geoposArray holds longitude, latitude and altitude, and only latitude is set.
				// 1013.25 and 10 are the pressure and temperature for refraction; the returned
				// error string and status are not checked.
				pr.swe_rise_trans(jd_ut, planetCode, star, epheflag, SE.SE_CALC_RISE, geoposArray, 1013.25, 10, ref tret, ref serr);
				double resultJd = tret - dt;
				int jy = 0, jm = 0, jd = 0;
				double jh = 0;
				new SweDate(pr).swe_revjul(resultJd, SE.SE_GREG_CAL, ref jy, ref jm, ref jd, ref jh);
				// Minutes and seconds are truncated from the fractional hour; for example, jh =
				// 6.7525 gives 6:45:09.
				int min = (int)(Functions.Fract(jh) * 60);
				int sec = (int)(Functions.Fract(Functions.Fract(jh) * 60) * 60);
				return new DateTime(jy, jm, jd, (int)jh, min, sec);
			}
			/// <summary>
			/// Same steps as GetPlanetRiseTime with SE_CALC_SET, so the same meridian shift and
			/// truncation apply.
			/// </summary>
			public static DateTime GetPlanetSetTime(DateTime searchAfter, double lat, double longi, double GMTDiffDec, PlanetEnu pl)
			{
				var pr = new PLRocks();
				double tret = 0;
				var geoposArray = new double[11];
				geoposArray[0] = 0;
				geoposArray[1] = lat;
				geoposArray[2] = 0;
				var serr = "";
				string star = "";
				double dt, jd_ut;
				int epheflag = 2;

				//~~~~~ Set Planet code according to PLRocks API basis
				int planetCode = ConvertPlanetEnuToSECode(pl);
				jd_ut = pr.swe_julday(searchAfter.Year, searchAfter.Month, searchAfter.Day, searchAfter.Hour + searchAfter.Minute / 60.0 + searchAfter.Second / 3600.0, SE.SE_GREG_CAL);
				dt = (Math.Abs(GMTDiffDec) * 15 - Math.Abs(longi)) * 4 / 1440.0;
				if (longi > 0)
				{
					dt = -(dt);
				}
				pr.swe_rise_trans(jd_ut, planetCode, star, epheflag, SE.SE_CALC_SET, geoposArray, 1013.25, 10, ref tret, ref serr);
				double resultJd = tret - dt;
				int jy = 0, jm = 0, jd = 0;
				double jh = 0;
				new SweDate(pr).swe_revjul(resultJd, SE.SE_GREG_CAL, ref jy, ref jm, ref jd, ref jh);
				int min = (int)(Functions.Fract(jh) * 60);
				int sec = (int)(Functions.Fract(Functions.Fract(jh) * 60) * 60);
				return new DateTime(jy, jm, jd, (int)jh, min, sec);
			}
			/// <summary>
			/// Maps the enum to Swiss Ephemeris body numbers. Ascendant, Rahu, Ketu, Ayanamsh, None
			/// and any other value fall to the default and get 0, the Sun's code.
			/// </summary>
			private static int ConvertPlanetEnuToSECode(PlanetEnu pl)
			{
				int planetCode = 0;
				switch (pl)
				{
					case PlanetEnu.Sun:
						planetCode = 0;
						break;
					case PlanetEnu.Jupiter:
						planetCode = 5;
						break;
					case PlanetEnu.Mars:
						planetCode = 4;
						break;
					case PlanetEnu.Mercury:
						planetCode = 2;
						break;
					case PlanetEnu.Moon:
						planetCode = 1;
						break;
					case PlanetEnu.Neptune:
						planetCode = 8;
						break;
					case PlanetEnu.Pluto:
						planetCode = 9;
						break;
					case PlanetEnu.Saturn:
						planetCode = 6;
						break;
					case PlanetEnu.Uranus:
						planetCode = 7;
						break;
					case PlanetEnu.Venus:
						planetCode = 3;
						break;
					default:
						planetCode = 0;
						break;
				}

				return planetCode;
			}

			public RahuMeanTrue RahuKetuMode
			{
				get
				{
					return m_RahuKetuMode;
				}
				set
				{
					m_RahuKetuMode = value;
				}
			}
			public double Obliq
			{
				get
				{
					return _Obliq;
				}
				set
				{
					_Obliq = value;
				}
			}
			public AyanamshName AyanType
			{
				get
				{
					return m_AyanType;
				}
				set
				{
					m_AyanType = value;
				}
			}
			public double CustomAyanamshVal
			{
				get
				{
					return m_CustomAyanVal;
				}
				set
				{
					m_CustomAyanVal = value;
				}
			}
			public double Tithi
			{
				get
				{
					return TithiVal;
				}
			}
			public double Nakshatra
			{
				get
				{
					return NakshVal;
				}
			}
			public double Yoga
			{
				get
				{
					return YogaVal;
				}
			}
			public double Charan
			{
				get
				{
					return CharanVal;
				}
			}
			public double Rasi
			{
				get
				{
					return RasiVal;
				}
			}
			/// <summary>
			/// Ascendant reads BhavMid[0]; any value above 26, such as None, throws
			/// IndexOutOfRangeException.
			/// </summary>
			public double GetPlanetPos(PlanetEnu planetIndex)
			{
				if (planetIndex == PlanetEnu.Ascendant)
					return this.BhavMid[0];
				return Planet[(int)planetIndex];
			}
			public void SetPlanetPos(PlanetEnu planetIndex, double value)
			{
				if (planetIndex == PlanetEnu.Ascendant)
				{
					this.BhavMid[0] = value;
					return;
				}
				Planet[(int)planetIndex] = value;
			}

			/// <summary>
			/// Same rule as the enum overload: 0 means the ascendant, and anything outside 0-26
			/// throws.
			/// </summary>
			public double GetPlanetPos(int planetIndex)
			{
				if (planetIndex == 0)
					return this.BhavMid[0];
				return Planet[planetIndex];
			}
			public void SetPlanetPos(int planetIndex, double value)
			{
				if (planetIndex == 0)
				{
					this.BhavMid[0] = value;
					return;
				}
				Planet[planetIndex] = value;
			}

			//********* Functions for the House Placidus

			public static List<double> CalcHousesRAMC(double RAMC, double Lat, double obliq)
			{
				// Uses Placidus ('P'). All 14 array slots are copied in order, so cusp n is list
				// entry n.
				var pr = new PLRocks();
				var houses = new double[14];
				var ascmc = new double[14];
				pr.swe_houses_armc(RAMC, Lat, obliq, 'P', houses, ascmc);
				var list = new List<double>();
				foreach (var i in houses)
				{
					list.Add(i);
				}
				return list;
			}

			/// <summary>
			/// Treats the ascendant as an ecliptic point at latitude 0, takes its right ascension
			/// and declination, removes the ascensional difference asin(tan δ · tan φ) and
			/// subtracts 90. For example, an ascendant of 0 gives ra = 0, dec = 0 and −90 before
			/// Expunger360.
			/// </summary>
			public static double CalculateRAMC(double AscDeg, double Lati, double ObliquityEclip)
			{
				double asc = DegreesToRadians(AscDeg);
				double lat = DegreesToRadians(Lati);
				double obl = DegreesToRadians(ObliquityEclip);
				double ra = Math.Atan2(Math.Cos(obl) * Math.Sin(asc), Math.Cos(asc));
				double dec = Math.Asin(Math.Sin(obl) * Math.Sin(asc));
				return Functions.Expunger360(RadiansToDegrees(ra - Math.Asin(Math.Tan(dec) * Math.Tan(lat))) - 90);
			}
			public static double DegreesToRadians(double degree)
			{
				return degree * Math.PI / 180;
			}
			public static double RadiansToDegrees(double rad)
			{
				return rad / Math.PI * 180;
			}
			/// <summary>
			/// Order matters: GetLahiriAyan writes slot 13, which SubtractAyanamsh reads.
			/// SubtractAyanamsh must run before Bhav, because Bhav and CalcBhavSpecial take the
			/// ayanamsa from that slot. MiscCalculations needs the sidereal Sun and Moon.
			/// </summary>
			public void Calculate()
			{
				// J is a day count from DayNumber, and H6 is the time from noon as a fraction
				// of a day. B6 is then centuries of 36525 days measured from day count 694025.
				DateTime d = new DateTime(this.BirthDetails.Year, this.BirthDetails.Month, this.BirthDetails.Day, this.BirthDetails.Hours, this.BirthDetails.Minutes, this.BirthDetails.Seconds);
				// The shift can move the date across midnight, so J is the UT day. For example,
				// 02:00 local with GMTDiff 5.5 becomes 20:30 on the day before.
				d = d.AddHours(-1 * this.BirthDetails.GMTDiff);
				J = DayNumber(d.Day, d.Month, d.Year);
				var hours = d.Hour + d.Minute / 60.0 + d.Second / 3600.0;
				H6 = (hours - 12d) / 24d;
				B6 = (J - 694025d + H6) / 36525d;
				GetLahiriAyan();
				CalcPlanets();
				CalcRetroPlanets();
				SubtractAyanamsh();
				Bhav();
				MiscCalculations();
			}
			/// <summary>
			/// NCLahiri subtracts the slot-13 value from the bodies only. The other named systems
			/// compute a linear drift in arcseconds per year from a fixed year, divided by 3600,
			/// and pass it to SubtractAyan. The last line stores the value used back in slot 13.
			/// </summary>
			private void SubtractAyanamsh()
			{
				double ayanamshVal = this.GetPlanetPos(PlanetEnu.Ayanamsh);
				DateTime d = new DateTime(this.BirthDetails.Year, 1, 1);
				// A fractional year; for example, 1 July 2000 is 182 days in, so 182 / 365.2564 +
				// 2000 ≈ 2000.498.
				var fracYear = this.BirthDetails.GetBirthDate().Subtract(d).Days / 365.2564 + this.BirthDetails.Year;
				switch (this.AyanType)
				{
					case AyanamshName.NCLahiri:
						ayanamshVal = GetPlanetPos(PlanetEnu.Ayanamsh);
						// The loop also covers slot 13 itself; the final store after the switch
						// writes the ayanamsa back there.
						for (int i = 1; i <= 26; i++)
						{
							this.SetPlanetPos(i, this.GetPlanetPos(i) - ayanamshVal);
							this.SetPlanetPos(i, HoroFunctions.Functions.Expunger360(this.GetPlanetPos(i)));
						}
						break;
					case AyanamshName.BVRaman:
						// With fracYear 2000.498: (2000.498 − 397.186) × 50.3389 / 3600 ≈ 22.42°.
						ayanamshVal = (fracYear - 397.186) * 50.3389 / 3600;
						SubtractAyan(ayanamshVal);
						break;
					case AyanamshName.KP:
						ayanamshVal = CalcAyanVal(AyanamshName.KP);
						SubtractAyan(ayanamshVal);
						break;
					case AyanamshName.Manu:
						ayanamshVal = (fracYear - 298.883) * 49.5 / 3600;
						SubtractAyan(ayanamshVal);
						break;
					case AyanamshName.FaganBradley:
						ayanamshVal = (fracYear - 199) * 49.636 / 3600;
						SubtractAyan(ayanamshVal);
						break;
					case AyanamshName.Sepharial:
						ayanamshVal = (fracYear - 498) * 50 / 3600;
						SubtractAyan(ayanamshVal);
						break;
					case AyanamshName.ChandraHari:
						ayanamshVal = (fracYear - 238) * 50.3086 / 3600;
						SubtractAyan(ayanamshVal);
						break;
					case AyanamshName.DevaDatta:
						ayanamshVal = (fracYear - 320) * 50.34 / 3600;
						SubtractAyan(ayanamshVal);
						break;
					case AyanamshName.Newcombe:
						ayanamshVal = (fracYear - 284) * 49 / 3600;
						SubtractAyan(ayanamshVal);
						break;
					case AyanamshName.Agena:
						ayanamshVal = (fracYear - 384.483) * 50.277 / 3600;
						SubtractAyan(ayanamshVal);
						break;
					case AyanamshName.Yukteshwar:
						ayanamshVal = (fracYear - 663) * 60.66 / 3600;
						SubtractAyan(ayanamshVal);
						break;
					// Sayan is tropical, so its ayanamsa is 0. MODNCL, JNBhasin and Vakya subtract
					// nothing.
					case AyanamshName.Sayan:
						ayanamshVal = 0;
						break;
					case AyanamshName.Custom:
						ayanamshVal = this.CustomAyanamshVal;
						SubtractAyan(ayanamshVal);
						break;
				}
				// For MODNCL, JNBhasin and Vakya this stores back the Lahiri value read at the
				// top, so Bhav still subtracts Lahiri from the houses.
				this.SetPlanetPos(PlanetEnu.Ayanamsh, ayanamshVal);
			}
			/// <summary>
			/// Runs before Bhav, which later rewrites BhavMid and BhavBegin in full. Its lasting
			/// effect is on Planet slots 1-26.
			/// </summary>
			private void SubtractAyan(double ayanamsh)
			{
				for (int i = 0; i <= 12; i++)
				{
					BhavMid[i] -= ayanamsh;
					BhavMid[i] = Functions.Expunger360(BhavMid[i]);
					BhavBegin[i] -= ayanamsh;
					BhavBegin[i] = Functions.Expunger360(BhavBegin[i]);
				}
				for (int i = 1; i <= 26; i++)
				{
					this.SetPlanetPos(i, GetPlanetPos(i) - ayanamsh);
					this.SetPlanetPos(i, HoroFunctions.Functions.Expunger360(this.GetPlanetPos(i)));
				}
			}
			public void GetLahiriAyan()
			{
				// A quadratic in centuries B6, so B6 must already be set; for example, B6 = 1
				// gives 22.460148 + 1.396042 + 0.000308 = 23.856498.
				this.SetPlanetPos(PlanetEnu.Ayanamsh, 22.460148 + 1.396042 * B6 + 0.000308 * B6 * B6);
			}
			/// <summary>
			/// January and February count as months 13 and 14 of the year before, so a leap day
			/// falls at the end of the counting year. For 15 Aug 2000: century 20, monthDays =
			/// int(30.6 × 9) = 275, giving 730000 + 500 + 275 + 2 − 20 + 5 + 15 = 730777.
			/// </summary>
			private double DayNumber(int day, int month, int year)
			{
				double marchMonth = month;
				double century;
				var monthDays = default(double);
				if (marchMonth < 3)
				{
					marchMonth += 12D;
					year -= 1;
				}
				century = year / 100.0D;
				century = (int)century;
				monthDays = (int)(30.6D * (marchMonth + 1.0D));
				return 365 * year + (int)(year / 4.0D) + monthDays + 2 - century + (int)(century / 4.0D) + day;
			}
			/// <summary>
			/// Gets tropical longitudes at the UT birth moment and writes each into its PlanetEnu
			/// slot. Ephemeris bodies 2-6 already match the enum values for Mercury to Saturn, so i
			/// is used directly, while Sun, Moon and the outer planets need an explicit mapping.
			/// </summary>
			private void CalcPlanets()
			{
				double hours;
				var position = new double[7];
				char cal = 'g';
				var pr = new PLRocks();
				DateTime d = new DateTime(this.BirthDetails.Year, this.BirthDetails.Month, this.BirthDetails.Day, this.BirthDetails.Hours, this.BirthDetails.Minutes, this.BirthDetails.Seconds);
				d = d.AddHours(-1 * this.BirthDetails.GMTDiff);

				hours = d.Hour + d.Minute / 60.0 + d.Second / 3600.0;
				double jd1 = pr.swe_julday(d.Year, d.Month, d.Day, hours, SE.SE_GREG_CAL);
				pr.swe_date_conversion(d.Year, d.Month, d.Day, hours, cal, ref jd1);

				for (int i = 0; i <= 11; i++)
				{
					var serr = "";

					// With flag 0, position[0] is the ecliptic longitude; the error string is
					// reset each pass but not checked.
					pr.swe_calc(jd1, i, 0, position, ref serr);
					switch (i)
					{
						case 0:
							this.SetPlanetPos(PlanetEnu.Sun, position[0]);
							break;
						case 1:
							this.SetPlanetPos(PlanetEnu.Moon, position[0]);
							break;
						case 2:
							this.SetPlanetPos(i, position[0]);
							break;
						case 3:
							this.SetPlanetPos(i, position[0]);
							break;
						case 4:
							this.SetPlanetPos(i, position[0]);
							break;
						case 5:
							this.SetPlanetPos(i, position[0]);
							break;
						case 6:
							this.SetPlanetPos(i, position[0]);
							break;
						case 7:
							this.SetPlanetPos(PlanetEnu.Uranus, position[0]);
							break;
						case 8:
							this.SetPlanetPos(PlanetEnu.Neptune, position[0]);
							break;
						case 9:
							this.SetPlanetPos(PlanetEnu.Pluto, position[0]);
							break;
						case 10: // Rahu
							// Codes 10 and 11 are the mean and true node. Only the one matching
							// RahuKetuMode writes Rahu, and Ketu is always placed 180° opposite.
							if (RahuKetuMode == RahuMeanTrue.MeanRahuKetu)
							{
								this.SetPlanetPos(PlanetEnu.Rahu, position[0]);
								this.SetPlanetPos(PlanetEnu.Ketu, HoroFunctions.Functions.Expunger360(position[0] + 180));
							}
							break;
						case 11:
							if (RahuKetuMode == RahuMeanTrue.TrueRahuKetu)
							{
								SetPlanetPos(PlanetEnu.Rahu, position[0]);
								SetPlanetPos(PlanetEnu.Ketu, HoroFunctions.Functions.Expunger360(position[0] + 180));
							}
							break;
					}
				}
				//~~~~~~~~~~~~ For houses ~~~~~~~~~~~~~
				double longitude = BirthDetails.LongDeg + BirthDetails.LongMT / 60.0;
				double latitude = BirthDetails.LatDeg + BirthDetails.LatMT / 60.0;
				if (BirthDetails.LongEW == LongitudeEastWest.West)
					longitude = -longitude;
				if (BirthDetails.LatNS == LatitudeNorthSouth.South)
					latitude = -latitude;
				// These cusps are tropical and computed at jd1, the UT day. The KP cusps below
				// remove the KP ayanamsa from them.
				pr.swe_houses(jd1, latitude, longitude, 'P', m_PlaciHouse, m_PlaciMC);
				//~~~~~~ Calculate KP Placidus houses
				for (long houseI = 1; houseI <= 12; houseI++)
				{
					// Each pass reads KPAyanVal, which rebuilds a PLRocks instance and recomputes
					// the KP ayanamsa.
					m_KPHouse[houseI] = Functions.Expunger360(m_PlaciHouse[houseI] - KPAyanVal);
				}
			}
			/// <summary>
			/// Repeats CalcPlanets one hour later and stores each body 13 slots above its birth
			/// slot. Comparing slot k with k+13 shows the direction of motion over that hour; it
			/// runs before SubtractAyanamsh so both sets lose the same ayanamsa.
			/// </summary>
			private void CalcRetroPlanets()
			{ //Calculates the if the planets are retro or not
				double hours;
				var position = new double[7];
				string serr = "";
				char cal = 'g';
				var pr = new PLRocks();
				DateTime d = new DateTime(this.BirthDetails.Year, this.BirthDetails.Month, this.BirthDetails.Day, this.BirthDetails.Hours, this.BirthDetails.Minutes, this.BirthDetails.Seconds);
				d = d.AddHours(-1 * this.BirthDetails.GMTDiff);

				// Adds the hour after the UT shift; this can roll the date forward.
				d = d.AddHours(1);
				hours = d.Hour + d.Minute / 60.0 + d.Second / 3600.0;
				double jd1 = pr.swe_julday(d.Year, d.Month, d.Day, hours, SE.SE_GREG_CAL);
				pr.swe_date_conversion(d.Year, d.Month, d.Day, hours, cal, ref jd1);

				for (int i = 0; i <= 11; i++)
				{
					pr.swe_calc(jd1, i, 0, position, ref serr);
					switch (i)
					{
						case 0:
							this.SetPlanetPos((int)PlanetEnu.Sun + 13, position[0]);
							break;
						case 1:
							this.SetPlanetPos((int)PlanetEnu.Moon + 13, position[0]);
							break;
						case 2:
							this.SetPlanetPos(i+13, position[0]);
							break;
						case 3:
							this.SetPlanetPos(i+13, position[0]);
							break;
						case 4:
							this.SetPlanetPos(i+13, position[0]);
							break;
						case 5:
							this.SetPlanetPos(i+13, position[0]);
							break;
						case 6:
							this.SetPlanetPos(i+13, position[0]);
							break;
						case 7:
							this.SetPlanetPos((int)PlanetEnu.Uranus + 13, position[0]);
							break;
						case 8:
							this.SetPlanetPos((int)PlanetEnu.Neptune + 13, position[0]);
							break;
						case 9:
							this.SetPlanetPos((int)PlanetEnu.Pluto + 13, position[0]);
							break;
						case 10: // Rahu
							if (RahuKetuMode == RahuMeanTrue.MeanRahuKetu)
							{
								this.SetPlanetPos((int)PlanetEnu.Rahu + 13, position[0]);
								this.SetPlanetPos((int)PlanetEnu.Ketu + 13, HoroFunctions.Functions.Expunger360(position[0] + 180));
							}
							break;
						case 11:
							if (RahuKetuMode == RahuMeanTrue.TrueRahuKetu)
							{
								SetPlanetPos((int)PlanetEnu.Rahu + 13, position[0]);
								SetPlanetPos((int)PlanetEnu.Ketu + 13, HoroFunctions.Functions.Expunger360(position[0] + 180));
							}
							break;
					}
				}
			}
			/// <summary>
			/// The Julian day comes from local clock hours and minutes, without the GMT shift or
			/// seconds. Only BVRaman and KP set a sidereal mode before the query; other names set
			/// none.
			/// </summary>
			private double CalcAyanVal(AyanamshName AyanN)
			{
				char cal = 'g';
				var pr = new PLRocks();

				double hours = BirthDetails.Hours + BirthDetails.Minutes / 60.0;
				double jd1 = pr.swe_julday(BirthDetails.Year, BirthDetails.Month, BirthDetails.Day, hours, SE.SE_GREG_CAL);
				pr.swe_date_conversion(BirthDetails.Year, BirthDetails.Month, BirthDetails.Day, hours, cal, ref jd1);
				switch (AyanN)
				{
					case AyanamshName.BVRaman:
						pr.swe_set_sid_mode(SE.SE_SIDM_RAMAN, 0, 0);
						break;
					case AyanamshName.KP:
						pr.swe_set_sid_mode(SE.SE_SIDM_KRISHNAMURTI, 0, 0);
						break;
				}
				return pr.swe_get_ayanamsa(jd1);
			}
			/// <summary>
			/// Local sidereal time comes from an epoch term K1, UT hours K2 and longitude in hours
			/// K3 (east positive). From it, CalcBhavSpecial gives the ascendant (K1) and, by a
			/// shift of −6 hours at latitude 0, the tenth-house point (K2). The four quadrants are
			/// then split into equal thirds.
			/// </summary>
			private void Bhav()
			{
				AyanamshaVal = GetPlanetPos(PlanetEnu.Ayanamsh);
				Obliq = 23.452294 - 0.0130125 * B6;
				double K1 = 24d * Functions.Fract(0.2769 + 100.00214 * B6);
				double K2 = H6 * 24d + 12;
				double K3 = (BirthDetails.LongDeg + BirthDetails.LongMT / 60.0) / 15.0;
				if (BirthDetails.LongEW == LongitudeEastWest.West)
				{
					K3 = -K3;
				}
				// Wrapped to hours; for example, K1 = 10, K2 = 5 and K3 = 77/15 ≈ 5.133 give about
				// 20.13 h. The check below adds 24 when the fraction comes out negative.
				SidTime = 24.0 * Functions.Fract((K1 + K2 + K3) / 24.0);

				if (SidTime < 0)
				{
					SidTime += 24;
				}
				double otherStep;
				// With latitude 0 and six hours removed, the ascendant formula reduces to atan(tan
				// RAMC / cos ε), the tenth-house longitude.
				K2 = CalcBhavSpecial(SidTime - 6, 0);
				if (BirthDetails.LatNS == LatitudeNorthSouth.South)
				{
					K1 = CalcBhavSpecial(SidTime, -(BirthDetails.LatDeg + BirthDetails.LatMT / 60.0));
				}
				else
				{
					K1 = CalcBhavSpecial(SidTime, BirthDetails.LatDeg + BirthDetails.LatMT / 60.0);
				}
				// K3 is one third of the arc from K1 to K2 + 180, and otherStep is the step for
				// the other quadrant. Because 3*K3 + 3*otherStep = 180, each quadrant pair spans
				// half the circle. For example, K1 = 100 and K2 = 10 give 30 for both.
				K3 = (180 + K2 - K1) / 3.0;
				// When K2 > K1 the raw third exceeds 60, and subtracting 120 brings K1 + 3·K3 onto
				// K2 − 180, the same point as K2 + 180.
				if (K2 > K1)
				{
					K3 -= 120;
				}
				otherStep = 60.0 - K3;
				// Each call writes four entries, U−1 to U+2, so indices 3, 6 and 9 are written
				// twice and the later call wins; for example, K1 = 100 and K2 = 40 give step 40,
				// other step 20, and midpoints 100, 140, 180, 220, 240, 260, 280, 320, 0, 40, 60,
				// 80, 100.
				CalcBhavGeneral(K1, K3, 1);
				CalcBhavGeneral(K2 + 180, otherStep, 4);
				CalcBhavGeneral(K1 + 180, K3, 7);
				CalcBhavGeneral(K2, otherStep, 10);
				// Adds 360 to the first midpoint when the twelfth lies above it, so the average
				// lands across 0; for example, 350 and 10 give 360, which the check below turns
				// into 0.
				if (BhavMid[11] > BhavMid[0])
				{
					BhavBegin[0] = (BhavMid[11] + (BhavMid[0] + 360)) / 2;
				}
				else
				{
					BhavBegin[0] = (BhavMid[11] + BhavMid[0]) / 2;
				}
				if (BhavBegin[0] >= 360)
				{
					BhavBegin[0] -= 360;
				}
				if (BhavBegin[0] >= 360)
				{
					BhavBegin[0] -= 360;
				}
				for (int i = 1; i <= 12; i++)
				{
					// When the pair crosses 0 the plain average lands opposite, so 180 is added;
					// for example, 320 and 0 give 160 + 180 = 340.
					BhavBegin[i] = (BhavMid[i - 1] + BhavMid[i]) / 2;
					if (BhavMid[i] < BhavMid[i - 1])
					{
						BhavBegin[i] += 180;
					}
					if (BhavBegin[i] > 360)
					{
						BhavBegin[i] -= 360;
					}
				}

				// ~~~~~~~~ Calculate placidus houses
				for (long houseI = 0; houseI <= 11; houseI++)
				{
					// House n+1 gets midpoint n plus the ayanamsa, giving tropical values again.
					// m_KPHouse[0] below is that ascendant minus the KP ayanamsa.
					m_PlaciHouse[houseI + 1] = (BhavMid[houseI]) + GetPlanetPos(PlanetEnu.Ayanamsh);
				}
				//~~~~~~~~ Calculate KP Placidus houses
				m_KPHouse[0] = BhavMid[0] + GetPlanetPos(PlanetEnu.Ayanamsh) - KPAyanVal;
			}
			/// <summary>
			/// Index 0-12; house n is index n−1, and a wrong index throws.
			/// </summary>
			public double GetBhavaMidDeg(int bhavaIndex)
			{
				return this.BhavMid[bhavaIndex];
			}
			public double GetBhavaBeginDeg(int bhavaIndex)
			{
				return this.BhavBegin[bhavaIndex];
			}
			/// <summary>
			/// sidTime is sidereal time in hours, converted to radians at 15° per hour. lat is
			/// latitude in degrees. The result is sidereal, because the ayanamsa is removed here.
			/// </summary>
			private double CalcBhavSpecial(double sidTime, double lat)
			{
				double obliquity = Obliq * RadiansPerDegree;
				// A rough ascendant (RAMC + 90°) used only to pick which of the two atan solutions
				// is correct.
				double ascDeg = sidTime * 15 + 90;
				if (ascDeg >= 360)
				{
					ascDeg -= 360;
				}
				sidTime = sidTime * RoundedPi / 12;
				lat *= RadiansPerDegree;
				// This early return of 90 skips the ayanamsa subtraction below.
				if ((sidTime == 0) & (lat == 0))
				{
					return 90;
				}
				// atan gives −90 to 90; adding 180 to negatives gives 0-180, and the ascDeg check
				// picks the other half. For example, 6 hours at latitude 0 gives ascDeg 180 and a
				// factor near 0 or 180, which ends at about 180 either way.
				double factor = Math.Atan(-Math.Cos(sidTime) / ((Math.Sin(lat) * Math.Sin(obliquity) / Math.Cos(lat)) + Math.Sin(sidTime) * Math.Cos(obliquity)));
				factor /= RadiansPerDegree;
				if (factor < 0)
				{
					factor += 180;
				}
				if (ascDeg - factor > 75)
				{
					factor += 180;
				}
				factor -= AyanamshaVal;
				if (factor < 0)
				{
					factor += 360;
				}
				if (factor > 360)
				{
					factor -= 360;
				}
				return factor;
			}
			/// <summary>
			/// Writes BhavMid[U−1] to BhavMid[U+2] at start, start + step, start + 2·step and start
			/// + 3·step.
			/// </summary>
			private void CalcBhavGeneral(double start, double step, int U)
			{
				// Tmp is wrapped only once, so start + 3*step is expected to stay below 720.
				for (double i = 0; i <= 3; i += 1)
				{
					double Tmp = start + step * i;
					double bhav;
					if (Tmp >= 360)
					{
						Tmp -= 360;
					}
					bhav = U + i - 1;
					BhavMid[Convert.ToInt32(bhav)] = Tmp;
				}
			}
			/// <summary>
			/// Computed on every read by CalcAyanVal, with nothing cached.
			/// </summary>
			public double KPAyanVal
			{ //KP ayanamsa
				get
				{
					return CalcAyanVal(AyanamshName.KP);
				}
			}
			/// <summary>
			/// Must run after SubtractAyanamsh, because it uses sidereal Sun and Moon. Tithi is
			/// 1-30, yoga 1-27, nakshatra and sign are 0-based, and charan is 1-4.
			/// </summary>
			private void MiscCalculations()
			{
				// Twelve degrees of Moon−Sun elongation per tithi; for example, Moon 100 and Sun
				// 40 give 60/12 = 5, so tithi 6, and Moon 10 and Sun 350 give −28.33 + 30 = 1.67,
				// so tithi 2.
				TithiVal = (GetPlanetPos(PlanetEnu.Moon) - GetPlanetPos(PlanetEnu.Sun)) / 12.0;
				if (TithiVal < 0)
					TithiVal += 30;
				TithiVal = (int)TithiVal + 1;
				Unrounded[0] = TithiVal;
				// Each nakshatra is 13°20', so Moon * 3 / 40 counts them. The fractional value is
				// kept in Unrounded[1] and truncated to 0-based at the end.
				NakshVal = (GetPlanetPos(PlanetEnu.Moon)) * 3 / 40.0;
				Unrounded[1] = NakshVal;
				// Since Moon + Sun stays below 720, the truncated quotient is at most 53, so one
				// subtraction of 27 keeps the result within 1-27; for example, 140 × 3/40 = 10.5
				// gives 11.
				YogaVal = (int)((GetPlanetPos(PlanetEnu.Moon) + GetPlanetPos(PlanetEnu.Sun)) * 3 / 40.0) + 1;
				if (YogaVal > 27)
					YogaVal -= 27;
				Unrounded[2] =YogaVal;
				// The value is bucketed into four quarters of 3°20′; a result of exactly 0 matches
				// no branch and is returned unchanged.
				CharanVal = HoroFunctions.Functions.ExpungeCustom(GetPlanetPos(PlanetEnu.Moon), 13.333333333333334);
				if (CharanVal > 0 && CharanVal <= 3.33333333333)
					CharanVal = 1;
				else if (CharanVal > 3.33333333 && CharanVal <= 6.6666667)
					CharanVal = 2;
				else if (CharanVal > 6.6666667 && CharanVal <= 10)
					CharanVal = 3;
				else if (CharanVal > 10 && CharanVal <= 13.3333333)
					CharanVal = 4;
				NakshVal = (int)Unrounded[1];
				YogaVal = (int)Unrounded[2];
				// The sign is a 0-based index of 30° each. The unrounded quotient is kept in
				// Unrounded[3].
				RasiVal = GetPlanetPos(PlanetEnu.Moon) / 30.0;
				Unrounded[3] = RasiVal;
				RasiVal = (int)RasiVal;
			}
			/// <summary>
			/// houseNum 0 is the ascendant value from Bhav; 1-12 are the cusps from CalcPlanets.
			/// </summary>
			public double GetKPHouse(int houseNum)
			{
				return m_KPHouse[houseNum];
			}
			/// <summary>
			/// Position is held as whole degrees and whole minutes plus a hemisphere enum. Every
			/// reader treats the minutes as 1/60 of a degree.
			/// </summary>
			public class BirthDetailsStru
			{
				public int Day;
				public int Month;
				public int Year;
				public int Hours;
				public int Minutes;
				public int Seconds;
				public int Milliseconds;
				public int LatDeg;
				public int LatMT;
				public LatitudeNorthSouth LatNS;
				public int LongDeg;
				public int LongMT;
				public LongitudeEastWest LongEW;
				private double _GMTDiff;
				public Gender Gender;
				public DateTime GetBirthDate()
				{
					return new DateTime(this.Year, this.Month, this.Day, this.Hours, this.Minutes, this.Seconds);
				}
				public void SetBirthDate(DateTime tDate)
				{
					this.Day = tDate.Day;
					this.Month = tDate.Month;
					this.Year = tDate.Year;
					this.Hours = tDate.Hour;
					this.Minutes = tDate.Minute;
					this.Seconds = tDate.Second;
				}
				/// <summary>
				/// The setter passes the value through DegToDec, so the getter may not return what
				/// was assigned.
				/// </summary>
				public double GMTDiff
				{
					get
					{
						return this._GMTDiff;
					}
					set
					{
						this._GMTDiff = HoroFunctions.Functions.DegToDec(value);
					}
				}
				/// <summary>
				/// Any final character other than E (case-insensitive) means West, and the last
				/// character is always dropped, so an empty string throws. double.Parse uses the
				/// current culture. The digits after the point become minutes; for example,
				/// "28.30N" style input gives 28 and 30.
				/// </summary>
				public void SetLongitude(string longi)
				{
					if (longi.ToUpper().EndsWith("E"))
					{
						this.LongEW = LongitudeEastWest.East;
					}
					else
					{
						this.LongEW = LongitudeEastWest.West;
					}
					longi = longi.Substring(0, longi.Length - 1);
					this.LongDeg = Math.Abs((int)double.Parse(longi));
					this.LongMT = Math.Abs((int)((decimal)HoroFunctions.Functions.Fract(double.Parse(longi)) * 100));
				}
				/// <summary>
				/// Same rules as SetLongitude, with anything but a final N read as South.
				/// </summary>
				public void SetLatitude(string lati)
				{
					if (lati.ToUpper().EndsWith("N"))
					{
						this.LatNS = LatitudeNorthSouth.North;
					}
					else
					{
						this.LatNS = LatitudeNorthSouth.South;
					}
					lati = lati.Substring(0, lati.Length - 1);
					this.LatDeg = Math.Abs((int)double.Parse(lati));
					this.LatMT = Math.Abs((int)((decimal)HoroFunctions.Functions.Fract(double.Parse(lati)) * 100));
				}
				/// <summary>
				/// Zero counts as South, since only values above 0 are North; for example, 28.30
				/// gives 28 degrees and 30 minutes.
				/// </summary>
				public void SetLatitude(decimal lati)
				{
					if (lati > 0M)
					{
						this.LatNS = LatitudeNorthSouth.North;
					}
					else
					{
						this.LatNS = LatitudeNorthSouth.South;
					}

					this.LatDeg = Math.Abs((int)lati);
					this.LatMT = (int)((decimal)HoroFunctions.Functions.Fract(Math.Abs((double)lati)) * 100);
				}
				/// <summary>
				/// Zero counts as West; the minutes come from the first two decimal digits, as in
				/// SetLatitude.
				/// </summary>
				public void SetLongitude(decimal longi)
				{
					if (longi > 0M)
					{
						this.LongEW = LongitudeEastWest.East;
					}
					else
					{
						this.LongEW = LongitudeEastWest.West;
					}

					this.LongDeg = Math.Abs((int)longi);
					this.LongMT = (int)((decimal)HoroFunctions.Functions.Fract(Math.Abs((double)longi)) * 100);
				}
				public string Latitude
				{
					get
					{
						string LatNSVal = "";
						if (this.LatNS == LatitudeNorthSouth.North)
						{
							LatNSVal = "N";
						}
						else
						{
							LatNSVal = "S";
						}
						// Minutes are written with two digits, in the same degrees.minutes form
						// the string setters read.
						return this.LatDeg + "." + this.LatMT.ToString("00") + LatNSVal;
					}
				}
				public string Longitude
				{
					get
					{
						string LongEWVal = "";
						if (this.LongEW == LongitudeEastWest.East)
						{
							LongEWVal = "E";
						}
						else
						{
							LongEWVal = "W";
						}
						return this.LongDeg + "." + this.LongMT.ToString("00") + LongEWVal;
					}
				}
			}

		}
		// Enums used by calculator classes

		public enum Gender
		{
			Male = 1,
			Female = 2
		}
		public enum LatitudeNorthSouth
		{
			North = 1,
			South = 2
		}
		public enum LongitudeEastWest
		{
			East = 1,
			West = 2
		}
		/// <summary>
		/// Values double as Planet array indices. Ascendant = 0 is redirected to BhavMid[0],
		/// Ayanamsh = 13 is the ayanamsa slot, and adding 13 to a body gives its one-hour-later
		/// slot.
		/// </summary>
		public enum PlanetEnu
		{
			Ayanamsh = 13,
			Ascendant = 0,
			Sun = 1,
			Mercury = 2,
			Venus = 3,
			Mars = 4,
			Jupiter = 5,
			Saturn = 6,
			Moon = 7,
			Rahu = 8,
			Ketu = 9,
			Uranus = 10,
			Neptune = 11,
			Pluto = 12,
			None = 100
		}
		/// <summary>
		/// Starts at 1, while the Nakshatra property is a 0-based count.
		/// </summary>
		public enum Nakshatras
		{
			Ashwini = 1,
			Bharani = 2,
			Kruttika = 3,
			Rohini = 4,
			Mrigshiras = 5,
			Ardra = 6,
			Punarvasu = 7,
			Pushya = 8,
			Ashlesha = 9,
			Magha = 10,
			PurvaPhalguni = 11,
			UttaraPhalguni = 12,
			Hasta = 13,
			Chitra = 14,
			Swati = 15,
			Vishaka = 16,
			Anuradha = 17,
			Jyestha = 18,
			Mool = 19,
			Purvashada = 20,
			Uttarashada = 21,
			Shravana = 22,
			Dhanistha = 23,
			Shatbhisha = 24,
			PurvaBhadrapad = 25,
			UttaraBhadrapad = 26,
			Revati = 27,
			Abhijit = 28
		}
		public enum AyanamshName
		{
			NCLahiri = 1,
			BVRaman = 2,
			KP = 3,
			Manu = 4,
			FaganBradley = 5,
			Sepharial = 6,
			ChandraHari = 7,
			DevaDatta = 8,
			Newcombe = 9,
			Agena = 10,
			Yukteshwar = 11,
			Sayan = 12,
			MODNCL = 13,
			JNBhasin = 14,
			Vakya = 15,
			Custom = 16
		}
		public enum HouseType
		{
			Placidus = 1
		}
		public enum Bhava
		{
			First = 1,
			Second = 2,
			Third = 3,
			Fourth = 4,
			Fifth = 5,
			Sixth = 6,
			Seventh = 7,
			Eighth = 8,
			Ninth = 9,
			Tenth = 10,
			Eleventh = 11,
			Twelfth = 12
		}
		public enum PlanetRelationships
		{
			Friendly = 1,
			Enemic = 2,
			Neutral = 3
		}
		public enum RahuMeanTrue
		{
			MeanRahuKetu = 0,
			TrueRahuKetu = 1
		}
		public enum DirRetro
		{
			Direct = 1,
			Retrograde = 2
		}
		/// <summary>
		/// Starts at 1, while the Rasi property is a 0-based index.
		/// </summary>
		public enum Sign
		{
			Aries = 1,
			Taurus = 2,
			Gemini = 3,
			Cancer = 4,
			Leo = 5,
			Virgo = 6,
			Libra = 7,
			Scorpio = 8,
			Sagittarius = 9,
			Capricorn = 10,
			Aquarius = 11,
			Pisces = 12
		}
		public enum PlanetPlacementState
		{
			Normal = 1,
			Exalted = 2,
			Debilitated = 3,
			OwnHouse = 4,
			InFriendHouse = 5,
			InEnemyHouse = 6,
			Neutral = 7
		}
		public enum Shodashvarga
		{
			Lagna = 1,
			Hora = 2,
			Drekkana = 3,
			Chaturthamsha = 4,
			Saptamsha = 5,
			Navamsha = 6,
			Dashamamsha = 7,
			DwaDashamamsha = 8,
			Shodashmasha = 9,
			Vimshamsha = 10,
			Chaturvimshamsha = 11,
			Saptvimshamsha = 12,
			Trimshamsha = 13,
			Khavedamsha = 14,
			Akshavedamsha = 15,
			Shashtiamsha = 16
		}
		public enum SthiraKarak
		{
			Father = 1,
			Intellect = 2,
			Spouse = 3,
			Courage = 4,
			Wealth = 5,
			Longevity = 6,
			Mother = 7,
			Desire = 8,
			Emancipation = 9
		}
		public enum FirstLetters
		{
			Chu = 1,
			Li = 2,
			Aa = 3,
			O = 4,
			Vay = 5,
			Koo = 6,
			Kay = 7,
			Hoo = 8,
			Dee = 9,
			Tay = 12,
			Maa = 10,
			Mo = 11,
			Pu = 13,
			Pay = 14,
			Ru = 15,
			Thee = 16,
			Naa = 17,
			No = 18,
			Yay = 19,
			Bu = 20,
			Bay = 21,
			Ju = 22,
			Go = 23,
			Saa = 24,
			Say = 25,
			Du = 26,
			De = 27
		}
		public enum Vasya
		{
			Manav = 1,
			Chatuspad = 2,
			Jalchar = 3,
			Vanachar = 4,
			Keet = 5
		}
		public enum Paya
		{
			Gold = 1,
			Silver = 2,
			Copper = 3,
			Iron = 4
		}
		public enum Nadi
		{
			Aadi = 1,
			Madhya = 2,
			Anta = 3
		}
		public enum Karan
		{
			Shakuni = 8,
			Chatushpada = 9,
			Vishti = 7,
			Vanija = 6,
			Garija = 5,
			Tatika = 4,
			Kaulava = 3,
			Balava = 2,
			Naga = 10,
			Kimstughna = 11,
			Bava = 1
		}
	}
}
