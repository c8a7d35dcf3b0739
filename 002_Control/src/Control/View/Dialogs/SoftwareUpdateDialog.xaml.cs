/*
 * Software update panel that creates and binds its view model and initialises it on load. On
 * unload it awaits the view model's close, passing OnClose so the host window shuts. Buttons
 * download the latest, beta or chosen previous version.
 */
using Control.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;
using System.Windows.Controls;
using CommonCS;
using Control;

namespace Control.View.Dialogs {
	public partial class SoftwareUpdateDialog : UserControl {
		SoftwareUpdateVM VM { get; set; }
		public SoftwareUpdateDialog() {
			VM = new SoftwareUpdateVM();
			DataContext = VM;

			//============================================================
			InitializeComponent();

			//============================================================
			Loaded += (sender, obj) => {
				VM.Init();
			};

			Unloaded += async (sender, obj) => {
				await VM.CloseAsync(OnClose);
			};

			//============================================================
			LatestVersionButton.Click += async (sender, obj) => {
				await VM.DownloadVersionAsync(VM.LatestVersion);
			};
			BetaVersionButton.Click += async (sender, obj) => {
				await VM.DownloadVersionAsync(VM.BetaVersion);
			};
			PreviousVersionsButton.Click += async (sender, obj) => {
				// The combo's Text is used, so a typed entry is requested as it stands.
				await VM.DownloadVersionAsync(PreviousVersionsCombo.Text);
			};
		}

		/// <summary>
		/// With no host window there is nothing to close, so it returns.
		/// </summary>
		void OnClose(KVS kvs) {
			var me = Window.GetWindow(this);
			if (me == null) return;
			me.Close();
		}
	}
}
