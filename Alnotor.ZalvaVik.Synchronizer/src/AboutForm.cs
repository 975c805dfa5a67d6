using System.Drawing;
using System.Windows.Forms;

namespace Alnotor.ZalvaVik
{
    /// <summary>
    /// The program's name and version.
    /// </summary>
    public class AboutForm : Form
    {
        /// <summary>
        /// Fixed-size dialog with the program's name and the version of this assembly.
        /// </summary>
        public AboutForm()
        {
            Text = "О программе";
            ClientSize = new Size(360, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Padding = new Padding(8);

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Text = "ZalvaVik: Терминальный обмен данными с ТСД\r\n" + Application.ProductName + ", версия " + typeof(AboutForm).Assembly.GetName().Version
            });
            // The button is added after the filling label so docking places it at the bottom
            // first; added before the label, the label would take the whole client area.
            Controls.Add(ok);
            // Enter and Esc both close the dialog with OK.
            AcceptButton = CancelButton = ok;
        }
    }
}
