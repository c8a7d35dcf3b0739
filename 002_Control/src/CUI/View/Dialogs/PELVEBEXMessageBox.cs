/*
 * Builds plain messages, yes/no questions, automation prompts and red-bordered error boxes by
 * reusing InputBox with its text box collapsed and its buttons hidden or relabelled. Each box is
 * shown modally. Callbacks are attached to Closed, so they run after the window closes, and
 * DialogResult == true counts as OK or Yes. The u helpers run an action, catch any exception and
 * pass it either to ShowError, with the action description as the caption, or to
 * cu.ShowErrorTrace. They can also queue work on the UI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using CommonCS;

namespace Control.View.Dialogs
{
	public static class PELVEBEXMessageBox
	{
		public static void Show(string text, Action<bool, string> onClosed)
		{
			InputBox ib = new InputBox(text, string.Empty);
			ib.CancelButton.Visibility = Visibility.Collapsed;
			ib.OKButton.HorizontalAlignment = HorizontalAlignment.Center;
			ib.TextBox.Visibility = Visibility.Collapsed;
			ib.Label.HorizontalAlignment = HorizontalAlignment.Center;
			// Closing with X leaves DialogResult null, so the callback gets false together with an
			// empty ResultText.
			if (onClosed != null) ib.Closed += (o, e) => onClosed(ib.DialogResult == true, ib.ResultText);
			ib.ShowDialog();
		}

		public static void Show(string text)
		{
			Show(text, null);
		}

		public static void AskYesNo(string text, Action<bool> OnYesOrNo)
		{
			InputBox ib = new InputBox(text, string.Empty);
			ib.CancelButton.Visibility = Visibility.Visible;
			ib.CancelButton.Content = App.VM.transtext["No"];
			ib.OKButton.Content = App.VM.transtext["Yes"];
			ib.TextBox.Visibility = Visibility.Collapsed;
			ib.Label.HorizontalAlignment = HorizontalAlignment.Center;
			// OK is relabelled Yes, so answering Yes gives true, and No, Escape or X gives false.
			if (OnYesOrNo != null) ib.Closed += (o, e) => OnYesOrNo(ib.DialogResult == true);
			ib.ShowDialog();
		}

		public static void ShowAutomationMessage(string inputPin, string  messageText, string okButtonText, string cancelButtonText, string title, Action<bool, string> onOKOrCancel)
		{
			InputBox ib = new InputBox(messageText, string.Empty);

			// An empty button text hides that button, and it is still looked up as a translation
			// key below.
			ib.CancelButton.Visibility = string.IsNullOrEmpty(cancelButtonText)?Visibility.Collapsed:Visibility.Visible;
			ib.CancelButton.Content = App.VM.transtext[cancelButtonText];

			ib.OKButton.Visibility = string.IsNullOrEmpty(okButtonText) ? Visibility.Collapsed : Visibility.Visible;
			ib.OKButton.Content = App.VM.transtext[okButtonText];

			ib.TextBox.Visibility = Visibility.Collapsed;
			ib.Label.HorizontalAlignment = HorizontalAlignment.Center;
			// The callback gets the inputPin that was passed in instead of typed text, so the
			// caller can tell which prompt was answered.
			if (onOKOrCancel != null) ib.Closed += (o, e) => onOKOrCancel(ib.DialogResult == true, inputPin);

			ib.Title = App.VM.transtext[title];
	
			ib.ShowDialog();
		}

		public static void ShowUserError(string caption, string error)
		{
			ShowError(caption, new UserException(error));
		}

		public static void ShowError(string caption, Exception ex)
		{
			ShowError(caption, ex, null);
		}

		public static void ShowError(string caption, Exception ex, EventHandler onClosed)
		{
			StringBuilder sb = new StringBuilder();
			bool includeStackTrace = false;

			// No stack trace for user and test errors
			if (ex is UserException || ex is TestException) includeStackTrace = false;

			var transtext=App.VM.transtext;
			// The message prefix depends on the exception type: test failures get a translated
			// prefix, user errors show their message unchanged, and anything else fills the {0}
			// slot of the translated "unexpected error" template.
			if (ex is TestException)
			{
				sb.Append(transtext["Test failed"] + ": " + ex.Message);
			}
			else if (ex is UserException)
			{
				sb.Append(ex.Message);
			}
			else
			{
				sb.Append(string.Format(transtext["unexpected error"], ex.Message));
			}

			if (includeStackTrace)
			{
				sb.Append("\n\n"+transtext["Stack Trace"]+":\n");
				var stackTraces=new List<string>();
				for (var exn = ex; exn != null; exn = exn.InnerException) stackTraces.Add(exn.StackTrace);

				foreach (var stackTrace in stackTraces.Reverse<string>())
				{
					sb.Append(stackTrace + "\n--------------\n");
				}
			}

			InputBox ib = new InputBox(sb.ToString(), string.Empty);
			// Test failures keep the window's default title even when a caption is given.
			if (!String.IsNullOrEmpty(caption) && !(ex is TestException))
				ib.Title = caption;
			ib.CancelButton.Visibility = Visibility.Collapsed;
			ib.OKButton.HorizontalAlignment = HorizontalAlignment.Center;
			ib.TextBox.Visibility = Visibility.Collapsed;
			ib.Label.HorizontalAlignment = HorizontalAlignment.Center;

			if (includeStackTrace) ib.Width = 500;

			if (onClosed != null) ib.Closed += onClosed;

			// The red border marks the box as an error.
			ib.border.BorderBrush = Brushes.Red;

			ib.ShowDialog();
		}
	}

	public static class u
	{
		public static void Try(string doing, Action deleg)
		{
			try
			{
				deleg();
			}
			catch (Exception ex)
			{
				// Any exception from the action is shown in an error box, using doing as the
				// caption.
				StdExceptionHandler(doing, ex);
			}
		}

		public static void TrySilent(string doing, Action deleg)
		{
			try
			{
				deleg();
			}
			catch (Exception ex)
			{
				// Here the exception goes to cu.ShowErrorTrace instead of an error box.
				cu.ShowErrorTrace(doing, ex);
			}
		}

		public static void StdExceptionHandler(string doing, Exception x)
		{
			PELVEBEXMessageBox.ShowError(doing, x);
		}

		public static void BeginInvoke(Action a)
		{
			// Queues the action on the UI thread and returns at once, without waiting for it to
			// run.
			Application.Current.Dispatcher.BeginInvoke(a);
		}
	}
}
