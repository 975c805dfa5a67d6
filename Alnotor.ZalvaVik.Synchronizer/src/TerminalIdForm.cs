/*
 * Shows the connected terminal's id, as the Synchronizer reports it, in a read-only box that the
 * user can copy from. On load the form subscribes to WorkCompleted before it calls
 * BeginGetTerminalId, so the answer can't arrive unheard, and it unsubscribes on close. The
 * handler keeps only the "GetTerminalId" result, turns an exception into its message, and updates
 * the box on the form's thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Alnotor.ZalvaVik
{
    /// <summary>
    /// Asks the engine for the connected terminal's id and shows it in a box the user can copy,
    /// under the Description text.
    /// </summary>
    public class TerminalIdForm : Form
    {
        private readonly Synchronizer synchronizer;
        /// <summary>
        /// Hidden until Description is given text, so an unused label takes no room.
        /// </summary>
        private readonly Label descriptionLabel = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 90, Visible = false };
        private readonly TextBox idBox = new TextBox { Dock = DockStyle.Top, ReadOnly = true, Text = "Получение идентификатора терминала..." };

        public TerminalIdForm(Synchronizer synchronizer)
        {
            this.synchronizer = synchronizer;
            Text = "Идентификатор терминала";
            ClientSize = new Size(480, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Padding = new Padding(8);

            var close = new Button { Text = "Закрыть", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            // Docking starts from the last-added control, so the label takes the top edge first
            // and the id box sits under it.
            Controls.Add(idBox);
            Controls.Add(descriptionLabel);
            Controls.Add(close);
            CancelButton = close;
        }

        public string Description
        {
            get { return descriptionLabel.Text; }
            set
            {
                descriptionLabel.Text = value;
                descriptionLabel.Visible = !string.IsNullOrEmpty(value);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            synchronizer.WorkCompleted += OnWorkCompleted;
            try
            {
                synchronizer.BeginGetTerminalId();
            }
            catch (Exception ex)
            {
                // If the request can't even start, its message replaces the waiting text.
                idBox.Text = ex.Message;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Without this the engine would keep calling a closed form.
            synchronizer.WorkCompleted -= OnWorkCompleted;
            base.OnFormClosed(e);
        }

        private void OnWorkCompleted(object sender, WorkCompleteInfo e)
        {
            // Results of other work, and any that arrive after disposal, are ignored.
            if (e.Description != "GetTerminalId" || IsDisposed)
                return;
            string text = e.Result is Exception ? ((Exception)e.Result).Message : (string)e.Result;
            // BeginInvoke runs the update on the form's own thread, whichever thread raised the
            // event.
            BeginInvoke(new Action(() =>
            {
                idBox.Text = text;
                idBox.SelectAll();
                idBox.Focus();
            }));
        }
    }
}
