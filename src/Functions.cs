using System;
namespace HoroFunctions
{
	/// <summary>
	/// Arithmetic helpers used by the chart calculator. Values written in decimals, such as
	/// degrees.minutes, are taken through decimal so that their digits stay exact.
	/// </summary>
	public static class Functions
	{
		/// <summary>
		/// The fractional part, keeping the sign: 77.35 gives 0.35 and -5.30 gives -0.30.
		/// </summary>
		public static double Fract(double value)
		{
			decimal d = (decimal)value;
			return (double)(d - decimal.Truncate(d));
		}
		/// <summary>
		/// Wraps a value into 0 (inclusive) to span (exclusive), negative values too.
		/// </summary>
		public static double ExpungeCustom(double value, double span)
		{
			value %= span;
			if (value < 0)
			{
				value += span;
			}
			return value;
		}
		public static double Expunger360(double value)
		{
			return ExpungeCustom(value, 360);
		}
		/// <summary>
		/// Reads degrees.minutes (or hours.minutes) and returns decimal degrees, sign kept: 5.30
		/// gives 5.5 and -5.30 gives -5.5.
		/// </summary>
		public static double DegToDec(double value)
		{
			return Math.Truncate(value) + Fract(value) * 100 / 60.0;
		}
	}
}
