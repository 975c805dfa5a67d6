namespace Alnotor.Printing.Labels
{
    /// <summary>
    /// Page of a label design.
    /// </summary>
    public class DesignPageInfo
    {
        public PrintingPageInfo PrintingPageInfo { get; set; } = new PrintingPageInfo();
    }

    /// <summary>
    /// Page as it is printed.
    /// </summary>
    public class PrintingPageInfo
    {
        public PaperSize PaperSize { get; set; } = new PaperSize();
    }

    /// <summary>
    /// Paper size in hundredths of an inch.
    /// </summary>
    public class PaperSize
    {
        public int PaperWidth { get; set; }
        public int PaperHeight { get; set; }
    }
}
