/*
 * Maps an application description to the mobile download links offered for it, to flags for the
 * client platforms and printing it supports, and to its start wizard. Products are recognized by
 * comparing AppId with the Ids of known Apps entries or with literal ids, family by family, and
 * the first match wins. A null description falls back to the generic link or to the default each
 * method states. GetWizard passes real descriptions to App.ProductSelector, so the wizard comes
 * from the selector cached for the current instance.
 */
using Alnotor.Warehouse;
using Alnotor.Warehouse.Process;
using Alnotor.Warehouse.Com;

using Alnotor.Infrastructure;
using Alnotor.DataCollection;
using Alnotor.DataCollection.DataAccess;

using Alnotor.ZalvaVik.Desktop.Products.MDLP;

namespace Alnotor.ZalvaVik.Desktop
{
    class AppOptions
    {
        /// <summary>
        /// Returns the store page link for the product family. Families without a branch here, such
        /// as the PriceChecker ones that GetSiteApkLink knows, get the generic link.
        /// </summary>
        public static string GetPlayLink(AppDescription descr)
        {
            if (descr == null)
                return "https://play.google.com/store/apps/details?id=com.alnotor.android.ZalvaVik.v3";

	        if (descr.AppId == Apps.ExpressMini.Id || descr.AppId == Apps.ExpressBase.Id || descr.AppId == Apps.ExpressAdv.Id || descr.AppId == Apps.Express.Id)
	        {
		        return "https://play.google.com/store/apps/details?id=com.alnotor.android.ZalvaVik.v3.Express";
	        }

	        if (descr.AppId == Apps.RetailMini.Id || descr.AppId == Apps.RetailBase.Id || descr.AppId == Apps.RetailAdv.Id || descr.AppId == Apps.Retail.Id)
	        {
		        return "https://play.google.com/store/apps/details?id=com.alnotor.android.ZalvaVik.v3.Retail";
	        }

	        if (descr.AppId == Apps.WarehouseMini.Id || descr.AppId == Apps.WarehouseBase.Id || descr.AppId == Apps.WarehouseAdv.Id || descr.AppId == Apps.WarehouseFull.Id)
	        {
		        return "https://play.google.com/store/apps/details?id=com.alnotor.android.ZalvaVik.v3.WH";
	        }

	        if (descr.AppId == Apps.EGAIS3Mini.Id || descr.AppId == Apps.EGAIS3Base.Id || descr.AppId == Apps.EGAIS3Adv.Id || descr.AppId == Apps.EGAIS3Full.Id)
	        {
		        return "https://play.google.com/store/apps/details?id=com.alnotor.android.ZalvaVik.v3.EGAIS3";
	        }

            return "https://play.google.com/store/apps/details?id=com.alnotor.android.ZalvaVik.v3";
        }


		/// <summary>
		/// Returns the direct APK download link for the product family; a null or unknown product
		/// gets the generic package.
		/// </summary>
		public static string GetSiteApkLink(AppDescription descr)
		{
			if (descr == null)
				return "http://www.alnotor.ru/downloads/ZalvaVik.v3.apk";
			
			if (descr.AppId == Apps.ExpressMini.Id || descr.AppId == Apps.ExpressBase.Id || descr.AppId == Apps.ExpressAdv.Id || descr.AppId == Apps.Express.Id)
			{
				return "http://www.alnotor.ru/downloads/ZalvaVik.v3.Express.apk";
			}

			if (descr.AppId == Apps.RetailMini.Id || descr.AppId == Apps.RetailBase.Id || descr.AppId == Apps.RetailAdv.Id || descr.AppId == Apps.Retail.Id)
			{
				return "http://www.alnotor.ru/downloads/ZalvaVik.v3.Retail.apk";
			}

			if (descr.AppId == Apps.PriceCheckerMini.Id || descr.AppId == Apps.PriceCheckerBase.Id || descr.AppId == Apps.PriceCheckerAdv.Id || descr.AppId == Apps.PriceCheckerFull.Id)
			{
				return "http://www.alnotor.ru/downloads/ZalvaVik.v3.PriceCheck.apk";
			}

			if (descr.AppId == Apps.WarehouseMini.Id || descr.AppId == Apps.WarehouseBase.Id || descr.AppId == Apps.WarehouseAdv.Id || descr.AppId == Apps.WarehouseFull.Id)
			{
				return "http://www.alnotor.ru/downloads/ZalvaVik.v3.WH.apk";
			}


			if (descr.AppId == Apps.EGAIS3Mini.Id || descr.AppId == Apps.EGAIS3Base.Id || descr.AppId == Apps.EGAIS3Adv.Id || descr.AppId == Apps.EGAIS3Full.Id)
			{
				return "http://www.alnotor.ru/downloads/ZalvaVik.v3.EGAIS3.apk";
			}

			return "http://www.alnotor.ru/downloads/ZalvaVik.v3.apk";
		}

