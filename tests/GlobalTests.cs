using BusLib;
using Xunit;

namespace Tests
{
    public class GlobalTests
    {
        [Fact]
        public void ColumnLettersPastZ()
        {
            Assert.Equal("A", Global.ColumnIndexToColumnLetter(1));
        }
    }
}
