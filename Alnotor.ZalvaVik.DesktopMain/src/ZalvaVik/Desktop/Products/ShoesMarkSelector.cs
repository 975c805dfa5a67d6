/*
 * Answers every IProductSelector question with a constant: all three flags are false, and the
 * three form and wizard getters return null without reading appDescr.
 */
using System.Windows;

namespace Alnotor.ZalvaVik.Desktop.Products
{
    public class ShoesMarkSelector : IProductSelector
    {
        /// <summary>
        /// Only settable from outside; no member here reads it, since each getter takes its own
        /// appDescr argument instead.
        /// </summary>
        public Alnotor.Infrastructure.AppDescription AppDescr { get; set; }

        /// <summary>
        /// Unlike MdlpMarkSelector, this one answers false.
        /// </summary>
        public bool Need1CSettings { get { return false; } }
        public bool NeedFrontolApp { get { return false; } }
        public bool NeedDosTsdMode { get { return false; } }

        public System.Windows.FrameworkElement GetAboutForm(Alnotor.Infrastructure.AppDescription appDescr)
        {
            return null;
        }

        public System.Windows.FrameworkElement GetDeviceManagementForm(Alnotor.Infrastructure.AppDescription appDescr)
        {
            return null;
        }

        public StartWizard GetWizard(Alnotor.Infrastructure.AppDescription appDescr)
        {
            return null;
        }
    }
}
