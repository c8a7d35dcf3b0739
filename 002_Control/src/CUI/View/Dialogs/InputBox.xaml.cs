/*
 * A modal prompt window. The OK and Cancel buttons, or the Escape and Enter keys, set ResultText
 * and DialogResult, and the caller reads them after ShowDialog returns.
 */
using System.Windows;
using System.Windows.Controls;

namespace Control.View.Dialogs
{
	/// <summary>
	/// Interaction logic for InputBox.xaml
	/// </summary>

	public partial class InputBox : Window
	{
		private readonly bool CancelIsDefault;

		public string ResultText { get; private set; }

		public InputBox(string prompt, string initialText)
		{
			this.InitializeComponent();

			WindowStartupLocation = WindowStartupLocation.CenterScreen;

			var transtext=App.VM.transtext;
            OKButton.Content = transtext["OK"];
            CancelButton.Content=transtext["Cancel"];
			this.DataContext = this;

			Label.Text = prompt;
			TextBox.Text = initialText;

			// If the window is closed with X, ResultText stays empty and DialogResult stays null.
			ResultText = string.Empty; // initial value, guard against clicking X on the initial dialog

			if (TextBox.Visibility == Visibility.Visible)
			{
				TextBox.Focus(); // start typing into the text box
				TextBox.SelectAll();
			}
		}

		public InputBox(string prompt, string initialText, bool cancelIsDefault) : this(prompt, initialText)
		{
			// When CancelIsDefault is false, Enter confirms with OK.
			CancelIsDefault = cancelIsDefault;

			// Put the OK button first in tab order unless cancel is the default
			if (!CancelIsDefault) OKButton.TabIndex = 0;
		}

		void OKButton_Click(object sender, RoutedEventArgs e)
		{
			ResultText = TextBox.Text;
			// Setting DialogResult closes a window shown with ShowDialog.
			DialogResult = true;
		}

		void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			ResultText = string.Empty;
			DialogResult = false;
		}

		private bool HasCloseButton
		{
			// Because this always returns true, Escape always cancels.
			get { return true; }
		}

		private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == System.Windows.Input.Key.Escape && HasCloseButton)
			{
				this.CancelButton_Click(sender, new RoutedEventArgs());
			}
			else if (e.Key == System.Windows.Input.Key.Return)
			{
				// Enter runs whichever button is the default, so Enter can also mean No or Cancel.
				if (CancelIsDefault)
				{
					this.CancelButton_Click(sender, new RoutedEventArgs());
				}
				else
				{
					this.OKButton_Click(sender, new RoutedEventArgs());
				}
			}
		}

	}
}
