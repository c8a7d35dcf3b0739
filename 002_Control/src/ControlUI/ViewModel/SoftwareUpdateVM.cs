using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Windows;
using CommonCS;
using Control.View.Dialogs;

namespace Control.ViewModel
{
	// Typical flow of a Software Update:
	//
	// 1. mgr server: tell Downloader to connect to internet
	// 2. UCP: once server comes online call 
	//    GetNumberOfVersions via server
	// 3. mgr server: get file count
	// 4. UCP: if count is non-zero, GetVersionList
	// 5. mgr server: read file names from server 
	//    directory and populate version list
	// 6. UCP: if version list update succeeded, GetLatestVersion
	// 7. mgr server: get latest version
	// 8. UCP: once the latest version is retrieved,
	//    GetBetaVersion
	// 9. mgr server: get beta version
	//10. UCP: when X button close software update tab
	//    CloseFileHandles
	//
	// Other scenarios:
	// 1. If worthy version download requested,
	//    DownloadVersion
	// 2. mgr server: find version in server directory
	//    and if exists, create batch file & return path
	// 3. UCP: run batch file (silent install).
	//    Batch file name: "[Version] NGC Downloader Setup.exe"
	public class SoftwareUpdateVM : ViewModelBaseApp
	{
		/// <summary>
		/// Product code sent with every software update request.
		/// </summary>
		const string Product = "LSM";

        public bool Connected
        {
            get { return connected; }
            private set
            {
                if (Equals(connected, value))
                    return;
                connected = value;
                RaisePropertyChanged("Connected");
            }
        }
        bool connected;

        public string LatestVersion
        {
            get
            {
                return latestVersion;
            }
            private set
            {
                if (String.Equals(latestVersion, value, StringComparison.Ordinal))
                    return;
                latestVersion = value;
                // LatestVersionAvailable is derived from this value, so both change notifications
                // are raised.
                RaisePropertyChanged("LatestVersionAvailable");
                RaisePropertyChanged("LatestVersion");
            }
        }
        string latestVersion;

		public string BetaVersion
		{
			get
			{
				return betaVersion;
			}
			private set
			{
				if (String.Equals(betaVersion, value, StringComparison.Ordinal))
					return;
				betaVersion = value;
				// BetaVersionAvailable is derived from this value.
				RaisePropertyChanged("BetaVersionAvailable");
				RaisePropertyChanged("BetaVersion");
			}
		}
		string betaVersion;

		public List<string> VersionList
		{
			get
			{
				return versionList;
			}
			private set
			{
				if (ReferenceEquals(versionList, value))
					return;
				versionList = value;
				RaisePropertyChanged("VersionList");
			}
		}
		List<string> versionList;

		public string PreviousVersion
		{
			get
			{
				return previousVersion;
			}
			private set
			{
				if (String.Equals(previousVersion, value, StringComparison.Ordinal))
					return;
				previousVersion = value;
				// PreviousVersionAvailable is derived from this value.
				RaisePropertyChanged("PreviousVersionAvailable");
				RaisePropertyChanged("PreviousVersion");
			}
		}
		string previousVersion;

		public string StatusString
		{
			get
			{
				return statusString;
			}
			private set
			{
				if (String.Equals(statusString, value, StringComparison.Ordinal))
					return;
				statusString = value;
				RaisePropertyChanged("StatusString");
			}
		}
		string statusString;

		public bool LatestVersionAvailable
		{
			// NoneAvailable holds translated text, so this compares against the localized string.
			get { return LatestVersion != NoneAvailable; }
		}

		public bool BetaVersionAvailable
		{
			get { return BetaVersion != NoneAvailable; }
		}

		public bool PreviousVersionAvailable
		{
			get { return PreviousVersion != NoneAvailable; }
		}

		int NumVersions;
		int LatestVersionIndex;

		string NoneAvailable;

		enum SOFTWARE_UPDATE_STATES
		{
			NULL,
			CONNECT_TO_INTERNET,
			GET_NUMVERSIONS,
			GET_VERSION_LIST,
			GET_LATEST_VERSION,
			GET_BETA_VERSION,
			CLOSE_CONNECTION,
		};
		
