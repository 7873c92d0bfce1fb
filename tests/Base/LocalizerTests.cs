using System.Reflection;
using Localization;
using Xunit;

namespace Lanvibex.Tests.Base
{
    public class LocalizerTests
    {
        [Fact]
        public void T_TranslatesFromTheShippedDatabase_SubstitutesAndFallsBack()
        {
            var lanvibex = typeof(Logger).Assembly;
            // The translations come from the SQLite database embedded in the assembly that holds
            // Logger.
            Localizer.Instance.SetSQLiteDataSource(lanvibex.GetManifestResourceStream("Lanvibex.rsfile"));
            // Localizer.Instance is shared across tests, so the language is put back to English
            // even when an assert fails.
            try
            {
                Localizer.Instance.LanguageCode = Localizer.JAPANESE;
                Assert.Equal("売り", Localizer.T("Sell"));
                // No Japanese text: the English one; no row at all: the key.
                Assert.Equal("Invalid Password", Localizer.T("Err_Invalid_Password"));
                // A missing key comes back unchanged, with %1 left in place when no argument is
                // given.
                Assert.Equal("no such key %1", Localizer.T("no such key %1"));
                Localizer.Instance.LanguageCode = Localizer.ENGLISH;
                // This entry's English text takes composite-format placeholders for five arguments
                // rather than %1.
                Assert.Equal("Order #7 Buy 2 EUR/USD @ 1.5", string.Format(Localizer.T("ArrowOpenToolTip1"), 7, "Buy", 2, "EUR/USD", 1.5));
                Assert.Equal("Amount must be 5", Localizer.T("Amount must be %1", "5"));
            }
            finally
            {
                Localizer.Instance.LanguageCode = Localizer.ENGLISH;
            }
        }
    }
}
