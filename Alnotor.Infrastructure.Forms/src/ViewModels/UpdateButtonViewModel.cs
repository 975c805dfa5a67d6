/*
 * Defines a gray, fixed-size "Update" button. Clicking it downloads from the given server path in
 * a progress dialog, and on success opens the downloaded file.
 */
using Alnotor.Requirements.GUI;

namespace Alnotor.Infrastructure.Forms.ViewModels
{
    internal class UpdateButtonViewModel : ButtonModel
    {
        public UpdateButtonViewModel(string downloadUpdatePath)
        {
            Text = MultiLang.TR.Translate("AVS8WA-149", "Update");
            Background = gray;
            Width = 95;
            Height = 35;
            FontSize = 14;
            ClickCommand = new Command(arg => UpdateClick(downloadUpdatePath));
        }

        private void UpdateClick(string downloadUpdatePath)
        {
            // With a null or empty path, the click does nothing.
            if (string.IsNullOrEmpty(downloadUpdatePath))
                return;

            var form = new DownloadProgressForm {ServerPath = downloadUpdatePath};
            // ShowDialog returns a nullable bool, so only an explicit true opens the download; a
            // false or null result ends the click.
            if (form.ShowDialog() == true)
            {
                App.OpenPage(form.DownloadPath, "");
                form.Close();
            }
        }
    }
}
