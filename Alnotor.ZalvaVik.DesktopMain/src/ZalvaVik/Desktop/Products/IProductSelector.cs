using System.Windows;
namespace Alnotor.ZalvaVik.Desktop.Products
{
    /// <summary>
    /// Интерфейс, описывающий настрокий для различных продуктов (UTM, WMSL, WMSG, FrontolGrocery)
    /// </summary>
    public interface IProductSelector
    {
        /// <summary>
        /// Указывает, по какому протоколу передавать конфиг - типа ExchangeProtocol8_4_1, либо в формате 1С (settings.mxl)
        /// </summary>
        bool Need1CSettings { get; }
        /// <summary>
        /// Указывает, нужно ли запускать Штурвал из под совместимости с NT (чтобы нельзя было свернуть)
        /// </summary>
        bool NeedFrontolApp { get; }
        /// <summary>
        /// True runs the client in the old-terminal mode; both marking selectors return false.
        /// </summary>
        bool NeedDosTsdMode { get; }
        /// <summary>
        /// Получает объект объекта-визарда
        /// </summary>
        StartWizard GetWizard(Infrastructure.AppDescription appDescr);
        /// <summary>
        /// Получает объект вкладки настроек для pdaSMARTS
        /// </summary>
        FrameworkElement GetDeviceManagementForm(Infrastructure.AppDescription appDescr);

        /// <summary>
        /// May return null, as both marking selectors do; callers should then show no about page.
        /// </summary>
        FrameworkElement GetAboutForm(Infrastructure.AppDescription appDescr);

    }
}
