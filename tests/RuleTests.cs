/*
 * Checks two helpers directly: spreadsheet column letters from 1-based indexes, and the lenient
 * conversions of BOValidation.
 */
using BusLib;
using Xunit;

namespace Tests
{
    public class RuleTests
    {
        [Fact]
        public void ColumnLettersGoPastZ()
        {
            Assert.Equal("A", Global.ColumnIndexToColumnLetter(1));
            Assert.Equal("Z", Global.ColumnIndexToColumnLetter(26));
            // Letters count in base 26 without a zero: 27 = 1 × 26 + 1 gives AA, and 53 = 2 × 26 +
            // 1 gives BA.
            Assert.Equal("AA", Global.ColumnIndexToColumnLetter(27));
            Assert.Equal("AZ", Global.ColumnIndexToColumnLetter(52));
            Assert.Equal("BA", Global.ColumnIndexToColumnLetter(53));
        }

        [Fact]
        public void ValidationGivesEmptyOrZeroForWhatDoesNotParse()
        {
            BOValidation Val = new BOValidation();
            Assert.Equal("", Val.ToString(System.DBNull.Value));
            Assert.Equal("", Val.ToString(null));
            // Text that does not parse gives 0 instead of throwing, while surrounding spaces are
            // ignored.
            Assert.Equal(0, Val.ToInt("abc"));
            Assert.Equal(12, Val.ToInt(" 12 "));
            Assert.Equal(0, Val.Val(System.DBNull.Value));
            Assert.Equal(1.25, Val.Val("1.25"));
            Assert.Equal(2.5, Val.ToDouble(2.5m));
        }
    }
}
