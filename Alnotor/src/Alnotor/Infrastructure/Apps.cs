/*
 * Gives each product that the desktop program tells apart one shared AppEntry, which holds only
 * that product's fixed id string. Code finds a product by comparing its id against these entries.
 */
namespace Alnotor.Infrastructure
{
    /// <summary>
    /// A product of the platform, known by its id (AppDescription.AppId).
    /// </summary>
    public class AppEntry
    {
        public AppEntry(string id)
        {
            Id = id;
        }

        /// <summary>
        /// Set once in the constructor and never changed.
        /// </summary>
        public string Id { get; }
    }

    /// <summary>
    /// The products that the desktop program tells apart.
    /// </summary>
    public static class Apps
    {
        /// <summary>
        /// Each entry is created once, when Apps is first used, and is shared by every user.
        /// AppEntry doesn't override Equals, so two entries are equal only when they are the same
        /// instance; comparing Id works across instances.
        /// </summary>
        public static readonly AppEntry ExpressMini = new AppEntry("6E515E5F-B9EE-416E-9E8F-B08A8C6614B3");
        public static readonly AppEntry ExpressBase = new AppEntry("E1743749-221E-4D92-B817-6BD288D9956D");
        public static readonly AppEntry ExpressAdv = new AppEntry("D6E8E992-CF0E-426C-A98C-DB709AB70BA4");
        public static readonly AppEntry Express = new AppEntry("63CEA7F2-E7E2-476B-B1C1-337CDBD4EC40");
        /// <summary>
        /// The ShoesMark entries differ only in their id strings, as do the three Mdlp entries
        /// below.
        /// </summary>
        public static readonly AppEntry ShoesMarkForeignWH = new AppEntry("74EF47F7-8915-4EAC-A892-5B773D103615");
        public static readonly AppEntry ShoesMarkFromScratch = new AppEntry("51F45A00-44EF-4D94-B4EC-0B96F8305754");
        public static readonly AppEntry ShoesMarkFullCycle = new AppEntry("A5CDFB1D-F8C3-4BB0-9B65-9E8E8C194B5D");
        public static readonly AppEntry ShoesMarkStickCodes = new AppEntry("55013FF5-298C-40A7-B514-88F4B1E9AD4B");
        public static readonly AppEntry ShoesMarkStickCodesOnRemains = new AppEntry("22CF666F-EEEB-4A29-976B-196EF58B791B");
        public static readonly AppEntry MdlpCloud = new AppEntry("A70D458A-480D-4B0E-8176-B34852E2CF8E");
        public static readonly AppEntry MdlpLocal = new AppEntry("379679E5-A989-4A84-8F25-2D9BBB47CAC1");
        public static readonly AppEntry MdlpReverceAccept = new AppEntry("2E2DF890-FCE9-4503-80B1-9936BFC4E068");
    }
}