        /// <summary>
        /// Null means supported. The cloud MDLP product, the Express family and the three literal
        /// ids below are not supported.
        /// </summary>
        public static bool WinCESupported(AppDescription descr)
        {
            if (descr == null)
                return true;

            if (IsMdlpCloud(descr))
                return false;

				if (descr.AppId == Apps.ExpressMini.Id || descr.AppId == Apps.ExpressBase.Id || descr.AppId == Apps.ExpressAdv.Id || descr.AppId == Apps.Express.Id)
				{
					return false;
				}

            if (descr.AppId ==   //Общепит - Стоп-лист через WinCE
                "79B78D1B-92F5-403B-B4C7-4E80A8037347"
                || descr.AppId ==   //Маркировка обуви 2.0 
                 "59B4CD53-DFFC-4764-B12C-0C8F0945FF32" ||
                 descr.AppId == //Производство основное
                 "CC28CF0D-BA2E-4B07-9CB6-F09321AEB933")
                return false;
            return true;
        }

        /// <summary>
        /// True only for the same three literal ids that WinCESupported excludes; a null
        /// description gives false.
        /// </summary>
        public static bool PrintingSupported(AppDescription descr)
        {
            if (descr == null)
                return false;

            if (descr.AppId ==   //Общепит - Стоп-лист через WinCE
                "79B78D1B-92F5-403B-B4C7-4E80A8037347"
                || descr.AppId ==   //Маркировка обуви 2.0 
                 "59B4CD53-DFFC-4764-B12C-0C8F0945FF32" ||
                 descr.AppId == //Производство основное
                 "CC28CF0D-BA2E-4B07-9CB6-F09321AEB933")
                return true;
            return false;
        }

        /// <summary>
        /// Same rules as WinCESupported, minus the literal-id exclusions.
        /// </summary>
        public static bool WinSupported(AppDescription descr)
        {
            if (descr == null)
                return true;

            if (IsMdlpCloud(descr))
                return false;

				if (descr.AppId == Apps.ExpressMini.Id || descr.AppId == Apps.ExpressBase.Id || descr.AppId == Apps.ExpressAdv.Id || descr.AppId == Apps.Express.Id)
				{
					return false;
				}

            return true;
        }

        /// <summary>
        /// Every product, including a null description, reports Android support.
        /// </summary>
        public static bool AndroidSupported(AppDescription descr)
        {
            return true;
        }

        /// <summary>
        /// Null-safe checks against the cloud and local MDLP ids.
        /// </summary>
        public static bool IsMdlpCloud(AppDescription description)
        {
            return description != null && description.AppId == Apps.MdlpCloud.Id;
        }
        public static bool IsMdlpLocal(AppDescription description)
        {
            return description != null && description.AppId == Apps.MdlpLocal.Id;
        }

        /// <summary>
        /// A null description gets a plain StartWizard. Otherwise the choice comes from
        /// App.ProductSelector, which returns null for Express products.
        /// </summary>
        public static StartWizard GetWizard(AppDescription descr)
        {
            if (descr == null)
                return new StartWizard();

            return App.ProductSelector.GetWizard(descr);
        }

    }
}
