using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Alnotor.Requirements.GUI
{
	public partial class ProblemsControl : UserControl
	{
		public ProblemsControl()
		{
			InitializeComponent();
			// Sets logical and keyboard focus so keys reach the list at once.
			fsf.Focus();
			Keyboard.Focus(fsf);
		}

		private void fsf_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			fsf.ScrollIntoView(fsf.SelectedItem);
			// Keeps keys on the list after each selection change.
			fsf.Focus();
		}
	}
}
