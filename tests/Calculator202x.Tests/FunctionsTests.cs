/*
 * Checks that Fract and DegToDec keep the sign and the written digits, and that values wrap into a
 * span.
 */
using HoroFunctions;
using Xunit;
namespace Calculator202x.Tests
{
	public class FunctionsTests
	{
		[Fact]
		public void FractAndDegToDecKeepTheSignAndTheWrittenDigits()
		{
			Assert.Equal(0.35, Functions.Fract(77.35));
			Assert.Equal(-0.3, Functions.Fract(-5.30));
			Assert.Equal(5.5, Functions.DegToDec(5.30), 12);
			Assert.Equal(-5.5, Functions.DegToDec(-5.30), 12);
		}

		[Fact]
		public void ExpungeWrapsIntoTheSpan()
		{
			Assert.Equal(330, Functions.Expunger360(-30), 12);
			Assert.Equal(5, Functions.Expunger360(725), 12);
			// The top of the span is excluded, so 360 wraps to 0.
			Assert.Equal(0, Functions.Expunger360(360), 12);
			// With a span of 13.33, 20 wraps once, to about 6.67.
			Assert.Equal(20 - 40 / 3.0, Functions.ExpungeCustom(20, 40 / 3.0), 12);
		}
	}
}
