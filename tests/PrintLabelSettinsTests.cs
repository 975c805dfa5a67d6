/*
 * Tests for the two Check overloads of PrintLabelSettins. Check(printer) fills in language and DPI
 * only when they are unset, but copies the bitmap and template flags every time. Check(page) turns
 * the paper size into a label size in millimetres unless a size is already set.
 */
using System.Drawing;
using Alnotor.Printing.Labels;
using Xunit;

namespace Alnotor.Tests
{
    public class PrintLabelSettinsTests
    {
        [Fact]
        public void CheckPrinter_FillsOnlyUnsetValuesAndAlwaysTakesFlags()
        {
            var printer = new PrinterSetting { LanguageType = PrinterLanguageType.EPL, Dpi = new DpiScale(), IsHexBitmapPrint = true, UseTemplate = false };

            var blank = new PrintLabelSettins();
            // The blank settings take the printer's DPI object itself, not a copy.
            blank.Check(printer);
            Assert.Equal(PrinterLanguageType.EPL, blank.LanguageType);
            Assert.Same(printer.Dpi, blank.Dpi);

            var own = new DpiScale();
            var set = new PrintLabelSettins { LanguageType = PrinterLanguageType.ZPL, Dpi = own };
            set.Check(printer);
            Assert.Equal(PrinterLanguageType.ZPL, set.LanguageType);
            Assert.Same(own, set.Dpi);
            // The flags come from the printer even when other values were preset.
            Assert.True(set.IsHexBitmapPrint);
            Assert.False(set.UseTemplate);
        }

        [Fact]
        public void CheckPage_TurnsHundredthsOfInchIntoMillimetresRoundedUp_UnlessSizeSet()
        {
            var page = new DesignPageInfo();
            // Paper dimensions are in hundredths of an inch. Worked example: 400 is 4 in, which is
            // 101.6 mm and rounds up to 102. 100 is 1 in, which is 25.4 mm and rounds up to 26.
            page.PrintingPageInfo.PaperSize.PaperWidth = 400;
            page.PrintingPageInfo.PaperSize.PaperHeight = 100;

            var settings = new PrintLabelSettins();
            settings.Check(page);
            Assert.Equal(new Size(102, 26), settings.SizeLabel);

            // A label size set beforehand is left untouched by Check(page).
            var fixedSize = new PrintLabelSettins { SizeLabel = new Size(58, 40) };
            fixedSize.Check(page);
            Assert.Equal(new Size(58, 40), fixedSize.SizeLabel);
        }
    }
}