		/// <summary>
		/// Advanced only by the tick handlers. A step that does not succeed leaves the state
		/// unchanged and is repeated on the next tick.
		/// </summary>
		SOFTWARE_UPDATE_STATES SoftwareUpdateState;

		public SoftwareUpdateVM()
		{
			NoneAvailable = transtext["No installer available"];
			StatusString = transtext["Not connected"];
		}

		DispatcherTimer ConnectTimer = new DispatcherTimer();

		public void Init()
		{
			ConnectTimer.Tick += new EventHandler(OnConnectTimerTick);
			// Every 500 ms the step for the current state is run.
			ConnectTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
			ConnectTimer.Start();
			SoftwareUpdateState = SOFTWARE_UPDATE_STATES.CONNECT_TO_INTERNET;
		}

		public async Task CloseAsync(Action<KVS> wait)
		{
			// The timer is stopped first so no further step starts while the connection is being
			// closed.
			ConnectTimer.Stop();
			await CloseConnectionAsync();
		}

        private async void OnConnectTimerTick(object sender, EventArgs e)
        {
			switch (SoftwareUpdateState)
			{
				// In the NULL state no case matches, so ticks do nothing after the connection is
				// closed.
				case SOFTWARE_UPDATE_STATES.CONNECT_TO_INTERNET:
					await ConnectToInternetAsync();
					break;
				case SOFTWARE_UPDATE_STATES.GET_NUMVERSIONS:
					await GetNumVersionsAsync();
					break;
				case SOFTWARE_UPDATE_STATES.GET_VERSION_LIST:
					await GetVersionListAsync();
					break;
				case SOFTWARE_UPDATE_STATES.GET_LATEST_VERSION:
					await GetLatestVersionAsync();
					break;
				case SOFTWARE_UPDATE_STATES.GET_BETA_VERSION:
					await GetBetaVersionAsync();
					break;
				case SOFTWARE_UPDATE_STATES.CLOSE_CONNECTION:
					await CloseConnectionAsync();
					break;
			}
        }

		private async Task ConnectToInternetAsync()
        {
			KVS kvs = await Server.SoftwareUpdateAPIAsync(
				"ConnectToInternetAndRetrieveReleaseVersions",
				Product,
				"");
			// Any response other than "ok" keeps this state, and the connect request is sent again
			// on the next tick.
			if (kvs.GetString("response") == "ok")
				SoftwareUpdateState = SOFTWARE_UPDATE_STATES.GET_NUMVERSIONS;
        }

		private async Task GetNumVersionsAsync()
		{
			KVS kvs = await Server.SoftwareUpdateAPIAsync(
				"GetNumberofVersions",
				Product,
				"");
			NumVersions = kvs.GetInt("num");

			StatusString = (NumVersions > 0 ? transtext["Connected"] : transtext["Not connected"]);
			// A count of zero keeps this state and re-asks on the next tick, with the status
			// showing "Not connected".
			if (NumVersions > 0)
				SoftwareUpdateState = SOFTWARE_UPDATE_STATES.GET_VERSION_LIST;
		}

		private async Task GetVersionListAsync()
		{
			KVS kvs = await Server.SoftwareUpdateAPIAsync(
				"GetVersionList",
				Product,
				"&num=" + NumVersions);
			VersionList = new List<string>();
			// Keys run from version0 to version{n-1}; with NumVersions 3 they are version0,
			// version1 and version2.
			for (int i = 0; i < NumVersions; ++i)
			{
				VersionList.Add(kvs.GetString("version" + i.ToInvariantString()));
			}
			SoftwareUpdateState = SOFTWARE_UPDATE_STATES.GET_LATEST_VERSION;
		}

		private async Task GetLatestVersionAsync()
		{
			KVS kvs = await Server.SoftwareUpdateAPIAsync(
				"GetLatestVersionIndex",
				Product,
				"");
			LatestVersionIndex = kvs.GetInt("index");

			LatestVersion = VersionList.GetByIndexOrDefault(LatestVersionIndex);
			// The previous version is the list entry just before the latest. An index of 0 asks
			// for entry -1, and an empty result is replaced by NoneAvailable below.
			PreviousVersion = VersionList.GetByIndexOrDefault(LatestVersionIndex - 1);

			if (PreviousVersion.IsNullOrEmpty()) 
				PreviousVersion = NoneAvailable;
			SoftwareUpdateState = SOFTWARE_UPDATE_STATES.GET_BETA_VERSION;
		}

