using _solrezo.Languages;
using Xunit;

namespace Caseboard.Tests
{
    public class LanguagesTests
    {
        [Fact]
        public void DateMaskKeepsSeparators()
        {
            Assert.Equal(Lang.GetShortDatePattern().Length, Lang.GetShortDateMask().Length);
        }
    }
}
