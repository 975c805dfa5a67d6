using System;
using System.Windows;
using System.Windows.Controls;
using Alnotor.Infrastructure;

namespace Alnotor.ZalvaVik.Desktop.Support
{
    /// <summary>
    /// "Technical Support Data": what a support request needs, in a box the user can copy, and a
    /// button that closes the window.
    /// </summary>
    public class SupportWizard : Window
    {
        public SupportWizard(AppDescription appDescription)
        {
            AppDescription = appDescription;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            string logFile = FolderInfo.GetLogFilePath(FolderInfo.LevelType.Exchange, FolderInfo.LogFunction.Desktop, string.Empty, null);
            var data = new TextBox
            {
                IsReadOnly = true,
                Margin = new Thickness(12),
                Text = string.Join(Environment.NewLine, App.AppDescriptionText, App.AppInstanceText, "Журнал: " + logFile)
            };
            var close = new Button { Content = "Закрыть", IsCancel = true, IsDefault = true, Margin = new Thickness(12, 0, 12, 12), HorizontalAlignment = HorizontalAlignment.Right, MinWidth = 80 };
            close.Click += (sender, e) => Close();

            var panel = new StackPanel();
            panel.Children.Add(data);
            panel.Children.Add(close);
            Content = panel;
        }

        /// <summary>
        /// The product that the data is about (null when no database was found).
        /// </summary>
        public AppDescription AppDescription { get; }
    }
}
