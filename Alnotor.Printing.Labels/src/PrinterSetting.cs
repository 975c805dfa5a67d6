namespace Alnotor.Printing.Labels
{
    /// <summary>
    /// Command language of a label printer.
    /// </summary>
    public enum PrinterLanguageType
    {
        ZPL,
        EPL,
        TSPL,
        CPCL
    }

    /// <summary>
    /// Print resolution of a label printer.
    /// </summary>
    public class DpiScale
    {
    }

    /// <summary>
    /// Settings of the printer that labels are printed on.
    /// </summary>
    public class PrinterSetting
    {
        public PrinterLanguageType LanguageType { get; set; }
        public DpiScale Dpi { get; set; }
        public bool IsHexBitmapPrint { get; set; }
        public bool UseTemplate { get; set; }
    }
}
