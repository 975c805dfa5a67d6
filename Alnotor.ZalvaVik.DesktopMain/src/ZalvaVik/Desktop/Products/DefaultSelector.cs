/*
 * Supplies the default product behaviour. Need1CSettings is true, and NeedFrontolApp and
 * NeedDosTsdMode read App.FrontolMode and App.NeedDosTSD at each access. No about or device
 * management form is offered. The start wizard is a plain StartWizard titled with the application
 * name.
 */
using System.Windows;


using Alnotor.Infrastructure;
using Alnotor.Common;

namespace Alnotor.ZalvaVik.Desktop.Products
{
    public class DefaultSelector : IProductSelector
    {
        public virtual bool Need1CSettings
        {
            get
            {
                return true;
            }
        }


        public bool NeedFrontolApp
        {
            get
            {
            	return App.FrontolMode;
            }
        }

		public bool NeedDosTsdMode
		{
			get
			{
				return App.NeedDosTSD;
			}
		}

		public FrameworkElement GetAboutForm(AppDescription appDescr)
			 {
            return null;
        }


		public FrameworkElement GetDeviceManagementForm(AppDescription appDescr)
        {
			return null;
        }

		/// <summary>
		/// Создаёт мастер настройки
		/// </summary>
		/// <param name="appDescr">Описание текущей базы</param>
		/// <returns>Созданный мастер</returns>
		public virtual StartWizard GetWizard(AppDescription appDescr)
        {
			// appDescr is dereferenced here, so a null description throws; AppOptions.GetWizard
			// deals with null before calling this.
			return new StartWizard() { Title = string.Format(MultiLang.TR.Translate("AV4Y4Q-176", "Setting \"{0}\""), appDescr.AppName) };
        }
    }
}