		private async Task GetBetaVersionAsync()
		{
			KVS kvs = await Server.SoftwareUpdateAPIAsync(
				"GetBetaVersion",
				Product,
				"");
			BetaVersion = kvs.GetString("version");
			// After the beta version is read, the next tick releases the server's file handles.
			SoftwareUpdateState = SOFTWARE_UPDATE_STATES.CLOSE_CONNECTION;
		}

		private async Task CloseConnectionAsync()
		{
			await Server.SoftwareUpdateAPIAsync(
				"CloseFileHandles",
				Product,
				"");

			SoftwareUpdateState = SOFTWARE_UPDATE_STATES.NULL;
		}

		public async Task DownloadVersionAsync(string version)
		{
			StatusString = transtext["Downloading..."];
			var kvs = await Server.SoftwareUpdateAPIAsync(
				"DownloadVersion",
				Product,
				"&version=" + version +
				"&num=" + NumVersions);
			// The installer is only offered when the server reports "success".
			Launch(kvs, version);
		}

		private void Launch(KVS kvs, string version)
		{
			string error = kvs.GetString("error");
			if (error == "success")
			{
				StatusString = transtext["Download complete"];
				PELVEBEXMessageBox.AskYesNo(
					transtext["Installer downloaded. Launch?"],
					(bool yes) =>
					{
						if (yes)
						{
							// The installer path is only requested after the user agrees to
							// launch.
							Server.SoftwareUpdateAPI(
								"GetVersionPath",
								Product,
								"&version=" + version,
								(kvs2) =>
								{
									LaunchLocallyOrRemotely(kvs2, version);
								});
						}
					});
			}
			else ShowError(transtext["Download error"], kvs);
		}

		// Launches the installer, either locally or remotely
		private void LaunchLocallyOrRemotely(KVS kvs, string version)
		{
			try
			{
				// If connected via a secondary workstation
				// aka Secondary Master, then attempt
				// to launch remotely
				if (App.VM.SelectedServer != "localhost")
				{
					// Try to login to target machine, then
					// launch according to the results
					if (!LaunchRemotely(kvs, version))
						return;
				}

				// installer path can be executed locally
				System.Diagnostics.Process.Start(kvs.GetString("path"));
			}
			catch(Exception e)
			{
				// Failures from Process.Start are shown to the user instead of being propagated.
				PELVEBEXMessageBox.ShowUserError(
					transtext["Installer"],
					e.Message);
			}
		}

		// return true iff OK, and the user has logged in ok
		private bool LaunchRemotely(KVS kvs, string version)
		{
			RemoteLoginDialog logonDlg =
				new RemoteLoginDialog(
					version,
					kvs.GetInt("count"));
			ModalDialogBox.ShowDialog(logonDlg);

			bool installedOk = false;

			// the box does not wait for the user: install when the user answers OK
			logonDlg.VM.PropertyChanged += (sender, args) =>
			{
				if (args.PropertyName != "Ok" || !logonDlg.VM.Ok)
					return;

				// remote Install from server
				Server.SoftwareUpdateAPI(
					"Install",
					Product,
					"&user=" + Uri.EscapeDataString(logonDlg.VM.Username) +
					"&domain=" + logonDlg.VM.Domain +
					"&path=" + kvs.GetString("path") +
					"&postData=" + logonDlg.VM.Crypted,
					kvs2 =>
					{
						installedOk = (kvs2.GetString("error") == "success");
						if (!installedOk)
							ShowError(transtext["Remote Installation"], kvs2);
					});
			};

			return installedOk;
		}

		// Generic error show utility
		private void ShowError(string title, KVS kvs)
		{
			string error = kvs.GetString("error");

			// no error!
			if (error == "success")
				return;

			PELVEBEXMessageBox.ShowUserError(
				title,
				error);
		}
	}
}
