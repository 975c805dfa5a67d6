using System.Windows;

namespace Alnotor.ZalvaVik.Desktop
{
    /// <summary>
    /// Setup wizard window of a product; the product's selector sets its title.
    /// </summary>
    public class StartWizard : Window
    {
    }
}
