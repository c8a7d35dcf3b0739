using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using CommonCS;
using Control.ViewModel;
using Microsoft.Win32;

namespace Control.View.Dialogs
{
	/// <summary>
	/// Interaction logic for DiagnosticsDialog.xaml
	/// </summary>
	public partial class DiagnosticsDialog : UserControl
	{
		private Server Server { get { return App.VM.Server; } }
		private PELVEBEXText transtext { get { return App.VM.transtext; } }

		public DiagnosticsDialog()
		{
			// Handlers run on every Loaded, restoring the saved scroll offset and marking the
			// dialog as open.
			DataContext = App.VM; // data context of the dialog is the whole VM
			InitializeComponent();

			this.Loaded += (s, e) =>
			{
				App.VM.UIVM.IsDiagnosticsDialogUp = true;
				scrollViewer.ScrollToVerticalOffset(App.GlobalSettings.DiagDialogScroll);

				Window parent = Window.GetWindow(this);
				var OnClose = new Action(() => {
					Server.UIVM.IsDiagnosticsDialogUp = false;
					App.GlobalSettings.DiagDialogScroll = scrollViewer.VerticalOffset;
				});

				// A dialog not hosted in a window has no parent, so only the main-window hook
				// below saves its state.
				if (parent != null) parent.Closing += (s1, e1) => OnClose();
				// Also saving on main-window close keeps the flag and scroll offset correct when
				// the application shuts down with the dialog open.
				App.mainWindow.Closing += (sender, args) => OnClose();
			};

			buttonStopService.Click +=
				(sender, args) => u.Try(transtext["Stopping"], () => ControlPelvebexService("stop"));

			buttonStartService.Click +=
				(sender, args) => u.Try(transtext["Starting"], () => ControlPelvebexService("start"));

			buttonRestartService.Click +=
				(sender, args) => u.Try(transtext["Restarting"], () => ControlPelvebexService("restart"));

			buttonGatherInfo.Click += async (sender, args) => 
			{
				// Configure save file dialog box
				var dlg = new Microsoft.Win32.SaveFileDialog
				{
					Filter = transtext["savefiledialog-filter-zip"],
					AddExtension = true,
					// When creating new computer diagnostic files file these flags need to be false
					OverwritePrompt = false,
					CreatePrompt = false,

					// Formulate diagnostic file name
					FileName = DateTime.Now.ToString("yyyy-MM-dd HH'h'mm'm'ss's'")
				};

				// If user closes the dialog without selecting OK, do not proceed
				if (dlg.ShowDialog() != true) return;

				await Server.GatherInfoAsync(dlg.FileName);
			};

			// Aeolus diagnostics
			buttonAeolusDiags.Click += (sender, args) =>
				ModalDialogBox.ShowDialog(new Control.View.Dialogs.AeolusDiags());

			// Users (administrator): the idle loop sends them (SetUsers) once changed
			buttonAddUser.Click += (sender, args) => Server.LoginVM.AddUser();
			buttonDeleteUser.Click += (sender, args) => Server.LoginVM.DeleteUser(usersDataGrid.SelectedItem as User);
		}

		void OnUserPasswordChanged(object sender, RoutedEventArgs args)
		{
			// Only the hash of the typed password is stored on the bound User.
			var box = (PasswordBox)sender;
			((User)box.DataContext).PasswordHash = TextUtilities.HashSecureString(box.SecurePassword);
		}

		void ControlPelvebexService(string command)
		{
			string remote = remoteComputerName.Text;
			string hash = TextUtilities.HashSecureString(remoteComputerPassword.SecurePassword);

			// No remote computer specified, control the service on the local machine
			if (TextUtilities.IsNullOrEmpty(remote) || remote == "localhost")
			{
				System.Diagnostics.Process.Start("ServiceController.exe", "/" + command);
				return;
			}

			// A new monitor is created per command and disposed in its own reply callback.
			HttpInterface monitor = new HttpInterface(Application.Current.Dispatcher, _ => { },
				remote, 2225u, "PelvebexControlMonitor");

			// Only the password hash goes into the request, appended as the key parameter.
			monitor.AddMsgString(command + "&key=" + hash, reply =>
			{
				// Reply could come from the service, or it could come from the service host
				monitor.Dispose();

				KVS kvsReply = Utils.GetKVSReply(reply);
				// An empty or unparsable reply shows nothing; otherwise only the first value is
				// shown.
				if (kvsReply == null || kvsReply.Count == 0) return;

				PELVEBEXMessageBox.Show(kvsReply.First().Value);
			}, null);
		}
	}
}
