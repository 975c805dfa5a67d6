/*
 * Pairs a Size with a DesignPageInfo in one holder whose properties stay writable after
 * construction.
 */
using System.Drawing;
using System.Drawing.Printing;

namespace Alnotor.Printing.Labels
{
    internal class ForResizePageInfo
    {
        public ForResizePageInfo(Size size, DesignPageInfo designPageInfo)
        {
            // Stored unchecked, so an empty Size is kept as given.
            Size = size;
            DesignPageInfo = designPageInfo;
        }

        public Size Size { get; set; }
        public DesignPageInfo DesignPageInfo { get; set; }
    }
}
