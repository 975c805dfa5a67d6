/*
 * Express-family selector that keeps every default except the start wizard, for which it returns
 * null.
 */
using System.Windows;

using Alnotor.Warehouse;
using Alnotor.Warehouse.Com.Security;



using Alnotor.Infrastructure;
using Alnotor.Common;

using Alnotor.ZalvaVik.Desktop.Support;

namespace Alnotor.ZalvaVik.Desktop.Products
{
    public class ExpressSelector : DefaultSelector
    {
	    public override StartWizard GetWizard(AppDescription appDescr)
	    {
		    return null;
	    }
	}
}
