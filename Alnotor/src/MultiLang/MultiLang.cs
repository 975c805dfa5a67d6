using System.Reflection;
using System.Resources;
using System.Threading;
using System.Globalization;


/* This file contains following helper classes which provide multilanguage support:
  TR                     - translation holder. Provides some useful methods to change or get culture (see below)
  ml_CategoryAttribute   - multilang version of Category attribute for using in controls
  ml_DisplayNameAttribute - multilang version of DisplayName attribute for using in controls
  ml_DescriptionAttribute - multilang version of Description attribute for using in controls
  ml_DisplayTypeNameAttribute - multilang version of DisplayTypeName for Warehouse.Design controls
 */

namespace MultiLang
{
    internal static class TR
    {
        /// <summary>
        /// The resource base name is this namespace plus ".MultiLang"; renaming the namespace or
        /// moving the resource file without updating this string breaks every lookup.
        /// </summary>
        private static string RootNamespace = "Alnotor.Connectivity.SqlServer.Panel";

        /// <summary>
        /// This method changes current UI culture to specified. Also all new Forms will be created with this culture (not erasing existing ones) 
        /// </summary>
        public static void UseCulture(System.Globalization.CultureInfo ci)
        {
            // Only the calling thread is changed; other threads keep their culture, and attributes
            // already read keep the text they were built with.
            System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
        }

        /// <summary>
        /// Array of supported cultures, generated during package build
        /// </summary>
        public static string[] SupportedCultures = new string[] 
        {
            "en", "ru"
        };

        // ResourceManager instance for manual translation
        private static readonly ResourceManager _resMgr;
        //static constructor - it is executed only once during a program run
        static TR()
        {
            //creating ResourceManager instance
            if (RootNamespace.Length > 0)
                _resMgr = new System.Resources.ResourceManager(RootNamespace + ".MultiLang", Assembly.GetExecutingAssembly());
            else
                _resMgr = new System.Resources.ResourceManager("MultiLang", Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// This method is used internally by code executed in constructors
        /// </summary>
        public static string Translate(object StringID)
        {
            // The key is the ID with an underscore prepended, so "BNKuqg-46" looks up "_BNKuqg-46"
            // in the MultiLang resources for the current UI culture; GetString returns null when
            // the key is missing, and a null StringID throws here.
            return _resMgr.GetString("_" + StringID.ToString());
        }

        /// <summary>
        /// This method is used in attributes. 
        /// </summary>
        public static string Translate(object StringID, string Text)
        {
            // Text is never used: it only keeps the readable default beside the ID in attribute
            // declarations, so a missing resource yields null rather than falling back to Text.
            return Translate(StringID);
        }
    }

    #region Inherited attributes

    /// <summary>
    /// Multi-language version of System.ComponentModel.CategoryAttribute
    /// </summary>
    internal class ml_CategoryAttribute : System.ComponentModel.CategoryAttribute
    {
        /// <summary>
        /// Attribute constructors run when reflection first reads the attribute, so the label
        /// follows the UI culture current at that moment.
        /// </summary>
        public ml_CategoryAttribute(string StringID, string Text) : base(TR.Translate(StringID, Text)) { }
    }

    /// <summary>
    /// Multi-language version of System.ComponentModel.DisplayNameAttribute
    /// </summary>
    internal class ml_DisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        public ml_DisplayNameAttribute(string StringID, string Text) : base(TR.Translate(StringID, Text)) { }
    }

    /// <summary>
    /// Multilingual version of System.ComponentModel.DescriptionAttribute
    /// </summary>
    internal class ml_DescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        public ml_DescriptionAttribute(string StringID, string Text) : base(TR.Translate(StringID, Text)) { }
    }

    /// <summary>
    /// Multilingual version of Alnotor.Warehouse.DisplayTypeNameAttribute
    /// </summary>
    internal class ml_DisplayTypeNameAttribute : Alnotor.Warehouse.Design.DisplayTypeNameAttribute
    {
        /// <summary>
        /// Same ID-to-resource lookup as the other attributes, applied to the connector's type
        /// name.
        /// </summary>
        public ml_DisplayTypeNameAttribute(string StringID, string Text) : base(TR.Translate(StringID, Text)) { }
    }
    #endregion
}
