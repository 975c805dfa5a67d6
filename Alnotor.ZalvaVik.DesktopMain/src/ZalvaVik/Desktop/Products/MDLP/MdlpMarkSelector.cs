/*
 * Answers every IProductSelector question with a constant: only Need1CSettings is true, and each
 * form or wizard getter returns null.
 */
using System.Windows;

namespace Alnotor.ZalvaVik.Desktop.Products.MDLP
{
    public class MdlpMarkSelector : IProductSelector
    {
        public bool Need1CSettings { get { return true; } }
        public bool NeedFrontolApp { get { return false; } }
        public bool NeedDosTsdMode { get { return false; } }
        /// <summary>
        /// A null result stands for no wizard here; appDescr is never read.
        /// </summary>
        public StartWizard GetWizard(Alnotor.Infrastructure.AppDescription appDescr) { return null; }
        public FrameworkElement GetDeviceManagementForm(Alnotor.Infrastructure.AppDescription appDescr){ return null; }
        public FrameworkElement GetAboutForm(Alnotor.Infrastructure.AppDescription appDescr) { return null; }

    }
}
