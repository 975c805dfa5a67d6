using System.Resources;

namespace Alnotor.Common
{
    /// <summary>
    /// Strings of the user interface: most keys are the text itself, a few are ids that the
    /// library's string table (LR.resx) answers.
    /// </summary>
    public static class LR
    {
        private static readonly ResourceManager table = new ResourceManager("Alnotor.Common.LR", typeof(LR).Assembly);

        /// <summary>
        /// The table's text for the key, or the key itself when the table has none.
        /// </summary>
        public static string Get(string key)
        {
            try
            {
                return table.GetString(key) ?? key;
            }
            catch (MissingManifestResourceException)
            {
                return key;
            }
        }
    }
}
