using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Alnotor.Infrastructure;

namespace Alnotor.ZalvaVik
{
    /// <summary>
    /// The exchange parameters: the exchange folder, the folders of single terminals, the mode
    /// (a local folder or an installed database), the archive, the deleting of documents and the
    /// Android mode.
    /// </summary>
    public class ExchangeParamsForm : Form
    {
        /// <summary>
        /// Used only to sign in when a database is chosen in the mode list.
        /// </summary>
        private readonly Synchronizer synchronizer;
        private readonly TextBox folderBox = new TextBox { Dock = DockStyle.Fill };
        private readonly DataGridView terminalsGrid = new DataGridView { Dock = DockStyle.Fill, Height = 110, AllowUserToAddRows = true };
        private readonly ComboBox modeBox = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly CheckBox archiveBox = new CheckBox { Text = "Вести архив переданных файлов", AutoSize = true };
        private readonly CheckBox notDeleteBox = new CheckBox { Text = "Не удалять документы с терминала", AutoSize = true };
        private readonly TextBox conditionBox = new TextBox { Dock = DockStyle.Fill };
        private readonly ComboBox androidBox = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        /// <summary>
        /// Read only by the AppInstance setter, to decide whether a given database may be selected.
        /// </summary>
        private AppInstanceMode exchangeMode;

        /// <summary>
        /// An item of the mode list: the local folder (no database) or an installed database.
        /// </summary>
        private class ModeItem
        {
            public AppInstance Instance;

            public override string ToString()
            {
                return Instance == null ? "Локальная папка" : "База данных «" + Instance.Name + "»";
            }
        }

        public ExchangeParamsForm(Synchronizer synchronizer)
        {
            this.synchronizer = synchronizer;
            Text = "Параметры обмена";
            ClientSize = new Size(560, 340);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;

            terminalsGrid.Columns.Add("id", "Терминал");
            terminalsGrid.Columns.Add("folder", "Папка");
            terminalsGrid.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // Item 0 is always the local folder with a null Instance. The AppInstance setter,
            // OnModeChanged and the loop from 1 rely on it.
            modeBox.Items.Add(new ModeItem());
            foreach (AppInstance instance in new AppsManager().GetAppInstances(true))
                modeBox.Items.Add(new ModeItem { Instance = instance });
            // Set before OnLoad subscribes OnModeChanged, so this and the property setters never
            // start a sign-in.
            modeBox.SelectedIndex = 0;
            // Items follow the enum's values, so the AndroidExchangeMode setter can select a value
            // by equality.
            foreach (AndroidExchangeMode mode in Enum.GetValues(typeof(AndroidExchangeMode)))
                androidBox.Items.Add(mode);

            var browse = new Button { Text = "...", Width = 30 };
            browse.Click += (sender, e) =>
            {
                // The browser opens at the folder already typed.
                using (var dialog = new FolderBrowserDialog { SelectedPath = folderBox.Text })
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        folderBox.Text = dialog.SelectedPath;
            };

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, Padding = new Padding(8) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            AddRow(table, "Папка обмена:", folderBox, browse);
            AddRow(table, "Папки терминалов:", terminalsGrid, null);
            AddRow(table, "Режим обмена:", modeBox, null);
            AddRow(table, "", archiveBox, null);
            AddRow(table, "", notDeleteBox, null);
            AddRow(table, "Условие удаления (XPath):", conditionBox, null);
            AddRow(table, "Режим Android:", androidBox, null);

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(table);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private static void AddRow(TableLayoutPanel table, string label, Control control, Control extra)
        {
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(control);
            if (extra != null)
                table.Controls.Add(extra);
            else
                table.SetColumnSpan(control, 2);
        }

        public string DefaultFolder
        {
            get { return folderBox.Text; }
            set { folderBox.Text = value; }
        }

        /// <summary>
        /// Terminal id -> folder; the rows without an id are left out.
        /// </summary>
        public Hashtable TerminalFolders
        {
            get
            {
                var folders = new Hashtable();
                // Skips the empty editing row that AllowUserToAddRows keeps at the end. For a
                // repeated id the later row wins, and a blank folder is stored as "".
                foreach (DataGridViewRow row in terminalsGrid.Rows)
                    if (!row.IsNewRow && !string.IsNullOrEmpty(row.Cells[0].Value as string))
                        folders[(string)row.Cells[0].Value] = row.Cells[1].Value as string ?? "";
                return folders;
            }
            set
            {
                // Replaces every row; null leaves the grid empty.
                terminalsGrid.Rows.Clear();
                if (value != null)
                    foreach (DictionaryEntry entry in value)
                        terminalsGrid.Rows.Add(entry.Key, entry.Value);
            }
        }

        public AppInstanceMode ExchangeMode
        {
            // Derived from the current selection, not from the stored field. The setter only lets
            // the AppInstance setter select a database, so set ExchangeMode first.
            get { return AppInstance == null ? AppInstanceMode.Local : AppInstanceMode.AppsManager; }
            set { exchangeMode = value; }
        }

        /// <summary>
        /// The chosen database; it is chosen only in the AppsManager mode.
        /// </summary>
        public AppInstance AppInstance
        {
            get { return ((ModeItem)modeBox.SelectedItem).Instance; }
            set
            {
                // Falls back to the local folder for null, for a mode other than AppsManager and
                // for an id not in the list.
                modeBox.SelectedIndex = 0;
                if (value == null || exchangeMode != AppInstanceMode.AppsManager)
                    return;
                // Starts at 1 because item 0 has no Instance.
                for (int i = 1; i < modeBox.Items.Count; i++)
                    if (((ModeItem)modeBox.Items[i]).Instance.Id == value.Id)
                        modeBox.SelectedIndex = i;
            }
        }

        public bool SustainArchive
        {
            get { return archiveBox.Checked; }
            set { archiveBox.Checked = value; }
        }

        public bool NotDeleteDocs
        {
            get { return notDeleteBox.Checked; }
            set { notDeleteBox.Checked = value; }
        }

        public string DocDeletingCondition
        {
            get { return conditionBox.Text; }
            set { conditionBox.Text = value; }
        }

        public AndroidExchangeMode AndroidExchangeMode
        {
            get { return (AndroidExchangeMode)androidBox.SelectedItem; }
            set { androidBox.SelectedItem = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Subscribed only once the form loads, so selections made while the dialog is filled
            // in don't sign in.
            modeBox.SelectedIndexChanged += OnModeChanged;
        }

        /// <summary>
        /// Switching to a database signs in to it; a refused sign-in goes back to the local folder.
        /// </summary>
        private void OnModeChanged(object sender, EventArgs e)
        {
            // Resetting to item 0 below raises this handler again; the null instance then returns
            // at once, so there's no loop.
            AppInstance instance = AppInstance;
            if (instance == null || synchronizer.DoAuthentification(instance))
                return;
            MessageBox.Show(this, "Не удалось войти в базу данных «" + instance.Name + "».", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            modeBox.SelectedIndex = 0;
        }
    }
}
