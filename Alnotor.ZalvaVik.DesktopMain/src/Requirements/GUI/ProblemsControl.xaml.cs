/*
 * User control that keeps keyboard focus on its problems list and scrolls each newly selected
 * problem into view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Alnotor.Requirements.GUI
{
	public partial class ProblemsControl : UserControl
	{
		public ProblemsControl()
		{
			// Must run first so that problemsList exists before it is focused.
			InitializeComponent();
			problemsList.Focus();
			Keyboard.Focus(problemsList);
		}

		private void problemsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			problemsList.ScrollIntoView(problemsList.SelectedItem);
			problemsList.Focus();
		}
	}
}
