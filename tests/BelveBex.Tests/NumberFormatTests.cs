/*
 * Tests FormatStateController.FormatString on single values and on a formatter used several times
 * in a row. The single values include values that need an SI prefix, from u up to T.
 */
using Xunit;

namespace BelveBex.Tests
{
    public class NumberFormatTests
    {
        /// <summary>
        /// Values too large or small for the plain width get a prefix: 0.000012345 becomes 12.345u,
        /// and 9.5e18 / 1e12 = 9.5e6 gives 9500000T, since T is the largest prefix expected here.
        /// </summary>
        [Theory]
        [InlineData(3.14159265, "3.1416")]
        [InlineData(0.000012345, "12.345u")]
        [InlineData(12345678901.0, "12.3457G")]
        [InlineData(-2.5, "-2.5")]
        [InlineData(9.5e18, "9500000T")]
        public void FormatsWithSiPrefixWhereTheValueDoesNotFit(double value, string expected)
        {
            Assert.Equal(expected, new FormatStateController().FormatString(value));
        }

        [Fact]
        public void AReusedFormatterKeepsItsWidthAfterNegativeValues()
        {
            // One instance is reused so that state left by earlier calls would show up in later
            // results.
            var fmt = new FormatStateController();
            // The minus sign takes one of nine characters, leaving two decimals; the positive
            // value keeps three, so both strings are nine characters long.
            Assert.Equal("-12345.68", fmt.FormatString(-12345.678));
            // Repeating the negative value checks that the first call did not narrow the width.
            Assert.Equal("-12345.68", fmt.FormatString(-12345.678));
            Assert.Equal("12345.678", fmt.FormatString(12345.678));
        }
    }
}
