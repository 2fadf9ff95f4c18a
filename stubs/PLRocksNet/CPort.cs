// Stand-in for the PLRocksNet.CPort classes of the Swiss Ephemeris port, which no registry
// serves. SweDate hands on to Debian's libswe.
using System.Runtime.InteropServices;
namespace PLRocksNet.CPort
{
	public class SweDate
	{
		[DllImport(PLRocks.Lib, EntryPoint = "swe_revjul")]
		private static extern void Revjul(double jd, int gregflag, ref int jyear, ref int jmon, ref int jday, ref double jut);

		public SweDate(PLRocks pr)
		{
		}
		public void swe_revjul(double jd, int gregflag, ref int jyear, ref int jmon, ref int jday, ref double jut)
		{
			Revjul(jd, gregflag, ref jyear, ref jmon, ref jday, ref jut);
		}
	}
}
