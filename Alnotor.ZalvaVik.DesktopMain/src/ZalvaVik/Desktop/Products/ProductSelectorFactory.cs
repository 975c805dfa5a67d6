/*
 * Creates a new product selector for an application description by checking AppId against product
 * families in a fixed order. Express ids give ExpressSelector, and the five ShoesMark ids give a
 * ShoesMarkSelector that keeps the description. The three Mdlp ids give MdlpMarkSelector, and null
 * or any other id gives DefaultSelector.
 */
using Alnotor.Infrastructure;

using Alnotor.ZalvaVik.Desktop.Products.MDLP;

namespace Alnotor.ZalvaVik.Desktop.Products
{
    public static class ProductSelectorFactory
    {
        public static IProductSelector GetByProduct(AppDescription appDescr)
        {
            if (appDescr == null)
                return new DefaultSelector();

	        if (appDescr.AppId == Apps.ExpressMini.Id || appDescr.AppId == Apps.ExpressBase.Id || appDescr.AppId == Apps.ExpressAdv.Id || appDescr.AppId == Apps.Express.Id)
	        {
		        return new ExpressSelector();
	        }

	        if (appDescr.AppId == Apps.ShoesMarkForeignWH.Id
		        || appDescr.AppId == Apps.ShoesMarkFromScratch.Id
		        || appDescr.AppId == Apps.ShoesMarkFullCycle.Id
		        || appDescr.AppId == Apps.ShoesMarkStickCodes.Id
		        || appDescr.AppId == Apps.ShoesMarkStickCodesOnRemains.Id)
	        {
		        return new ShoesMarkSelector() { AppDescr = appDescr };
	        }

	        if (appDescr.AppId == Apps.MdlpCloud.Id || appDescr.AppId == Apps.MdlpLocal.Id || appDescr.AppId == Apps.MdlpReverceAccept.Id)
	        {
		        return new MdlpMarkSelector();
			}

            return new DefaultSelector();
        }
    }
}
