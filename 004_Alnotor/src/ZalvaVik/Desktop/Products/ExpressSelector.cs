using System.Windows;

using Alnotor.Warehouse;
using Alnotor.Warehouse.Events;
using Alnotor.Warehouse.Messaging;
using Alnotor.Warehouse.Com.Security;



using Alnotor.Infrastructure;
using Alnotor.Common;

using Alnotor.WPF.Styles;
using Alnotor.ZalvaVik.Desktop.OrdersExport;
using Alnotor.ZalvaVik.Desktop.Settings;
using Alnotor.ZalvaVik.Desktop.Printing;
using Alnotor.ZalvaVik.Desktop.Views;
using Alnotor.ZalvaVik.Desktop.DataServices;
using Alnotor.ZalvaVik.Desktop.Administration;
using Alnotor.ZalvaVik.Desktop.Templates;
using Alnotor.DataCollection.DataAccess;
using Alnotor.ZalvaVik.Desktop.SourceControl;
using Alnotor.ZalvaVik.Desktop.ExternalLogin;
using Alnotor.WPF;
using Alnotor.Collections;
using Alnotor.Logistics.Com;
using Alnotor.ZalvaVik.Desktop.Support;
using Alnotor.ZalvaVik.Desktop.Assessment;
using System.ServiceProcess;
using Alnotor.ZalvaVik.Desktop.Comm;

namespace Alnotor.ZalvaVik.Desktop.Products
{
    /// <summary>
    /// Express products start no setup wizard, so callers of GetWizard must accept null.
    /// </summary>
    public class ExpressSelector : DefaultSelector
    {
	    /// <summary>
	    /// Returning null is how this selector signals that no setup wizard is shown.
	    /// </summary>
	    public override StartWizard GetWizard(AppDescription appDescr)
	    {
		    return null;
	    }
	}
}
