/*
 * Holds the options for one label print job. Defaults are one copy, a gap of 1, non-continuous
 * labels and template use. The first Check overload fills language and DPI from printer settings
 * only when they are unset. The second derives the label size from the design page's paper size.
 */
using System.Drawing;

namespace Alnotor.Printing.Labels
{

	public class PrintLabelSettins
	{
		public PrintLabelSettins()
		{
			GapLength = 1;
            Count = 1;
            IsContinuousLabel = false;
            IsHexBitmapPrint = false;
            UseTemplate = true;
        }

		public PrinterLanguageType? LanguageType { get; set; }

		public DpiScale Dpi { get; set; }

		public double? Speed { get; set; }

		public int? Contrast { get; set; }

		public int GapLength { get; set; }

		public bool IsBlackMark { get; set; }

		public Size? SizeLabel { get; set; }

		public bool InvertLabel { get; set; }
		
        public int? Angle { get; set; }

        public int Count { get; set; }

        public bool IsContinuousLabel { get; set; }

        public int? LabelTop { get; set; }

        public int? LabelLeft { get; set; }

        public bool? PageAutoResize { get; set; }
        public bool IsHexBitmapPrint { get; set; }
        public bool UseTemplate { get; set; }

        public void Check(PrinterSetting ps)
		{
			if (!LanguageType.HasValue)
			{
				LanguageType = ps.LanguageType;
			}

			if (Dpi == null)
			{
				Dpi = ps.Dpi;
			}

            // These two flags are always overwritten by the printer settings, so anything the
            // caller set here is lost.
            IsHexBitmapPrint = ps.IsHexBitmapPrint;
            UseTemplate = ps.UseTemplate;
		}

		public void Check(DesignPageInfo designPageInfo)
		{
			if (!SizeLabel.HasValue)
			{
				var p = designPageInfo.PrintingPageInfo.PaperSize;
				// Each side is scaled by 25.4/100 and rounded up, so a width of 827 gives 210.058,
				// which becomes 211.
				SizeLabel = new Size(
					(int)System.Math.Ceiling(p.PaperWidth * 25.4f / 100),
					(int)System.Math.Ceiling(p.PaperHeight * 25.4f / 100)
				);
			}
		}
	}
}
