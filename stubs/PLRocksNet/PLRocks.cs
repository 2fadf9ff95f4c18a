// Stand-in for the PLRocksNet .NET port of the Swiss Ephemeris, which no registry serves.
// Each member hands on to Debian's Swiss Ephemeris C library (package libswe-dev) through
// DllImport. Without ephemeris files the library falls back to its built-in Moshier ephemeris.
using System.Runtime.InteropServices;
using System.Text;
namespace PLRocksNet
{
	/// <summary>
	/// Constants as in swephexp.h.
	/// </summary>
	public static class SE
	{
		public const int SE_GREG_CAL = 1;
		public const int SE_CALC_RISE = 1;
		public const int SE_CALC_SET = 2;
		public const int SE_SIDM_RAMAN = 3;
		public const int SE_SIDM_KRISHNAMURTI = 5;
	}
	public class PLRocks
	{
		internal const string Lib = "swe";
		// The library's error strings are at most 256 characters (AS_MAXCH).
		private const int MaxCh = 256;

		[DllImport(Lib, EntryPoint = "swe_julday")]
		private static extern double Julday(int year, int month, int day, double hour, int gregflag);
		[DllImport(Lib, EntryPoint = "swe_date_conversion")]
		private static extern int DateConversion(int y, int m, int d, double utime, byte c, ref double tjd);
		[DllImport(Lib, EntryPoint = "swe_calc")]
		private static extern int Calc(double tjd, int ipl, int iflag, double[] xx, StringBuilder serr);
		[DllImport(Lib, EntryPoint = "swe_houses")]
		private static extern int Houses(double tjd_ut, double geolat, double geolon, int hsys, double[] cusps, double[] ascmc);
		[DllImport(Lib, EntryPoint = "swe_houses_armc")]
		private static extern int HousesArmc(double armc, double geolat, double eps, int hsys, double[] cusps, double[] ascmc);
		[DllImport(Lib, EntryPoint = "swe_set_sid_mode")]
		private static extern void SetSidMode(int sid_mode, double t0, double ayan_t0);
		[DllImport(Lib, EntryPoint = "swe_get_ayanamsa")]
		private static extern double GetAyanamsa(double tjd_et);
		[DllImport(Lib, EntryPoint = "swe_rise_trans")]
		private static extern int RiseTrans(double tjd_ut, int ipl, StringBuilder starname, int epheflag, int rsmi, double[] geopos, double atpress, double attemp, ref double tret, StringBuilder serr);

		public double swe_julday(int year, int month, int day, double hour, int gregflag)
		{
			return Julday(year, month, day, hour, gregflag);
		}
		public int swe_date_conversion(int y, int m, int d, double utime, char c, ref double tjd)
		{
			return DateConversion(y, m, d, utime, (byte)c, ref tjd);
		}
		public int swe_calc(double tjd, int ipl, int iflag, double[] xx, ref string serr)
		{
			var err = new StringBuilder(MaxCh);
			int ret = Calc(tjd, ipl, iflag, xx, err);
			serr = err.ToString();
			return ret;
		}
		public int swe_houses(double tjd_ut, double geolat, double geolon, char hsys, double[] cusps, double[] ascmc)
		{
			return Houses(tjd_ut, geolat, geolon, hsys, cusps, ascmc);
		}
		public int swe_houses_armc(double armc, double geolat, double eps, char hsys, double[] cusps, double[] ascmc)
		{
			return HousesArmc(armc, geolat, eps, hsys, cusps, ascmc);
		}
		public void swe_set_sid_mode(int sid_mode, double t0, double ayan_t0)
		{
			SetSidMode(sid_mode, t0, ayan_t0);
		}
		public double swe_get_ayanamsa(double tjd_et)
		{
			return GetAyanamsa(tjd_et);
		}
		public int swe_rise_trans(double tjd_ut, int ipl, string star, int epheflag, int rsmi, double[] geopos, double atpress, double attemp, ref double tret, ref string serr)
		{
			var err = new StringBuilder(MaxCh);
			// The library may write a star's full name back, so the name gets a buffer.
			int ret = RiseTrans(tjd_ut, ipl, new StringBuilder(star, MaxCh), epheflag, rsmi, geopos, atpress, attemp, ref tret, err);
			serr = err.ToString();
			return ret;
		}
	}
}
