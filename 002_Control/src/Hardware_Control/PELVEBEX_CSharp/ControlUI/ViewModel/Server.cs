/*
 * Connects the control UI to a job and machine server and turns its replies into bindable state.
 * Instances come only from CreateAsync: the private constructor opens two Thrift JSON-over-HTTP
 * clients on localhost, and InitializeAsync then builds seven HttpInterface queues to ServerHost
 * and starts a 100 ms signal poll. Each polled signal is dispatched to a refresh of the job list,
 * machine state, vision data or progress, or to a SignalMonitor waiter. When any interface reports
 * a connection, IsConnected flips to true and OnReconnected checks the protocol version, logs in
 * and runs ReadAllInitialData. On each dispatcher idle pass, locally edited job parameters, system
 * settings and users go back to the server, and queued job-parameter fetches run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Control.View.Dialogs;
using CommonCS;
using Microsoft.Win32;
using System.IO.MemoryMappedFiles;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Speech.Synthesis;
using GalaSoft.MvvmLight.Messaging;
using Control.View;
using System.IO;
using System.Windows.Interop;

using Thrift;
using Thrift.Transport;
using Thrift.Protocol;
using PELVEBEX;

using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace Control.ViewModel
{
	/// <summary>
	/// Many bound properties are computed from other state, so setters raise change events by
	/// string name for every property that reads them. Renaming a property means updating those
	/// strings. Dispose must run to stop the timer, unhook the idle handler and shut down the
	/// interfaces.
	/// </summary>
	public class Server : ViewModelBaseNotifyAll, IDisposable
	{
		/// <summary>
		/// Local store for the metric flag, which is read at startup and saved in Dispose, and for
		/// laser settings when the editor is launched for a remote host.
		/// </summary>
		private readonly UcpInfo ucpInfo = new UcpInfo();

		private SystemSettings systemSettings;
		private Machine connectedMachine;
		private bool editingSettings;
		private ObservableDictionary<string, string> systemInfo;
		private Log log;
		private LoginVM loginVM;
		private AbortVM abort;
		private string serverHost;
		private bool isLocal;
		private MainWindowVM vm;
		private MainWindowUIVM uiVM;
		private bool cameraRunning;
		private PreviewVM previewVM;
		private bool isConnected;
		private Dispatcher dispatcher;

		/// <summary>
		/// Database client on port 2230. It is opened in the constructor and is not used elsewhere
		/// in this class.
		/// </summary>
		TTransport pelvebexDBTransport_;
		TProtocol pelvebexDBProtocol_;
		PELVEBEX.DatabaseService.Client pelvebexDBClient_;

		/// <summary>
		/// Laser-system client on port 2231, opened the same way as the database client.
		/// </summary>
		TTransport laserSystemTransport_ = null;
		TProtocol laserSystemProtocol_ = null;
		LaserSystemService.Client laserSystemClient_ = null;

		/// <summary>
		/// Static, so a single monitor is shared by every Server instance and by every
		/// HttpInterface that InitializeAsync creates.
		/// </summary>
		public static readonly HttpPerformanceMonitor PerformanceMonitor = new HttpPerformanceMonitor();
		/// <summary>
		/// Static and shared, so speech from PlaySound in any instance goes through one
		/// synthesizer.
		/// </summary>
		private static readonly SpeechSynthesizer speechSynthesizer = new SpeechSynthesizer();

		/// <summary>
		/// Both Open calls run synchronously. If either one throws, the exception leaves
		/// CreateAsync directly, because CreateAsync is not an async method, and InitializeAsync
		/// never runs.
		/// </summary>
		private Server()
		{
			// connect to ulsdb server via Thrift
			pelvebexDBTransport_ = new THttpClient(new Uri("http://localhost:2230"));
			pelvebexDBProtocol_ = new TJSONProtocol(pelvebexDBTransport_);
			pelvebexDBClient_ = new PELVEBEX.DatabaseService.Client(pelvebexDBProtocol_);
			pelvebexDBTransport_.Open();

			// connect to laser system
			laserSystemTransport_ = new THttpClient(new Uri("http://localhost:2231"));
			laserSystemProtocol_ = new TJSONProtocol(laserSystemTransport_);
			laserSystemClient_ = new LaserSystemService.Client(laserSystemProtocol_);
			laserSystemTransport_.Open();
		}

		/// <summary>
		/// Factory needed because the constructor is private. It returns the task from
		/// InitializeAsync, which completes with the same instance once the first signal poll (if
		/// any) has finished.
		/// </summary>
		public static Task<Server> CreateAsync(MainWindowVM mainVM, string host)
		{
			var ret = new Server();
			return ret.InitializeAsync(mainVM, host);
		}

		private async Task<Server> InitializeAsync(MainWindowVM mainVM, string host)
		{
			cu.Trace("Server constructed");
			// The dispatcher is passed to every HttpInterface, and its Hooks provide the idle
			// callback. Dispose later unhooks the same dispatcher.
			dispatcher = Application.Current.Dispatcher;
			// Started here so that the 20 ms throttle in OnHooksOnDispatcherInactive has a running
			// clock from the first idle pass.
			sinceLastIdleProcessing.Start();

			VM = mainVM;
			UIVM = VM.UIVM;
			Log = new Log();
			ServerHost = host;
			SystemSettings = new SystemSettings();
			// A separate cache folder per host, e.g. AllUsersDataFolder\ImageCache\myhost. If the
			// folder cannot be created, the failure goes to cu.log and initialization continues.
			ImageCacheDirectory = Path.Combine(MainWindowVM.AllUsersDataFolder, "ImageCache", host);
			if (!Directory.Exists(ImageCacheDirectory))
			{
				try
				{
					Directory.CreateDirectory(ImageCacheDirectory);
				}
				catch (Exception)
				{
					cu.log("Error", "Unable to create cache directory for " + ImageCacheDirectory);
				}
			}
			// Metric is a local preference taken from ucpInfo, not from the server.
			// GetSystemSettingsAsync keeps it when it applies server settings.
			SystemSettings.Metric = ucpInfo.GetMetric();
			PreviewVM = new PreviewVM();
			// Starts with an Invalid model until machine state arrives, so later code can
			// subscribe to ConnectedMachine without null checks.
			ConnectedMachine = new Machine(Imported.Model.Invalid);
			EditingSettings = false;
			printQueue = new PrintQueue(this);
			SystemInfo = new ObservableDictionary<string, string>();

			// A single callback is shared by all seven interfaces, so a connection report from any
			// of them drives IsConnected. The false-to-true change triggers OnReconnected.
			var setConnected = new Action<bool>((b) => { IsConnected = b; });
			// There is one HttpInterface per kind of traffic, all to the same host and port. Each
			// is added to interfaces so that Dispose can clear, stop and dispose them together.
			interfaces.Add(thumbnailsDownloader = new HttpInterface(dispatcher, setConnected, host, Constants.IPPortNumber, "thumbnailsDownloader"));
			thumbnailsDownloader.PerformanceMonitor = PerformanceMonitor;
			interfaces.Add(commandsSender = new HttpInterface(dispatcher, setConnected, host, Constants.IPPortNumber, "commandsSender"));
			commandsSender.PerformanceMonitor = PerformanceMonitor;
			interfaces.Add(previewDownloader = new HttpInterface(dispatcher, setConnected, host, Constants.IPPortNumber, "previewDownloader"));
			previewDownloader.PerformanceMonitor = PerformanceMonitor;
			interfaces.Add(cameraDownloader = new HttpInterface(dispatcher, setConnected, host, Constants.IPPortNumber, "cameraDownloader"));
			cameraDownloader.PerformanceMonitor = PerformanceMonitor;
			interfaces.Add(signalsReceiver = new HttpInterface(dispatcher, setConnected, host, Constants.IPPortNumber, "signalsReceiver"));
			signalsReceiver.PerformanceMonitor = PerformanceMonitor;
			interfaces.Add(logMessagesReceiver = new HttpInterface(dispatcher, setConnected, host, Constants.IPPortNumber, "logMessagesReceiver"));
			logMessagesReceiver.PerformanceMonitor = PerformanceMonitor;
			// Log polling gets the lowest thread priority of the seven interfaces.
			logMessagesReceiver.Priority = System.Threading.ThreadPriority.Lowest;
			interfaces.Add(infoGetter = new HttpInterface(dispatcher, setConnected, host, Constants.IPPortNumber, "infoGetter"));
			infoGetter.PerformanceMonitor = PerformanceMonitor;
			LoginVM = new LoginVM();
			Abort = new AbortVM();

			// In design mode, initialization stops before the idle hook, event relays and polling
			// timer are set up.
			if (App.IsInDesignMode)
				return this;

			dispatcher.Hooks.DispatcherInactive += OnHooksOnDispatcherInactive;

			// ReSharper disable once ExplicitCallerInfoArgument
			ConnectedMachine.PropertyChanged += (sender, args) =>
			{
				// Relays machine property changes to the Server properties whose getters read
				// them, so bound buttons and tooltips refresh. Names not listed here are ignored.
				if (args.PropertyName == "IsConnected")
				{
					OnEngraverChanged();
					return;
				}
				if (args.PropertyName == "Calibration")
				{
					RaisePropertyChanged("RunManualRegistrationButtonTooltip");
					RaisePropertyChanged("RunManualRegistrationButtonEnabled");
					RaisePropertyChanged("TrainAutoRegistrationButtonTooltip");
					RaisePropertyChanged("TrainAutoRegistrationButtonEnabled");
					RaisePropertyChanged("StartButtonEnabled");
					RaisePropertyChanged("StartButtonTooltip");
					return;
				}
				if (args.PropertyName == "RegistrationScore")
				{
					RaisePropertyChanged("StartButtonEnabled");
					RaisePropertyChanged("StartButtonTooltip");
					RaisePropertyChanged("ScoreVisible");
					return;
				}
				if (args.PropertyName == "IsIdle")
				{
					RaisePropertyChanged("RunManualRegistrationButtonEnabled");
					RaisePropertyChanged("TrainAutoRegistrationButtonEnabled");
					return;
				}
				if (args.PropertyName == "StatusString")
				{
					// ReSharper disable once ExplicitCallerInfoArgument
					RaisePropertyChanged("StatusString");
				}
			};

			// An access change for the current user re-raises the machine's combined
			// connected-and-operable flag.
			LoginVM.CurrentUser.PropertyChanged += delegate(object o, PropertyChangedEventArgs eventArgs)
			{
				if (eventArgs.PropertyName == "Access")
					ConnectedMachine.RaisePropertyChangedPublic("IsConnectedAndOperable");
			};

			// SignalMonitor must exist before the first poll, because ProcessSignalKVSAsync passes
			// every signal to it before the switch.
			signalMonitor = new SignalMonitor();
			signalsTimer = new DispatcherTimer();
			signalsTimer.Interval = TimeSpan.FromMilliseconds(100);
			// Ticks every 100 ms. GetSignalsAsync returns at once while a signals request is
			// queued or running, so slow replies do not pile up.
			signalsTimer.Tick += async delegate(object sender, EventArgs args)
			{
				await GetSignalsAsync();
			};
			signalsTimer.Start();

			// With host "None", the immediate first poll is skipped. The timer still runs.
			if (ServerHost != "None")
			{
				await GetSignalsAsync();
			}

			return this;
		}

		/// <summary>
		/// Lets the user pick a file and routes it by extension. .emf, .json and .tmp files are
		/// sent as they are, while every other type first goes through a .las settings file and an
		/// import dialog.
		/// </summary>
		internal void Import()
		{
			string i18n = transtext["openfiledialog-filter-jobs-emfpdfdxf"];
			var dlg = new OpenFileDialog() { Filter = i18n, AddExtension = true, CheckPathExists = true };
			if (dlg.ShowDialog() != true)
				return;

			string extension = Path.GetExtension(dlg.FileName);
			// A file with no extension cannot be routed and is rejected before any work starts.
			if (string.IsNullOrEmpty(extension))
			{
				PELVEBEXMessageBox.ShowUserError(transtext["Import"], transtext["Unrecognized file type"]);
				return;
			}
				
			u.Try(transtext["Importing"], () =>
			{
				switch (extension.ToLower())
				{
					case ".emf":
					case ".json":
					case ".tmp":
						// The second file sent with an EMF is its sibling .json, e.g.
						// C:\jobs\a.emf sends C:\jobs\a.json. FinalImportStep sends an empty array
						// if that file is missing.
						string jsonFilePath = Path.ChangeExtension(dlg.FileName, ".json");
						FinalImportStep(Imported.enImportType.IMPORT_TYPE_EMF, dlg.FileName, jsonFilePath, null);
						break;
					case ".3ds":
					case ".stl":
					case ".obj":
					case ".lwo":
						ImportWithSettings(dlg.FileName, Imported.enImportType.IMPORT_TYPE_3D);
						break;
					case ".pdf":
						ImportWithSettings(dlg.FileName, Imported.enImportType.IMPORT_TYPE_PDF);
						break;
					case ".dxf":
						ImportWithSettings(dlg.FileName, Imported.enImportType.IMPORT_TYPE_DXF);
						break;
					default:
						// Any extension not listed above is treated as G-code.
						ImportWithSettings(dlg.FileName, Imported.enImportType.IMPORT_TYPE_GCODE);
						break;
				}
			});
		}

		void ImportWithSettings(string filename, Imported.enImportType importWhat)
		{
			// The rest of the import runs inside the GetLicenseData reply callback, so nothing
			// happens until infoGetter answers. The reply text itself is not read.
			infoGetter.AddMsgString("GetLicenseData", delegate(string licenseReply)
			{
				// Each type has its own settings file under PerUserDataFolder, e.g. a PDF import
				// uses ConvertPDF.las.
				var lasFilePath = Path.Combine(MainWindowVM.PerUserDataFolder, ((importWhat == Imported.enImportType.IMPORT_TYPE_3D) ? "Convert3D.las" :
																				((importWhat == Imported.enImportType.IMPORT_TYPE_GCODE) ? "ConvertGCode.las" :
																				((importWhat == Imported.enImportType.IMPORT_TYPE_PDF) ? "ConvertPDF.las" :
																				((importWhat == Imported.enImportType.IMPORT_TYPE_DXF) ? "ConvertDXF.las" : "")))));
				// If the file is missing or zero-length, the server's default .las is downloaded
				// and written first, and then the same per-type continuation runs as in the else
				// branch.
				if (!IsLasFileOK(lasFilePath))
				{
					infoGetter.AddMsgData("GetDefaultLasFile", delegate(byte[] bytes)
					{
						u.TrySilent("Importing", () =>
						{
							File.WriteAllBytes(lasFilePath, bytes);
							if (importWhat == Imported.enImportType.IMPORT_TYPE_3D)
								Import3DContinue(filename, lasFilePath);
							else if (importWhat == Imported.enImportType.IMPORT_TYPE_GCODE)
								ImportGCodeContinue(filename, lasFilePath);
							else if (importWhat == Imported.enImportType.IMPORT_TYPE_PDF)
								ImportPDFContinue(filename, lasFilePath);
							else if (importWhat == Imported.enImportType.IMPORT_TYPE_DXF)
								ImportDXFContinue(filename, lasFilePath);
						});
					}, null);
				}
				else
				{
					if (importWhat == Imported.enImportType.IMPORT_TYPE_3D)
						Import3DContinue(filename, lasFilePath);
					else if (importWhat == Imported.enImportType.IMPORT_TYPE_GCODE)
						ImportGCodeContinue(filename, lasFilePath);
					else if (importWhat == Imported.enImportType.IMPORT_TYPE_PDF)
						ImportPDFContinue(filename, lasFilePath);
					else if (importWhat == Imported.enImportType.IMPORT_TYPE_DXF)
						ImportDXFContinue(filename, lasFilePath);
				}
			}, null);
		}

		/// <summary>
		/// Returns true only for an existing file with at least one byte, so an empty file left by
		/// a failed write counts as absent.
		/// </summary>
		bool IsLasFileOK(string lasFilePath)
		{
			if (File.Exists(lasFilePath))
			{
				FileInfo lasFileInfo = new FileInfo(lasFilePath);
				return lasFileInfo.Length > 0;
			}
			return false;
		}

		/// <summary>
		/// Each XxxContinue method shows a modal dialog with two callbacks. The first edits the
		/// .las settings through EditImportSettings. The second receives the dialog's close action
		/// and performs the import.
		/// </summary>
		void ImportPDFContinue(string filename, string lasFilePath)
		{
			ModalDialogBox.ShowDialog(new PDFImportDialog(App.GlobalSettings.GetPDFParams(), () =>
			{
				EditImportSettings(App.GlobalSettings.GetPDFParams(), lasFilePath);
			}, (Action close) =>
			{
				FinalImportStep(Imported.enImportType.IMPORT_TYPE_PDF, filename, lasFilePath, close);
			}));
		}

		void ImportDXFContinue(string filename, string lasFilePath)
		{
			ModalDialogBox.ShowDialog(new DXFImportDialog(App.GlobalSettings.GetDXFParams(), () =>
			{
				EditImportSettings(App.GlobalSettings.GetDXFParams(), lasFilePath);
			}, (Action close) =>
			{	
				FinalImportStep(Imported.enImportType.IMPORT_TYPE_DXF, filename, lasFilePath, close);
			}));
		}

		/// <summary>
		/// Unlike the other types, 3D files are converted by Import3D.exe before FinalImportStep.
		/// </summary>
		void Import3DContinue(string filename, string lasFilePath)
		{
			ModalDialogBox.ShowDialog(new ThreeDImportDialog(App.GlobalSettings.GetThreeDParams(), () =>
			{
				EditImportSettings(App.GlobalSettings.GetThreeDParams(), lasFilePath);
			}, (Action close) =>
			{
				Import3D(App.GlobalSettings.GetThreeDParams(), filename, lasFilePath, close);
			}));
		}

		void ImportGCodeContinue(string filename, string lasFilePath)
		{
			ModalDialogBox.ShowDialog(new GCodeImportDialog(App.GlobalSettings.GetGCodeParams(), () =>
			{
				EditImportSettings(App.GlobalSettings.GetGCodeParams(), lasFilePath);
			}, (Action close) =>
			{
				FinalImportStep(Imported.enImportType.IMPORT_TYPE_GCODE, filename, lasFilePath, close);
			}));
		}

		// some files need to be converted first, this is for 3d
		void Import3D(PDFDXFParams pdfdxfParams, string filename, string lasFilePath, Action closeWindow)
		{
			string errorsFilePath = String.Empty;
			try
			{
				string hwnd = new WindowInteropHelper(Application.Current.MainWindow).Handle.ToInt64().ToInvariantString();
				string strLaunchFileDir = AppDomain.CurrentDomain.BaseDirectory;
				// Two random integers are concatenated into one suffix, so that the output and
				// error files of one run share a name, e.g. out1234567.tmp and err1234567.tmp.
				string fileExt = (App.Random.Next().ToInvariantString() + App.Random.Next().ToInvariantString());
				string outputFilename = "out" + fileExt + ".tmp";
				string outputFilePath = Path.Combine(MainWindowVM.PerUserDataFolder, outputFilename);
				errorsFilePath = Path.Combine(MainWindowVM.PerUserDataFolder, "err" + fileExt + ".tmp");
				Imported.Model model = pdfdxfParams.ModelId;
				// Argument order is: quoted source file, model, quoted output path, quoted errors
				// path, window handle.
				string cmdParms = "\"" + filename + "\" " + model.ToInvariantString() + " \"" + outputFilePath + "\" \"" + errorsFilePath + "\" " + hwnd;

				var res = (Imported.enPelvebexLauncherErrorCodes)Execute(Path.Combine(strLaunchFileDir, "Import3D.exe"), cmdParms, strLaunchFileDir);
				// Exit code -2 closes the dialog without any message. Any other non-zero code
				// closes it and raises the text of the errors file, if there is one, through the
				// catch below.
				if ((int)res == -2)
					closeWindow();	// user canceled
				else if ((int)res != 0)
				{
					string errors = string.Empty;
					try
					{
						if (File.Exists(errorsFilePath))
							errors = File.ReadAllText(errorsFilePath);
					}
					catch { }
					closeWindow();
					throw new UserException(transtext["Error"] + " " + errors);
				}
				else
				{
					// On success the converted .tmp becomes the job file, so the job name sent to
					// the server is that temporary name. Only the errors file is deleted in
					// finally.
					FinalImportStep(Imported.enImportType.IMPORT_TYPE_3D, outputFilePath, lasFilePath, closeWindow);
				}
			}
			catch (Exception x)
			{
				PELVEBEXMessageBox.ShowUserError(transtext["Import"], x.Message);
			}
			finally
			{
				if (File.Exists(errorsFilePath))
					File.Delete(errorsFilePath);
			}
		}
		
		/// <summary>
		/// Launches UiLauncher.exe so the user can edit a .las settings file, then copies any model
		/// and material chosen in it back into pdfdxfParams.
		/// </summary>
		void EditImportSettings(PDFDXFParams pdfdxfParams, string lasFilePath)
		{
			string outputFileToParse = string.Empty, errorsFilePath = string.Empty;
			try
			{
				string hwnd = new WindowInteropHelper(Application.Current.MainWindow).Handle.ToInt64().ToInvariantString();
				string strLaunchFileDir = AppDomain.CurrentDomain.BaseDirectory;
				if (8 == IntPtr.Size
				    || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
				{
					strLaunchFileDir = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
				}
				else
				{
					strLaunchFileDir = Environment.GetEnvironmentVariable("ProgramFiles");
				}
				strLaunchFileDir += "\\ulsdb\\";

				string fileExt = (App.Random.Next().ToInvariantString() + App.Random.Next().ToInvariantString());
				string outputFilename = "out" + fileExt + ".tmp";
				outputFileToParse = Path.Combine(MainWindowVM.PerUserDataFolder, outputFilename);
				errorsFilePath = Path.Combine(MainWindowVM.PerUserDataFolder, "err" + fileExt + ".tmp");

				Imported.Model model = pdfdxfParams.ModelId;

				// The launcher takes tab-separated key=value pairs instead of normal command-line
				// arguments, so paths containing spaces need no quoting.
				string parms = "hwnd=" + hwnd + "\thtml=" + (SystemSettings.HtmlGUI ? "true" : "false") + "\tpdf=" + (pdfdxfParams is PDFParams ? "true" : "false") +
					"\thtml=true\timport=1\tlasfile=" + lasFilePath + "\toutputfile=" + outputFileToParse + "\terrorsfile=" + errorsFilePath + "\tmodel=" + model.ToInvariantString();
				if (ConnectedMachine.IsConnected)
				{
					// if local machine is connected, grab from there
					string laserIDs = "laserids=";
					// Builds three comma-separated IDs for slots 1<<0, 1<<1 and 1<<2, using 0 for
					// any slot the machine lacks. For example, with only the first slot present
					// and ID 7, the result is laserids=7,0,0.
					for (int i = 0; i < 3; i++)
					{
						string laserName = LaserInfo.WhichToString(1 << i);

						int laserID = ConnectedMachine.Lasers.ContainsKey(laserName) ? (int)ConnectedMachine.Lasers[laserName].ID : 0;
						if (i > 0)
							laserIDs += ",";
						laserIDs += laserID;
					}
					parms += "\t"; 
					parms += laserIDs;
				}
				else
				{
					// remote machine case
					int dummyCode;
					// For a remote server the IDs come from ucpInfo. The status code returned
					// through dummyCode is not checked.
					string laserIDs = ucpInfo.GetLaserSettings(out dummyCode, ServerHost);
					parms += "\tlaserids=" + laserIDs; 
				}
				
				var res = (Imported.enPelvebexLauncherErrorCodes)Execute(Path.Combine(strLaunchFileDir, "UiLauncher.exe"), parms, strLaunchFileDir);

				// Cancel returns before the output file is read, so pdfdxfParams is left
				// unchanged. The finally block still deletes the temp files.
				if (res == Imported.enPelvebexLauncherErrorCodes.UILAUNCHER_ERROR_DIALOG_CANCELED)
					return;

				if (res != Imported.enPelvebexLauncherErrorCodes.UILAUNCHER_ERROR_OK && (int)res != 0)
				{
					string errors = string.Empty;
					try
					{
						if (File.Exists(errorsFilePath))
							errors = File.ReadAllText(errorsFilePath);
					}
					catch { }
					throw new UserException(transtext["Error"] + " " + errors);
				}

				// Each line must split into exactly two non-empty parts. "model=" (one part) and
				// "a=b=c" (three parts) are skipped, as are values that fail to parse.
				foreach (var line in File.ReadAllLines(outputFileToParse))
				{
					var parts = line.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length != 2)
						continue;
					if (parts[0] == "model")
					{
						int modelInt;
						if (int.TryParse(parts[1], out modelInt))
							pdfdxfParams.ModelId = (Imported.Model)modelInt;
					}
					else if (parts[0] == "materialId")
					{
						uint uiMaterialId;
						if (uint.TryParse(parts[1], out uiMaterialId))
							pdfdxfParams.MaterialId = uiMaterialId;
					}
				}
			}
			catch (Exception x)
			{
				PELVEBEXMessageBox.ShowUserError(transtext["Import"], x.Message);
			}
			finally
			{
				// Both temp files are removed on every path, including cancel and errors.
				if (File.Exists(outputFileToParse))
					File.Delete(outputFileToParse);
				if (File.Exists(errorsFilePath))
					File.Delete(errorsFilePath);
			}
		}

		/// <summary>
		/// Packs one import request and posts it. The body is the parameter JSON, then the
		/// .las/.dat bytes, then the job file bytes, and the two sizes in the JSON let the receiver
		/// split it. For example, 300 bytes of JSON with a 2000-byte .las and a 50000-byte file
		/// give a 52300-byte body with LASorDATFileSize=2000 and FileSize=50000.
		/// </summary>
		void FinalImportStep(Imported.enImportType importType, string filename, string lasOrDatFilePath, Action closeWindow)
		{
			u.Try("Importing", () =>
			{
				// A null, empty or missing path becomes a zero-length array, so the matching size
				// field is 0 instead of an exception being raised.
				byte[] lasOrDatFileBytes = !TextUtilities.IsNullOrEmpty(lasOrDatFilePath) && File.Exists(lasOrDatFilePath) ? File.ReadAllBytes(lasOrDatFilePath) : new byte[] { };
				try
				{
					byte[] fileBytes = !TextUtilities.IsNullOrEmpty(filename) && File.Exists(filename) ? File.ReadAllBytes(filename) : new byte[] { };

					KVS kvs = new KVS();
					// Only the parameters for the matching import type are added. EMF imports send
					// no dialog parameters, just the fields set below.
					if (importType == Imported.enImportType.IMPORT_TYPE_PDF)
						App.GlobalSettings.GetPDFParams().ToKVS(kvs);
					else if (importType == Imported.enImportType.IMPORT_TYPE_DXF)
						App.GlobalSettings.GetDXFParams().ToKVS(kvs);
					else if (importType == Imported.enImportType.IMPORT_TYPE_GCODE)
						App.GlobalSettings.GetGCodeParams().ToKVS(kvs);
					else if (importType == Imported.enImportType.IMPORT_TYPE_3D)
						App.GlobalSettings.GetThreeDParams().ToKVS(kvs);
					kvs.SetValue("Type", importType);
					kvs.SetValue("LASorDATFileSize", lasOrDatFileBytes.Length);
					kvs.SetValue("FileSize", fileBytes.Length);
					kvs.SetValue("JobName", Path.GetFileName(filename));

					byte[] paramBytes = System.Text.Encoding.UTF8.GetBytes(kvs.ToJSON());

					// The reply's first entry carries jobId. A value of 0 means the import failed,
					// and its error0, error1 and so on entries are shown. Otherwise the job list
					// is reloaded and page 0 of the new job is selected.
					commandsSender.AddPostMsgData("Import", cu.Combine(paramBytes, lasOrDatFileBytes, fileBytes), async delegate(byte[] bytes)
					{
						var replies = StringToKvsList(System.Text.Encoding.UTF8.GetString(bytes));
						if (replies.IsNullOrEmpty())
							return;
						uint jobId = replies[0].GetUInt("jobId");
						if (jobId == 0)
							ShowReplyErrors("Import", replies[0]);
						else
						{
							var pageId = new PageId(jobId, 0);
							await GetJobListAsync(pageId);
							PrintQueue.SelectPage(pageId);
						}
					}, null);
				}
				catch (Exception x)
				{
					PELVEBEXMessageBox.Show(x.Message);
				}
				finally
				{
					// The dialog is closed in finally, after the request is handed to
					// commandsSender and also when reading or sending throws.
					if (closeWindow != null)
						closeWindow();
				}
			});
		}

		public SystemSettings SystemSettings
		{
			get
			{
				return systemSettings;
			}
			private set
			{
				if (systemSettings == value)
					return;
				systemSettings = value;
				RaisePropertyChanged("SystemSettings");
			}
		}

		/// <summary>
		/// Many derived properties read through ConnectedMachine, so replacing the instance
		/// re-raises all of them before the property's own name.
		/// </summary>
		public Machine ConnectedMachine
		{
			get
			{
				return connectedMachine;
			}
			private set
			{
				if (connectedMachine == value)
					return;
				connectedMachine = value;
				RaisePropertyChanged("StatusString");
				RaisePropertyChanged("StartButtonEnabled");
				RaisePropertyChanged("StartButtonTooltip");
				RaisePropertyChanged("ScoreVisible");
				RaisePropertyChanged("TrainAutoRegistrationButtonEnabled");
				RaisePropertyChanged("TrainAutoRegistrationButtonTooltip");
				RaisePropertyChanged("RunManualRegistrationButtonEnabled");
				RaisePropertyChanged("RunManualRegistrationButtonTooltip");
				RaisePropertyChanged("ConnectedMachine");
			}
		}

		/// <summary>
		/// While this is true, StatusString shows the settings-editor warning in place of machine
		/// status. EditSettingsAsync sets it for the duration of the external editor.
		/// </summary>
		public bool EditingSettings
		{
			get
			{ 
				return editingSettings;
			}
			set
			{
				if (Equals(editingSettings, value))
					return;
				editingSettings = value;

				RaisePropertyChanged("StatusString");
				RaisePropertyChanged("EditingSettings");
			}
		}

		public ObservableDictionary<string, string> SystemInfo
		{
			get
			{
				return systemInfo;
			}
			private set
			{
				if (systemInfo == value)
					return;
				systemInfo = value;
				RaisePropertyChanged("SystemInfo");
			}
		}

		public Log Log
		{
			get
			{
				return log;
			}
			private set
			{
				if (log == value)
					return;
				log = value;
				RaisePropertyChanged("Log");
			}
		}

		public LoginVM LoginVM
		{
			get
			{
				return loginVM;
			}
			private set
			{
				if (loginVM == value)
					return;
				loginVM = value;
				RaisePropertyChanged("NetConnectedString");
				RaisePropertyChanged("LoginVM");
			}
		}

		public AbortVM Abort
		{
			get
			{
				return abort;
			}
			private set
			{
				if (abort == value)
					return;
				abort = value;
				RaisePropertyChanged("Abort");
			}
		}

		public string ServerHost
		{
			get
			{ 
				return serverHost;
			}
			private set
			{
				if (String.Equals(serverHost, value, StringComparison.Ordinal))
					return;
				serverHost = value;
				RaisePropertyChanged("NetConnectedString");
				RaisePropertyChanged("ServerHost");
			}
		}

		public bool IsLocal
		{
			get
			{ 
				return isLocal;
			}
			private set
			{
				if (Equals(isLocal, value))
					return;
				isLocal = value;
				RaisePropertyChanged("NetConnectedString");
				RaisePropertyChanged("IsLocal");
			}
		}

		/// <summary>
		/// transtext reads from VM, so setting VM re-raises every property that returns translated
		/// text.
		/// </summary>
		public MainWindowVM VM
		{
			get
			{ 
				return vm;
			}
			private set
			{
				if (vm == value)
					return;
				vm = value;
				RaisePropertyChanged("transtext");
				RaisePropertyChanged("NetConnectedString");
				RaisePropertyChanged("StatusString");
				RaisePropertyChanged("StartButtonTooltip");
				RaisePropertyChanged("UseCameraButtonTooltip");
				RaisePropertyChanged("TrainAutoRegistrationButtonText");
				RaisePropertyChanged("TrainAutoRegistrationButtonTooltip");
				RaisePropertyChanged("RunManualRegistrationButtonText");
				RaisePropertyChanged("RunManualRegistrationButtonTooltip");
				RaisePropertyChanged("VM");
			}
		}

		public MainWindowUIVM UIVM
		{
			get
			{ 
				return uiVM;
			}
			private set
			{
				if (uiVM == value)
					return;
				uiVM = value;
				RaisePropertyChanged("UIVM");
			}
		}

		public Brush NetConnectedBrush
		{
			get
			{ 
				return IsConnected ? connectedBrush : disconnectedBrush;
			}
		}

		public bool CameraRunning
		{
			get
			{ 
				return cameraRunning;
			}
			private set
			{
				if (Equals(cameraRunning, value))
					return;
				cameraRunning = value;
				RaisePropertyChanged("CameraRunning");
			}
		}

		/// <summary>
		/// VM must be set before any translated-text property is read. InitializeAsync assigns it
		/// before creating the objects that raise these properties.
		/// </summary>
		public PELVEBEXText transtext { get { return VM.transtext; } }

		public PreviewVM PreviewVM
		{
			get
			{ 
				return previewVM;
			}
			private set
			{
				if (previewVM == value)
					return;
				previewVM = value;
				RaisePropertyChanged("PreviewVM");
			}
		}

        /// <summary>
        /// Gives other view models direct access to the preview queue so they can issue their own
        /// requests on it.
        /// </summary>
        public HttpInterface GetPreviewDownloader()
        {
            return previewDownloader;
        }

		/// <summary>
		/// Builds up to three lines, e.g. "Connected to host(local)" then "User: name" then
		/// "Permissions: ...". The user line is left out for an empty username, and the permissions
		/// line for access at or below Denied.
		/// </summary>
		public string NetConnectedString
		{
			get
			{ 
				return (IsConnected ? transtext["Connected to"] : transtext["Couldn't connect to"])
					+ " " + ServerHost + (IsLocal ? transtext["(local)"] : "")
					+ (TextUtilities.IsNullOrEmpty(LoginVM.CurrentUser.Username) ? string.Empty : ("\n" + transtext["User"] + ": " + LoginVM.CurrentUser.Username))
					+ (LoginVM.CurrentUser.Access <= Imported.AccessLevels.Denied ? string.Empty : ("\n" + transtext["Permissions"] + ": " + LoginVM.CurrentUser.AccessText));
			}
		}

		/// <summary>
		/// Only a change fires anything. A false-to-true change also triggers OnReconnected, after
		/// OnEngraverChanged has refreshed the preview.
		/// </summary>
		public bool IsConnected
		{
			get { return isConnected; }
			private set
			{
				if (value == isConnected)
					return;
				isConnected = value;
				RaisePropertyChanged("NetConnectedBrush");
				RaisePropertyChanged("NetConnectedString");
				RaisePropertyChanged("StatusString");
				RaisePropertyChanged("IsConnected");
				OnEngraverChanged();
				if (isConnected)
					OnReconnected();
			}
		}

		public PrintQueue PrintQueue { get { return printQueue; } }

		/// <summary>
		/// Measures time since the last idle pass that did work, used to skip passes that come less
		/// than 20 ms apart.
		/// </summary>
		readonly Stopwatch sinceLastIdleProcessing = new Stopwatch();
		readonly List<HttpInterface> interfaces = new List<HttpInterface>();
		private PrintQueue printQueue;
		private HttpInterface thumbnailsDownloader, commandsSender, previewDownloader, cameraDownloader, signalsReceiver, logMessagesReceiver, infoGetter;
		/// <summary>
		/// Public and reassigned by IterateImageDuplicate. SendRegistrationNoReply and
		/// SendMoveToFiducialNoReply send whatever it currently holds.
		/// </summary>
		public KVS RegistrationKVS = new KVS();
		DispatcherTimer signalsTimer;
		SignalMonitor signalMonitor;
		/// <summary>
		/// A set, so repeated requests for one job merge into a single fetch. The idle handler
		/// drains it, and a fetch that fails puts its ID back.
		/// </summary>
		readonly HashSet<uint> jobIdsToGetParamsFromServer = new HashSet<uint>();
		/// <summary>
		/// False until the first job list after a (re)connect has been processed. Until then,
		/// OnPageChanged does not overwrite the remembered selection in GlobalSettings.
		/// </summary>
		private bool jobsReceived;
		private bool currentJobHasFiducials;
		private int numberOfFiducials;
		private bool allFiducialsWithinCameraOffset;
		private CameraRegistrationRunModeType cameraRegistrationRunMode;
		private double cameraRegistrationScoreTolerance;
		private string imageCacheDirectory;
		private bool autoRegistrationAlreadyTrained;

		/// <summary>
		/// Manual mode hides any open camera dialog and then opens a new one at the row and column
		/// from the signal. Auto mode sends the signal's KVS straight back as the registration.
		/// </summary>
		void IterateImageDuplicate(KVS kvs)
		{
			RegistrationKVS = kvs;
			if (CameraRegistrationRunMode == CameraRegistrationRunModeType.Manual)
			{
				Messenger.Default.Send(new HideCameraDialogMessage());
				LaunchCameraDialog(kvs);
			}
			else
			{
				SendRegistrationNoReply();
			}
		}

		/// <summary>
		/// async void: the dialog opens after CameraVM.CreateAsync completes, and exceptions are
		/// not returned to IterateImageDuplicate.
		/// </summary>
		private static async void LaunchCameraDialog(KVS kvs)
		{		
			CameraDialog dialog = new CameraDialog(await CameraVM.CreateAsync(CameraDialogMode.RunManualRegistration, kvs.GetInt("row"), kvs.GetInt("col")));
			dialog.ShowDialog();
		}

		/// <summary>
		/// Each signal is first passed to signalMonitor, so awaiting callers are released before
		/// the switch runs. Id is parsed as hex and Page as an integer. An exception from one
		/// signal is traced with cu.Trace, and GetSignalsAsync goes on with the next.
		/// </summary>
		async Task ProcessSignalKVSAsync(KVS kvs)
		{
			string signal;
			if (kvs.TryGetValue("signal", out signal))
			{
				try
				{
					signalMonitor.HandleSignal(signal);
					uint jobId = kvs.GetHex("Id");
					int pageNo = kvs.GetInt("Page");
					switch (signal)
					{
						case "GotPrintJob":
							Utils.FlashWindow(Application.Current.MainWindow, 1);
							await GetJobListAsync(new PageId(jobId, pageNo));
							break;
						case "QueueChanged":
							await GetJobListAsync(new PageId(jobId, pageNo));
							break;
						case "AllStorageWritesCompleted":
							SystemSettings.WaitingForStorageWritesToComplete = false;
							break;
						case "UpdateMachineState":
							await GetMachineStateAsync();
							break;
						case "UpdateFullMachineState":
							await GetFullMachineStateAsync();
							RaisePropertyChanged("StatusString");
							break;
						case "UpdateVisionInfo":
							await GetAndParseVisionInformation();
							break;
						case "UpdateMachinePositions":
							await GetMachinePositionsAsync();
							break;
						case "UpdateJobInfo":
							// don't generate new file until things quiet down
							RequestJobParamsFromServerDelayed(jobId);
							break;
						case "SystemSettingsChanged":
							// another client changed the system settings, update immediately
							await GetSystemSettingsAsync();
							break;
						// Signals that need no client action here. They still reach signalMonitor
						// above.
						case "SystemLanguageChanged":
						case "JobStarted":
						case "MaintenanceNag":
						case "NewPrintJob":
							break;
						case "JobStartError":
							Abort.AddAbort(new AbortCode(kvs));
							break;
						case "UpdateJobPct":
						case "PrintingUpdate":
							await GetEngravingProgressAsync();
							break;
						case "JobComplete":
							RequestJobParamsFromServerDelayed(jobId);
							PlaySound("Job Complete", transtext["has completed"], jobId);
							await ResetScore();
							break;
						case "JobStarting":
							PlaySound("", transtext["started"], jobId);
							break;
						case "JobPause":
							PlaySound("Pause", transtext["paused"], jobId);
							await GetMachineStateAsync();
							break;
						case "JobResume":
							PlaySound("Resume", transtext["resumed"], jobId);
							break;
						case "IterateImageDuplicate":
							IterateImageDuplicate(kvs);
							break;
						case "AbortCode":
							// A halt signal is sent before the abort is recorded.
							SendVmSignalNoReply(Imported.VMSIGNALS.SIGNAL_HALT);
							Abort.AddAbort(new AbortCode(kvs));
							break;
						case "LCDJobChanged":
							// Below FullControl access, a selection made on the device's LCD does
							// not change the selection in this client.
							if (LoginVM.CurrentUser.Access < Imported.AccessLevels.FullControl)
								break;
							PrintQueue.SelectPage(new PageId(jobId, pageNo));
							break;
						case "UsersChanged":
							GetUsers();
							break;
						case "GetSelectedPage":
							// Answers the request by sending the selected page back as the LCD
							// job, unless it is the dummy page.
							var selectedPage = PrintQueue.SelectedJob.SelectedPage;
							if (selectedPage.IsDummyPage)
								break;
							SendJobOpNoReply(selectedPage.PageId, "setLCDJob");
							break;
						case "UserPause":
							Abort.Aborts.Clear();
							break;
						case "CameraRegistrationScoreChanged":
							await RequestCameraRegistrationScoreAsync();
							break;
						case "CameraCalibrationChanged":
							await GetCalibrationAsync();
							break;
						case "ServerInitialized":
							await OnServerInitialized();
							break;
						case "TrainAutoFocusSucceeded":
							Messenger.Default.Send(new TrainAutoFocusSucceededMessage());
							break;
						case "TrainAutoFocusFailed":
							Messenger.Default.Send(new TrainAutoFocusFailedMessage());
							break;
						case "EstimatorTimeUpdate":
							GetEstimationProgress(new PageId(jobId, pageNo));
							break;
						case "TemplateMatch":
							ConnectedMachine.SetTemplateMatchInfo(kvs);
							break;
                        case "AutomationMessageReady":
							GetAutomationMessage(kvs);
							break;
					}
				}
				catch (Exception x)
				{
					cu.Trace("Error processing signal " + signal + ": " + x.Message);
				}
			}
		}

		/// <summary>
		/// Does nothing for a job that is not in the queue. A configured sound that can play wins.
		/// Otherwise, if speech is enabled, it says e.g. "Job 3 has completed" for a job with Index
		/// 2.
		/// </summary>
		private void PlaySound(string userSoundName, string speechText, uint jobId)
		{
			Job job = PrintQueue.Jobs.FirstOrDefault(job1 => job1.Id == jobId);
			if (job == null)
				return;
			SoundVM soundVM;
			if (App.GlobalSettings.Sounds.TryGetValue(userSoundName, out soundVM) && soundVM.PlayCommand.CanExecute(null))
				soundVM.PlayCommand.Execute(null);
			else if (App.GlobalSettings.UseSpeechSynthesis)
				speechSynthesizer.SpeakAsync(transtext["Job"] + " " + (job.Index + 1) + " " + speechText);
		}

		/// <summary>
		/// Only the selected page updates the preview. Relocation is stored in thousandths of an
		/// inch, e.g. 1500 becomes 1.5 inches.
		/// </summary>
		internal async void OnPageChanged(Page page)
		{
			if (page != PrintQueue.SelectedJob.SelectedPage)
				return;
			PreviewVM.PageCount = PrintQueue.SelectedJob.PageCount;
			PreviewVM.RelocationInchesX = page.Relocation.x * 0.001;
			PreviewVM.RelocationInchesY = page.Relocation.y * 0.001;
			if (jobsReceived && !page.IsDummyPage)
			{
				App.GlobalSettings.SelectedJobId = page.Job.Id;
				App.GlobalSettings.SelectedPageNo = page.PageNo;
			}

			// setLCDJob is sent only when the preview actually switches page, so repeated
			// notifications for the same page do not resend it.
			if (PreviewVM.Page != page)
			{
				PreviewVM.Page = page;
				PreviewVM.FillPanelDuplication = page.Duplication;
				if (!page.IsDummyPage)
					SendJobOpNoReply(page.PageId, "setLCDJob");
			}

			ConnectedMachine.OnSelectedPageChanged();
			await GetAndParseVisionInformation();
		}

		/// <summary>
		/// Reads vision info for the displayed page and derives the fiducial state that
		/// StartButtonEnabled and its tooltip depend on.
		/// </summary>
		public async Task GetAndParseVisionInformation()
		{
			var kvsFromVisionInteger = await GetVisionInfoAsync();
			NumberOfFiducials = kvsFromVisionInteger.GetInt("Count");
			CurrentJobHasFiducials = NumberOfFiducials > 0 && kvsFromVisionInteger.GetBool("Enabled");
			string[] fids = new string[] { "FidXY1", "FidXY2", "FidXY3", "FidXY4" };
			int[] cameraoffset = new int[] { -2789, 75 };
			List<double> xPositions = new List<double>();
			// The loop bound is the capped NumberOfFiducials (at most 4), so fids is never indexed
			// past FidXY4. A negative count skips the loop.
			for (uint i = 0; i < NumberOfFiducials; i++)
			{
				PointT<int> pXY = kvsFromVisionInteger.GetPointT(fids[i]);
				xPositions.Add(pXY.X);
			}
			CommonCS.PointT<int> intCameraOffset = kvsFromVisionInteger.GetPointT("CameraOffset");
			// If either coordinate differs from the built-in offset by more than 500, the server
			// value is replaced by the built-in one. For example, (-2700, 100) is kept, while
			// (-2000, 75) differs by 789 in X and is replaced.
			if (Math.Abs(intCameraOffset.X - cameraoffset[0]) > 500 || Math.Abs(intCameraOffset.Y - cameraoffset[1]) > 500)
				intCameraOffset = new PointT<int>(cameraoffset[0], cameraoffset[1]);

			if (NumberOfFiducials == 0)
				AllFiducialsWithinCameraOffset = true;  // no fiducials to be affected
			else
				AllFiducialsWithinCameraOffset = !xPositions.Any(xm => xm + intCameraOffset.X < 0);
			AutoRegistrationAlreadyTrained = kvsFromVisionInteger.GetBool("AllFidsTrained");
			CameraRegistrationRunMode = (CameraRegistrationRunModeType)kvsFromVisionInteger.GetInt("RunMode");
			CameraRegistrationScoreTolerance = kvsFromVisionInteger.GetDouble("Tolerance");
		}

		public int NumberOfFiducials
		{
			get
			{
				// Values above 4 are clamped by writing the field directly, without a change
				// event.
				if (numberOfFiducials > 4)
					numberOfFiducials = 4;
				return numberOfFiducials;
			}
			private set
			{
				if (Equals(numberOfFiducials, value))
					return;
				numberOfFiducials = value;
				RaisePropertyChanged("NumberOfFiducials");
			}
		}

		public bool CurrentJobHasFiducials
		{
			get
			{ 
				return currentJobHasFiducials;
			}
			private set
			{
				if (Equals(currentJobHasFiducials, value))
					return;
				currentJobHasFiducials = value;
				RaisePropertyChanged("StartButtonEnabled");
				RaisePropertyChanged("StartButtonTooltip");
				RaisePropertyChanged("ScoreVisible");
				RaisePropertyChanged("ToleranceVisible");
				RaisePropertyChanged("TrainAutoRegistrationButtonVisible");
				RaisePropertyChanged("RunManualRegistrationButtonVisible");
				RaisePropertyChanged("CurrentJobHasFiducials");
			}
		}

		public bool AllFiducialsWithinCameraOffset
		{
			get
			{ 
				return allFiducialsWithinCameraOffset;
			}
			private set
			{
				if (Equals(allFiducialsWithinCameraOffset, value))
					return;
				allFiducialsWithinCameraOffset = value;
				RaisePropertyChanged("StartButtonEnabled");
				RaisePropertyChanged("StartButtonTooltip");
				RaisePropertyChanged("AllFiducialsWithinCameraOffset");
			}
		}

		public CameraRegistrationRunModeType CameraRegistrationRunMode
		{
			get
			{ 
				return cameraRegistrationRunMode;
			}
			set
			{
				if (Equals(cameraRegistrationRunMode, value))
					return;
				cameraRegistrationRunMode = value;
				RaisePropertyChanged("CameraRegistrationRunModeAutoSaved");
				RaisePropertyChanged("StartButtonEnabled");
				RaisePropertyChanged("StartButtonTooltip");
				RaisePropertyChanged("TrainAutoRegistrationButtonVisible");
				RaisePropertyChanged("RunManualRegistrationButtonVisible");
				RaisePropertyChanged("CameraRegistrationRunMode");
			}
		}

		public double CameraRegistrationScoreTolerance
		{
			get
			{ 
				return cameraRegistrationScoreTolerance;
			}
			set
			{
				if (Equals(cameraRegistrationScoreTolerance, value))
					return;
				// The equality check comes first, so setting the current value never throws. A
				// negative value throws before anything is stored or raised.
				if (value < 0.0)
					throw new ArgumentOutOfRangeException(transtext["Tolerance must be positive"]);
				cameraRegistrationScoreTolerance = value;
				RaisePropertyChanged("CameraRegistrationScoreToleranceAutoSaved");
				RaisePropertyChanged("CameraRegistrationScoreToleranceStringAutoSaved");
				RaisePropertyChanged("StartButtonEnabled");
				RaisePropertyChanged("StartButtonTooltip");
				RaisePropertyChanged("CameraRegistrationScoreTolerance");
			}
		}

		/// <summary>
		/// Setting a new value also pushes JobID, Tolerance and RunMode to the server through
		/// SetVisionInfo. The change event is raised even when the value is unchanged, so an edited
		/// field snaps back to the stored value.
		/// </summary>
		public double CameraRegistrationScoreToleranceAutoSaved
		{
			get
			{
				return CameraRegistrationScoreTolerance;
			}
			set
			{
				if (CameraRegistrationScoreTolerance != value)
				{
					CameraRegistrationScoreTolerance = value;
					KVS vals = new KVS();
					vals.SetValue("JobID", PrintQueue.SelectedJob.Id.ToString());
					vals.SetValue("Tolerance", CameraRegistrationScoreTolerance);
					vals.SetValue("RunMode", CameraRegistrationRunMode);
					SetVisionInfo(vals);
				}
				RaisePropertyChanged("CameraRegistrationScoreToleranceAutoSaved");
			}
		}

		public string CameraRegistrationScoreToleranceStringAutoSaved
		{
			get
			{ 
				// One decimal place, e.g. 2.345 is shown as "2.3".
				return string.Format("{0:f1}", CameraRegistrationScoreTolerance);
			}
			set
			{
				if (String.Equals(CameraRegistrationScoreToleranceStringAutoSaved, value, StringComparison.Ordinal))
					return;
				// Parse errors and negative values (the exception comes from the tolerance setter)
				// are caught and printed. The raise that follows restores the displayed text to
				// the stored tolerance.
				try
				{
					double dRet = Convert.ToDouble(value);
					CameraRegistrationScoreToleranceAutoSaved = dRet;
				}
				catch (Exception e)
				{
					Console.WriteLine(e.Message);
				}
				RaisePropertyChanged("CameraRegistrationScoreToleranceStringAutoSaved");
			}
		}

		public CameraRegistrationRunModeType CameraRegistrationRunModeAutoSaved
		{
			get
			{
				return CameraRegistrationRunMode;
			}
			// Like the tolerance setter, this saves the mode to the server. Switching to Manual
			// also resets the registration score first.
			set
			{
				if (Equals(CameraRegistrationRunModeAutoSaved, value))
					return;
				CameraRegistrationRunMode = value;
				KVS vals = new KVS();
				vals.SetValue("JobID", PrintQueue.SelectedJob.Id.ToString());
				if (value == CameraRegistrationRunModeType.Manual)
					ResetScore();
				vals.SetValue("Tolerance", CameraRegistrationScoreTolerance);
				vals.SetValue("RunMode", CameraRegistrationRunMode);
				SetVisionInfo(vals);
				RaisePropertyChanged("CameraRegistrationRunModeAutoSaved");
			}
		}

		/// <summary>
		/// Checks in priority order: settings editor open, then disconnected, then machine status.
		/// A status ending in "job" gets the running job's index string and name appended when that
		/// job is in the queue.
		/// </summary>
		public string StatusString
		{
			get
			{ 
				if (EditingSettings)
					return transtext["LPS-warning"];
				if (!IsConnected)
					return transtext["Not connected to server"];
				string statusStr = ConnectedMachine.StatusString;
				if (statusStr.EndsWith("job"))
				{
					Job job = PrintQueue.FindJob(ConnectedMachine.EngravingJobId);
					if (job != null)
						statusStr += " " + job.IndexString + " " + job.Name + " ...";
				}
				return statusStr;
			}
		}

		internal void OnEngraverChanged()
		{
			PreviewVM.OnConnectedMachineChanged(isConnected, ConnectedMachine);
			NotifyAll();
		}

		public string ImageCacheDirectory
		{
			get
			{ 
				return imageCacheDirectory;
			}
			private set
			{
				if (String.Equals(imageCacheDirectory, value, StringComparison.Ordinal))
					return;
				imageCacheDirectory = value;
				RaisePropertyChanged("ImageCacheDirectory");
			}
		}

		internal string GetMaterialName(uint materialId)
		{
			return materialId.ToInvariantString();
		}
		#region StartingJobs

		public void ResetJob()
		{
			SendCmdNoReply("ResetJob");
		}

		/// <summary>
		/// The fiducial checks apply only to jobs with fiducials, in this order: camera reach,
		/// calibration, trained auto-registration, manual score. A tolerance of 0 turns the score
		/// check off. For example, Manual mode with tolerance 2.0 and score 2.5 disables Start.
		/// </summary>
		public bool StartButtonEnabled
		{
			get
			{
				if (CurrentJobHasFiducials)
				{
					if (!AllFiducialsWithinCameraOffset)
						return false;
					if (!ConnectedMachine.Calibration)
						return false;
					if ((CameraRegistrationRunMode == CameraRegistrationRunModeType.Auto) && !AutoRegistrationAlreadyTrained)
						return false;
					if ((CameraRegistrationRunMode == CameraRegistrationRunModeType.Manual)
						&& (CameraRegistrationScoreTolerance != 0)
						&& (ConnectedMachine.RegistrationScore > CameraRegistrationScoreTolerance))
						return false;
				}
				return ConnectedMachine.CanStart;
			}
		}

		/// <summary>
		/// Runs the same checks in the same order as StartButtonEnabled, so the tooltip names the
		/// first check that fails.
		/// </summary>
		public string StartButtonTooltip
		{
			get
			{
				if (CurrentJobHasFiducials)
				{
					if (!AllFiducialsWithinCameraOffset)
						return transtext["Can't run job -- Fiducial found too far left"];
					if (!ConnectedMachine.Calibration)
						return transtext["Can't run a registration job -- Camera not yet calibrated"];
					if ((CameraRegistrationRunMode == CameraRegistrationRunModeType.Auto) && !AutoRegistrationAlreadyTrained)
						return transtext["Can't run job with auto registration -- must train auto-registration first"];
					if ((CameraRegistrationRunMode == CameraRegistrationRunModeType.Manual)
						&& (CameraRegistrationScoreTolerance != 0)
						&& (ConnectedMachine.RegistrationScore > CameraRegistrationScoreTolerance))
					{
						return transtext["Can't run job with manual registration -- score out of tolerance"];
					}
				}
				if (!ConnectedMachine.CanStart)
					return transtext["Machine state does not allow a job to run at this time"];
				return transtext["Start"];
			}
		}

		public bool UseCameraButtonEnabled
		{
			get
			{
				return true;
			}
		}

		public string UseCameraButtonTooltip
		{
			get
			{
				return transtext["Use the camera"];
			}
		}

		#region Registration
		public bool AutoRegistrationAlreadyTrained
		{
			get
			{ 
				return autoRegistrationAlreadyTrained;
			}
			private set
			{
				if (Equals(autoRegistrationAlreadyTrained, value))
					return;
				autoRegistrationAlreadyTrained = value;
				RaisePropertyChanged("StartButtonEnabled");
				RaisePropertyChanged("StartButtonTooltip");
				RaisePropertyChanged("TrainAutoRegistrationButtonText");
				RaisePropertyChanged("RunManualRegistrationButtonText");
				RaisePropertyChanged("AutoRegistrationAlreadyTrained");
			}
		}

		/// <summary>
		/// Visible only for fiducial jobs whose score is below 100.0.
		/// </summary>
		public bool ScoreVisible { get { return CurrentJobHasFiducials && ConnectedMachine.RegistrationScore < 100.0; } }

		public bool ToleranceVisible { get { return CurrentJobHasFiducials; } }

		public string TrainAutoRegistrationButtonText
		{
			get 
			{
				if (!AutoRegistrationAlreadyTrained)
				{
					return "Train Auto";
				}
				else
				{
					return transtext["Re-Train Auto"];
				}
			}
		}

		public bool TrainAutoRegistrationButtonVisible { get { return CurrentJobHasFiducials && CameraRegistrationRunMode == CameraRegistrationRunModeType.Auto; } }

		public bool TrainAutoRegistrationButtonEnabled { get { return ConnectedMachine.IsIdle && ConnectedMachine.Calibration; } }

		public string TrainAutoRegistrationButtonTooltip
		{
			get
			{
				if (!ConnectedMachine.IsIdle)
					return transtext["Machine is not idle"];
				if (!ConnectedMachine.Calibration)
					return transtext["Please run camera calibration before registration"];
				return transtext["Train auto-registration"];
			}
		}

		public bool RunManualRegistrationButtonVisible { get { return CurrentJobHasFiducials && CameraRegistrationRunMode == CameraRegistrationRunModeType.Manual; } }

		public bool RunManualRegistrationButtonEnabled { get { return ConnectedMachine.IsIdle && ConnectedMachine.Calibration; } }

		public string RunManualRegistrationButtonText { get { return transtext["Run Manual"]; } }

		public string RunManualRegistrationButtonTooltip
		{
			get
			{
				if (!ConnectedMachine.IsIdle)
					return transtext["Machine is not idle"];
				if (!ConnectedMachine.Calibration)
					return transtext["Please run camera calibration before registration"];
				return transtext["Conduct manual registration"];
			}
		}
		#endregion

		#endregion

		#region HTTP

		/// <summary>
		/// Null input or malformed JSON returns an empty list. JSON containing the literal null
		/// deserializes to null, which is why callers test with IsNullOrEmpty.
		/// </summary>
		internal static List<KVS> StringToKvsList(string reply)
		{
			try
			{
				if (reply == null)
					return new List<KVS>();
				return JsonConvert.DeserializeObject<List<KVS>>(reply);
			}
			catch (JsonException jsonx)
			{
				cu.Trace("JSON parsing error: " + jsonx.Message);
				return new List<KVS>();
			}
		}

		/// <summary>
		/// Same fallback as StringToKvsList but for a single object, and parse errors are not
		/// traced.
		/// </summary>
		internal static KVS StringToKvs(string reply)
		{
			try
			{
				if (reply == null)
					return new KVS();
				return JsonConvert.DeserializeObject<KVS>(reply);
			}
			catch (JsonException)
			{
				return new KVS();
			}
		}

		/// <summary>
		/// Rebuilds the queue from the server's list and queues a parameter fetch for every job. It
		/// then restores the remembered selection. The requested page overrides it, a job no longer
		/// in the filtered list makes the remembered selection follow the current one, and an
		/// out-of-range page number is corrected in settings.
		/// </summary>
		private async Task GetJobListAsync(PageId pageToSwitchTo)
		{
			var kvsList = StringToKvsList(await infoGetter.AddMsgStringAsync("JobList"));
			PrintQueue.Jobs.Clear();
			if (!kvsList.IsNullOrEmpty())
			{
				foreach (var p in kvsList)
				{
					var job = new Job(OnPageChanged);
					job.Params = p;
					PrintQueue.Jobs.Add(job);
					RequestJobParamsFromServerDelayed(job.Id);
				}
			}
			PrintQueue.FilterJobs();
			PrintQueue.DeleteCachedFilesNotInQueue();
			try
			{
				// if a specific page was requested, remember it as the page to switch to
				if (pageToSwitchTo != null && pageToSwitchTo.jobId != 0)
				{
					App.GlobalSettings.SelectedJobId = pageToSwitchTo.jobId;
					App.GlobalSettings.SelectedPageNo = pageToSwitchTo.pageNo;
				}

				var lastJobId = App.GlobalSettings.SelectedJobId;
				var lastViewedJob = PrintQueue.FilteredJobs.FirstOrDefault(job => job.Id == lastJobId);
				if (lastViewedJob == null)
				{
					App.GlobalSettings.SelectedJobId = PrintQueue.SelectedJob.Id;
					App.GlobalSettings.SelectedPageNo = PrintQueue.SelectedJob.SelectedPage.PageNo;
					return;
				}
				PrintQueue.SelectedJob = lastViewedJob;
				var lastViewedPageNo = App.GlobalSettings.SelectedPageNo;
				if (lastViewedPageNo == lastViewedJob.SelectedPageIndex)
					return;
				if (lastViewedPageNo < 0 || lastViewedPageNo >= lastViewedJob.Pages.Count)
				{
					App.GlobalSettings.SelectedPageNo = lastViewedJob.SelectedPageIndex;
					return;
				}
				lastViewedJob.SelectedPageIndex = lastViewedPageNo;
			}
			finally
			{
				// Set in finally, so that every exit, including the early returns, marks jobs as
				// received.
				jobsReceived = true;
			}
		}

		/// <summary>
		/// Returns at once if a signals request is already queued or running, so timer ticks and
		/// direct calls never overlap. Signals are handled one at a time in arrival order.
		/// </summary>
		private async Task GetSignalsAsync()
		{
			if (signalsReceiver.HasMessages() || signalsReceiver.IsProcessing())
				return;
			var processed = await signalsReceiver.AddMsgStringAsync("Signals");
			if (string.IsNullOrEmpty(processed))
				return;
			var kvsList = StringToKvsList(processed);
			if (kvsList == null)
				return;
			
			foreach (KVS kvs in kvsList)
				await ProcessSignalKVSAsync(kvs);
		}

		internal async Task GetLogMessagesAsync()
		{
			if (logMessagesReceiver.HasMessages() || logMessagesReceiver.IsProcessing())
				return;
			var s = await logMessagesReceiver.AddMsgStringAsync("GetLogMessages");
			try
			{
				// The reply is split on newlines and double quotes, dropping empty pieces. Any
				// exception, such as a null reply, is swallowed.
				Log.OnMessagesReceived(s.Split(new char[] { '\n', '\"' }, StringSplitOptions.RemoveEmptyEntries));
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Callback and awaitable forms of the same query. The async forms receive an empty KVS in
		/// place of an unparsable reply.
		/// </summary>
		internal void GetCalibration()
		{
			GetMachineInfo("GetCalibration", ConnectedMachine.SetCalibrationInfo);
		}
		internal async Task GetCalibrationAsync()
		{
			var getCalibrationInfo = await GetMachineInfoAsync("GetCalibration");
			ConnectedMachine.SetCalibrationInfo(getCalibrationInfo);
		}

		internal void RequestCameraRegistrationScore()
		{
			GetMachineInfo("RequestCameraRegistrationScore", ConnectedMachine.SetScoreInfo);
		}
		/// <summary>
		/// Needs a selected job and page. Every GetMachineInfo query is tied to the displayed page
		/// through this string.
		/// </summary>
		string GetDisplayedPageIdUrlString()
		{
			return PrintQueue.SelectedJob.SelectedPage.PageId.ToUrlString();
		}

		internal async Task RequestCameraRegistrationScoreAsync()
		{
			var setScoreInfo = await GetMachineInfoAsync("RequestCameraRegistrationScore");
			ConnectedMachine.SetScoreInfo(setScoreInfo);
		}

		internal void GetPixelMilsX()
		{
			GetMachineInfo("GetPixelMilsX", ConnectedMachine.SetPixelMilsXInfo);
		}

		internal async Task GetPixelMilsXAsync()
		{
			var getPixelMilsXInfo=await GetMachineInfoAsync("GetPixelMilsX");
			ConnectedMachine.SetPixelMilsXInfo(getPixelMilsXInfo);
		}

		internal void GetPixelMilsY()
		{
			GetMachineInfo("GetPixelMilsY", ConnectedMachine.SetPixelMilsYInfo);
		}

		internal async Task GetPixelMilsYAsync()
		{
			var getPixelMilsYInfo = await GetMachineInfoAsync("GetPixelMilsY");
			ConnectedMachine.SetPixelMilsYInfo(getPixelMilsYInfo);
		}

		public delegate void ReceivedImageHandler(Bitmap o, EventArgs e);

		public event ReceivedImageHandler ReceivedImage;

		/// <summary>
		/// A snapshot.bmp in the working directory is used in place of a server capture. Otherwise
		/// the reply is decoded by its size and header into one of four formats and passed to
		/// ReceivedImage.
		/// </summary>
		internal async Task GetCameraCaptureAsync(string zoomvalue)
		{
			var FILENAME = "snapshot.bmp";

			if (File.Exists(FILENAME))
			{
				var b = (Bitmap)Image.FromFile(FILENAME);
				if (ReceivedImage != null)
					ReceivedImage(b, new EventArgs());
				return;
			}

			var url = "CameraCapture&zoom=" + zoomvalue;
			var sendPost = await cameraDownloader.AddMsgDataAsync(url);
			if (sendPost == null)
				return;
			int EM_ISIGHT_WIDTH = 2560;
			int EM_ISIGHT_HEIGHT = 1920;

			// Sizes in bytes: raw 19,660,800; 32-bit 640x480 is 1,228,800; 24-bit 640x480 is
			// 921,600; 8-bit gray is 307,200. Replies outside the gray-to-raw range are ignored.
			int packetLengthRaw = EM_ISIGHT_WIDTH * EM_ISIGHT_HEIGHT * 4;	// uncompressed 32bpp frame
			int packetLengthBitmap = 640 * 480 * 4;
			int packetLength24Bit = 640 * 480 * 3;							// 640x480x24BPP
			int packetLengthGray = 480 * 640;

			if (sendPost.Length >= packetLengthGray && sendPost.Length <= packetLengthRaw)
			{
				Bitmap bitmap = null;
				IntPtr unmanagedPointer = IntPtr.Zero;
				GCHandle pinnedPacket = default(GCHandle);
				// Because of the upper bound, this branch needs exactly 19,660,800 bytes, and
				// applies only when the first byte is not 'B' and the second is not 'M'. The bytes
				// are copied to unmanaged memory that the bitmap reads directly.
				if ((sendPost.Length >= packetLengthRaw) && (sendPost[0] != 'B' && sendPost[1] != 'M'))  // uncompressed
				{
					unmanagedPointer = Marshal.AllocHGlobal(sendPost.Length);
					Marshal.Copy(sendPost, 0, unmanagedPointer, sendPost.Length);
					var format = PixelFormat.Format32bppRgb;
					bitmap = new Bitmap(EM_ISIGHT_WIDTH, EM_ISIGHT_HEIGHT, 4 * EM_ISIGHT_WIDTH, format, unmanagedPointer);
				}
				else if ((sendPost.Length >= packetLengthBitmap && sendPost[0] == 'B' && sendPost[1] == 'M'))  // bitmap file
				{
					MemoryStream imageMemoryStream = new MemoryStream();
					imageMemoryStream.Write(sendPost, 0, Convert.ToInt32(sendPost.Length));
					// The decoded bitmap is copied because a GDI+ bitmap loaded from a stream
					// needs that stream alive, and the stream is disposed next.
					using (var streamBitmap = new Bitmap(imageMemoryStream))
						bitmap = new Bitmap(streamBitmap);
					imageMemoryStream.Dispose();
				}
				else if (sendPost.Length >= packetLength24Bit)
				{
					// The array is pinned, not copied, so the bitmap reads the managed buffer
					// directly until the pin is freed below.
					pinnedPacket = GCHandle.Alloc(sendPost, GCHandleType.Pinned);
					bitmap = new Bitmap(640, 480, 640 * 3, PixelFormat.Format24bppRgb, pinnedPacket.AddrOfPinnedObject());
				}
				else if (sendPost.Length >= packetLengthGray)
				{
					// The 480-wide, 640-high image is filled row by row. Each gray byte is written
					// to B, G and R, using the stride that LockBits reports.
					bitmap = new Bitmap(480, 640, PixelFormat.Format24bppRgb);
					var rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
					var bmpdata = bitmap.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
					int stride = bmpdata.Stride;
					unsafe
					{
						byte* dest2Ptr = (byte*)bmpdata.Scan0.ToPointer();
						int index = 0;
						for (int i = 0; i < 640; i++)
						{
							for (int j = 0; j < 480; j++)
							{
								dest2Ptr[j * 3 + i * stride] = sendPost[index];	//B							
								dest2Ptr[j * 3 + i * stride + 1] = sendPost[index];	//G	
								dest2Ptr[j * 3 + i * stride + 2] = sendPost[index++];	//R	
							}
						}
					}
					bitmap.UnlockBits(bmpdata);
				}

				// disposal and cleanup
				if (ReceivedImage != null)
					ReceivedImage(bitmap, new EventArgs());

				if (bitmap != null)
					bitmap.Dispose();
				if (unmanagedPointer != IntPtr.Zero)
					Marshal.FreeHGlobal(unmanagedPointer);
				if (pinnedPacket.IsAllocated)
					pinnedPacket.Free();
			}
		}

		/// <summary>
		/// Skips the download when a cached file exists unless force is set, and writes only
		/// replies that are PNG. The page is looked up again after the await because the queue may
		/// have been rebuilt in the meantime.
		/// </summary>
		internal async Task GetThumbnailAsync(PageId pageId, int thumbSize, bool force)
		{
			Page page = PrintQueue.FindPage(pageId);
			if (page == null)
				return;
			string filename = page.ThumbFileName(thumbSize);
			if (!force && File.Exists(filename))
				return;
			string query = "Thumbnail&size=" + thumbSize + (force ? "&force=true" : "") + "&" + pageId.ToUrlString();
			byte[] thumbnailBytes = await thumbnailsDownloader.AddMsgDataAsync(query);
			if (!ImageHelper.IsPNG(thumbnailBytes))
				return;
			File.WriteAllBytes(filename, thumbnailBytes);
			cu.Trace("Thumbnail " + thumbSize + ", " + thumbnailBytes.Length + " bytes");
			Page updatedPage = PrintQueue.FindPage(pageId);
			if (updatedPage != null)
				updatedPage.NotifyPropertiesChanged(new[] { "Thumbnail32", "Thumbnail128" });
		}

		#region Send Only

		/// <summary>
		/// Queued on commandsSender with no callbacks, so failures and replies are not reported to
		/// the caller.
		/// </summary>
		public void SendCmdNoReply(string cmd)
		{
			commandsSender.AddMsgString(cmd, null, null);
		}

		private void GetInfo(string cmd, Action<List<KVS>> act)
		{
			infoGetter.AddMsgString(cmd, (reply) =>
			{
				act(StringToKvsList(reply));
			}, null);
		}

		/// <summary>
		/// Wraps the callback form. The task completes only when infoGetter invokes the callback.
		/// </summary>
		private Task<List<KVS>> GetInfoAsync(string cmd)
		{
			var tcs = new TaskCompletionSource<List<KVS>>();
			GetInfo(cmd, listKvsResult => tcs.TrySetResult(listKvsResult));
			return tcs.Task;
		}

		internal void SendParentSignalNoReply(Imported.PARENTSIGNALS signal)
		{
			SendCmdNoReply("SendParentSignal&signal=" + (int)signal);
		}

		internal void SendVmSignalNoReply(Imported.VMSIGNALS signal)
		{
			SendCmdNoReply("SendVmSignal&signal=" + (int)signal);
		}

		internal void SendLensZCalNoReply()
		{
			SendCmdNoReply("LensZCalibrate");
		}

		internal void SendTableZCalNoReply()
		{
			SendCmdNoReply("TableZCalibrate");
		}

		internal void SendRotaryZCalNoReply()
		{
			SendCmdNoReply("RotaryZCalibrate");
		}

		void SendJobOpNoReply(PageId pageId, string op)
		{
			SendCmdNoReply("JobOp&" + pageId.ToUrlString() + "&op=" + op);
		}

		internal void StartJob(PageId pageId)
		{
			SendJobOpNoReply(pageId, "start");
		}

		/// <summary>
		/// Adds up to three laserIdN parameters, skipping any index that is 0 or out of range. For
		/// example, indexes 2, 0 and 5 with four lasers add only laserId1 = lasers[2].ID. The whole
		/// query is passed as the op value.
		/// </summary>
		internal void EstimatePage(PageId pageId)
		{
			var job = PrintQueue.FindPage(pageId);
			var modelInfo = job.Job.ModelInfo;
			string query = "estimate&param=addToQueue";
			Action<int, int> addLaserIdToQueryString = (laserIndex, i) =>
			{
				if (laserIndex > 0 && !modelInfo.AllPossibleLasers.IsNullOrEmpty() && laserIndex < modelInfo.AllPossibleLasers.Count)
					query += "&laserId" + i + "=" + modelInfo.AllPossibleLasers[laserIndex].ID;
			};
			addLaserIdToQueryString(job.Job.EstimatorLaserIndex1, 1);
			addLaserIdToQueryString(job.Job.EstimatorLaserIndex2, 2);
			addLaserIdToQueryString(job.Job.EstimatorLaserIndex3, 3);
			SendJobOpNoReply(pageId, query);
		}

		internal void CancelEstimate(PageId pageId)
		{
			SendJobOpNoReply(pageId, "estimate&param=cancel");
		}

		private void RequestJobParamsFromServerDelayed(uint jobId)
		{
			jobIdsToGetParamsFromServer.Add(jobId);
		}

		/// <summary>
		/// Returns true when there is nothing to retry (job gone or dummy). Returns false for a
		/// missing or zero Id in the reply, so the idle handler queues the job again. The reply is
		/// matched by its own Id because the queue may have changed during the await.
		/// </summary>
		private async Task<bool> GetJobParamsAsync(uint jobId)
		{
			var job = PrintQueue.Jobs.FirstOrDefault(jb => jb.Id == jobId);
			if (job == null || job.IsDummyJob)
			{
				jobIdsToGetParamsFromServer.Remove(jobId);
				return true;
			}
			jobIdsToGetParamsFromServer.Remove(jobId);
			var s = await infoGetter.AddMsgStringAsync("JobInfo&JobId=" + Job.IdToString(jobId) + "&Page=" + job.SelectedPageIndex);
			
			KVS paramKVs = Utils.GetKVSReply(s);
			if (paramKVs == null)
				return false;
			uint jobIdRet = paramKVs.GetHex("Id");
			if (jobIdRet == 0)
				return false;
			Job thisJob = PrintQueue.Jobs.FirstOrDefault(jb => jb.Id == jobIdRet);
			if (thisJob == null)
				return false;
			thisJob.Params = paramKVs;
			return true;
		}
		
		internal void Pause()
		{
			SendCmdNoReply("Pause");
		}

		internal void SendFiducialErrorNoReply()
		{
			SendCmdNoReply("FiducialError");
		}

		/// <summary>
		/// The selected job's parameters are refreshed before Resume is sent.
		/// </summary>
		internal async Task SendResumeNoReplyAsync()
		{
			await GetJobParamsAsync(PrintQueue.SelectedJob.Id);
			SendCmdNoReply("Resume");
		}

		public void SendRegistrationNoReply()
		{
			var m_RegistrationKVS = RegistrationKVS;
			string strRegistrationKVSToJSON = m_RegistrationKVS.ToJSON();
			
			commandsSender.AddPostMsgData("Registration", System.Text.Encoding.UTF8.GetBytes(strRegistrationKVSToJSON), null, null);
		}

		internal void SendTestRegistrationNoReply(int row, int col)
		{
			SendCmdNoReply("TestRegistration&row=" + row.ToInvariantString() + "&col=" + col.ToInvariantString());
		}

		internal void SendStopTestRegistrationNoReply()
		{
			SendCmdNoReply("StopTestReg");
		}	

		internal async Task TestRegistrationAsync(int row, int col)
		{
			// The waiter is registered before the command goes out, so a completion signal that
			// arrives quickly is not missed. The Goto and Move helpers below follow the same
			// order.
			var completion = signalMonitor.WaitForSignal("TestRegistrationComplete");
			SendTestRegistrationNoReply(row,col);
			await completion;
		}

		internal async Task StopTestRegistrationAsync()
		{
			var completion = signalMonitor.WaitForSignal("TestRegistrationComplete");
			SendStopTestRegistrationNoReply();
			await completion;
		}

		internal void SendRegenerateQueueNoReply()
		{
			SendCmdNoReply("RegenerateQueue");
		}

		/// <summary>
		/// Produces "id1,id2," with a trailing comma, as UTF-8 bytes.
		/// </summary>
		static byte[] EncodeJobIds(IEnumerable<Job> jobs)
		{
			var s = new StringBuilder();
			foreach (var job in jobs)
				s.Append(job.IdString + ",");
			return System.Text.Encoding.UTF8.GetBytes(s.ToString());
		}

		internal void Delete(IEnumerable<Job> jobsToDelete)
		{
			commandsSender.AddPostMsgData("DeleteJobs", EncodeJobIds(jobsToDelete), null, null);
		}

		internal async Task<bool> StartCameraAsync()
		{
			var cameraStarted = Utils.GetKVSReply(await infoGetter.AddMsgStringAsync("StartCamera"));
			CameraRunning = cameraStarted != null && cameraStarted.GetBool("CameraStarted");
			return CameraRunning;
		}

		internal async Task SetPermanentAsync(IEnumerable<Job> jobsToSet, bool permanent)
		{
            await commandsSender.AddPostMsgDataAsync("SetJobsPermanent&permanence=" + (permanent ? 1 : 0), EncodeJobIds(jobsToSet));
        }

		internal async Task MoveJobsAsync(IEnumerable<Job> jobsToMove, int insertPosition)
		{
            await commandsSender.AddPostMsgDataAsync("MoveJobs&position=" + insertPosition, EncodeJobIds(jobsToMove));
        }

		async Task GetSystemSettingsAsync()
		{
			var systemSettings = Utils.GetKVSReply(await infoGetter.AddMsgStringAsync("GetSystemSettings"));
			if (systemSettings == null)
				return;

			// The local metric flag is saved and put back, so server settings never override it.
			var metric = SystemSettings.Metric;
			this.SystemSettings.FromKVS(systemSettings);
			this.SystemSettings.Metric = metric;
			this.SystemSettings.ReceivedSettingsFromServer = true;
		}

		void SetSystemSettings()
		{
			KVS kvs = new KVS();
			SystemSettings.ToKVS(kvs);
            // Nothing is sent when ToKVS produces no entries.
            if (kvs.Any())
			    commandsSender.AddPostMsgString("SetSystemSettings", System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(kvs)), null, null);
		}

		void SetJobParams(IEnumerable<KVS> jobParams)
		{
			commandsSender.AddPostMsgData("SetJobInfo", System.Text.Encoding.UTF8.GetBytes(KVS.ToJSON(jobParams)), null, null);
		}

		private void GetMachineInfo(string query, Action<KVS> act)
		{
			query += "&" + GetDisplayedPageIdUrlString();
			infoGetter.AddMsgString(query, (reply) =>
			{
				KVS kvs = Utils.GetKVSReply(reply);
				if (kvs == null)
					return;
				act(kvs);
			}, null);
		}

		/// <summary>
		/// Unlike GetMachineInfo, an unparsable reply completes the task with an empty KVS, so
		/// awaiting callers always resume.
		/// </summary>
		private Task<KVS> GetMachineInfoAsync(string query)
		{
			var tcs = new TaskCompletionSource<KVS>();
			query += "&" + GetDisplayedPageIdUrlString();
			infoGetter.AddMsgString(query, (reply) =>
			{
				tcs.TrySetResult(Utils.GetKVSReply(reply) ?? new KVS());
			}, null);
			return tcs.Task;
		}

		private async Task GetMachineStateAsync()
		{
			var getMachineStateInfo = await GetMachineInfoAsync("GetMachineState");
			ConnectedMachine.SetInfo(getMachineStateInfo);
		}

		private async Task GetServerInfoAsync()
		{
			const string keyIsService = "IsService";
			var getServerInfo = await GetMachineInfoAsync("GetServerInfo");
			// Shown to the user as system info, minus the IsService entry.
			SystemInfo = new ObservableDictionary<string, string>(getServerInfo);
			if (SystemInfo.ContainsKey(keyIsService))
				SystemInfo.Remove(keyIsService);
		}

		private async Task GetMachinePositionsAsync()
		{
			var getMachinePositionInfo = await GetMachineInfoAsync("GetMachinePositions");
			ConnectedMachine.SetPositions(getMachinePositionInfo);
		}

		private async Task GetFullMachineStateAsync()
		{
			KVS kvs = await GetMachineInfoAsync("GetFullMachineState");
			await ConnectedMachine.SetFullInfoAsync(kvs);
		}

		internal void SendEnableZProtectionNoReply()
		{
			SendCmdNoReply("EnableZProtection");
		}

		internal void SendDisableZProtectionNoReply()
		{
			SendCmdNoReply("DisableZProtection");
		}

		internal void SendGotoZNoReply(double zInches)
		{
			// Inches are sent as rounded thousandths, e.g. 0.1234 becomes 123.
			SendCmdNoReply("GotoZ?Z=" + (int)Math.Round(zInches * 1000));
		}

		internal void SendCalibrateCamera(int index, Action<string> finished)
		{
			string cmd = "CalibrateCamera?INDEX=" + index;
			commandsSender.AddMsgString(cmd, finished, null);
		}

		internal Task<string> SendCalibrateCameraAsync(int index)
		{
			var tcs = new TaskCompletionSource<string>();
			SendCalibrateCamera(index, stringResult => tcs.TrySetResult(stringResult));
			return tcs.Task;
		}

		internal void SendCalibratePixMil(int index, Action<string> finished)
		{
			string cmd = "CalibratePixMil?INDEX=" + index;
			commandsSender.AddMsgString(cmd, finished, null);
		}

		internal Task<string> SendCalibratePixMilAsync(int index)
		{
			var tcs = new TaskCompletionSource<string>();
			SendCalibratePixMil(index, stringResult => tcs.TrySetResult(stringResult));
			return tcs.Task;
		}

		internal void SendFireLaserNoReply()
		{
			SendCmdNoReply("FireLaser");
		}

		internal async Task FireLaserAsync()
		{
			// Completes when the server sends the signal named here, which must match that name
			// exactly.
			var completion = signalMonitor.WaitForSignal("FireBeltaVelplete");
			SendFireLaserNoReply();
			await completion;
		}

		internal void SendLaserDiodeNoReply(int laser, string state)
		{
			SendCmdNoReply("LaserDiode?laser=" + laser + "&state=" + state);
		}

		private async Task GetEngravingProgressAsync()
		{
			KVS kvs = await GetMachineInfoAsync("GetEngravingProgress");
			ConnectedMachine.SetEngravingProgress(kvs);
		}

		internal void SendSubscribeToLogMessagesNoReply()
		{
			// The log is cleared before subscribing, so the view shows only messages from the new
			// period.
			Log.Clear();
			SendCmdNoReply("SubscribeToLogMessages&TimePeriod=" + VM.GlobalSettings.LogTimePeriod);
		}
		#endregion

		#endregion

		/// <summary>
		/// Removes at most one leading and one trailing quote, then wraps the result. For example,
		/// C:\a b and "C:\a b" both become "C:\a b".
		/// </summary>
		static string InQuotes(string s)
		{
			if (s.StartsWith("\""))
				s = s.Substring(1);
			if (s.EndsWith("\""))
				s = s.Substring(0, s.Length - 1);
			return "\"" + s + "\"";
		}

		/// <summary>
		/// Completes from the Exited event, which EnableRaisingEvents turns on, and disposes the
		/// process there. Execute below blocks the caller until exit.
		/// </summary>
		static Task<Imported.enPelvebexLauncherErrorCodes> ExecuteAsync(string path, string args, string workdir)
		{
			var tcs = new TaskCompletionSource<Imported.enPelvebexLauncherErrorCodes>();
			var process = new Process();
			process.StartInfo.FileName = InQuotes(path);
			process.StartInfo.Arguments = args;
			process.StartInfo.WorkingDirectory = InQuotes(workdir);
			process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			process.EnableRaisingEvents = true;
			process.Exited += (sender, processArgs) =>
			{
				tcs.SetResult((Imported.enPelvebexLauncherErrorCodes)process.ExitCode);
				process.Dispose();
			};
			process.Start();
			return tcs.Task;
		}

		static Imported.enPelvebexLauncherErrorCodes Execute(string path, string args, string workdir)
		{
			var process = new Process
			{
				StartInfo =
				{
					FileName = InQuotes(path),
					Arguments = args,
					WorkingDirectory = InQuotes(workdir),
					WindowStyle = ProcessWindowStyle.Hidden
				}
			};
			process.Start();
			process.WaitForExit();
			return (Imported.enPelvebexLauncherErrorCodes)process.ExitCode;
		}

		/// <summary>
		/// Saves the metric and queues Logout without waiting for it. After stopping the timer and
		/// the idle hook, it shuts down the interfaces in three passes (clear and cancel, request
		/// stop, dispose), each pass finishing for every interface before the next begins.
		/// </summary>
		public void Dispose()
		{
			ucpInfo.SaveMetric(SystemSettings.Metric);
			if (commandsSender != null && commandsSender.Running)
				commandsSender.AddMsgString("Logout", (string s) => { }, null);        // don't want to wait
			if (signalsTimer != null)
				signalsTimer.Stop();
			dispatcher.Hooks.DispatcherInactive -= OnHooksOnDispatcherInactive;
			foreach (var iface in interfaces)
			{
				iface.ClearQueue();
				iface.CancelAsync();
			}
			foreach (var iface in interfaces)
				iface.RequestStop();
			foreach (var iface in interfaces)
				iface.Dispose();
		}

		/// <summary>
		/// Runs whenever the dispatcher goes idle, but does work only when at least 20 ms have
		/// passed since the last pass. Locally dirty job parameters are sent first. Queued server
		/// fetches run only on a pass with nothing to send.
		/// </summary>
		async void OnHooksOnDispatcherInactive(object sender, EventArgs args)
		{
			if (sinceLastIdleProcessing.ElapsedMilliseconds < 20)
				return;

			if (!IsConnected)
			{
				UIVM.WaitText = transtext["Connecting to"] + " " + ServerHost + "...";
			}

			PreviewVM.RecomputePreviewURIIfNeeded();

			sinceLastIdleProcessing.Restart();
			PreviewVM.UpdateDuplicationIfChanged();

			Dictionary<uint, KVS> changedJobParams;
			if (PrintQueue.CheckAndResetDirty(out changedJobParams))
			{
				foreach (var pair in changedJobParams)
				{
					// Each changed entry gets its job's Id so the server can match it, and the job
					// records which version was sent.
					pair.Value["Id"] = Job.IdToString(pair.Key);
					var job = PrintQueue.FindJob(pair.Key);
					if(job!=null)
						job.UpdateSentVersion();
				}
				SetJobParams(changedJobParams.Values);
			}
			else if (jobIdsToGetParamsFromServer.Count() > 0)
			{
				// Pending IDs are removed before the awaits, so requests added during the fetches
				// are kept. Each failed fetch is queued again.
				var pendingJobIds = jobIdsToGetParamsFromServer.ToArray();
				foreach (var ja in pendingJobIds)
					jobIdsToGetParamsFromServer.Remove(ja);
				
				foreach (var jobId in pendingJobIds)
				{
					if (!await GetJobParamsAsync(jobId))
						jobIdsToGetParamsFromServer.Add(jobId);
				}
			}


			// Only edits made in this client mark settings dirty. Settings received from the
			// server are applied without being sent back.
			if (SystemSettings.CheckAndResetDirty())		// user changed stuff on the Control GUI
				SetSystemSettings();

			if (Log.ShouldResubscribe)
			{
				Log.ShouldResubscribe = false;
				SendSubscribeToLogMessagesNoReply();
			}
            if (LoginVM.CheckAndResetDirty())
                SetUsers();
			App.GlobalSettings.SaveIfNeeded();
		}

		/// <summary>
		/// The server's protocol version must equal 8, or the client stops after showing an error.
		/// A cached login is replayed. Otherwise a blank login is tried: Admin access marks the
		/// client as local and loads data, and any other level opens the login dialog.
		/// </summary>
		async void OnReconnected()
		{
			const int clientProtocolVersion = 8;
			if (App.IsInDesignMode)
				return;
			if (!infoGetter.Running)
				return;
			UIVM.WaitText = string.Empty;
			cu.Trace(transtext["Reconnecting to"] + " " + ServerHost);
			var protocolVersionList = await GetInfoAsync("GetProtocolVersion");
			UIVM.WaitText = string.Empty;
			if (protocolVersionList == null || !protocolVersionList.Any())
			{
				string msgNA = transtext["PELVEBEX Server not responding"];
				if (cu.IsDebug())
					msgNA += ", please check \"-newqueue\" mode";
				PELVEBEXMessageBox.ShowUserError(transtext["Connection error"], msgNA);
				return;
			}
			int i = protocolVersionList[0].GetInt("ProtocolVersion");
			LoginVM.OperatedBy = protocolVersionList[0].GetString("OperatedBy");
			if (i != clientProtocolVersion)
			{
				string msgVersionMismatch = string.Format(transtext["PELVEBEX Server version {0} incompatible with client version {1}"], i, clientProtocolVersion);
				PELVEBEXMessageBox.ShowUserError(transtext["Connection error"], msgVersionMismatch);
				return;
			}
			// Reset so OnPageChanged will not store a selection until the job list has been
			// reloaded.
			jobsReceived = false;
			if (LoginVM.CurrentUser.IsLoggedIn())
			{
				await LoginAsync(LoginVM.CurrentUser.Username, LoginVM.CurrentUser.PasswordHash);
				OnLoggedIn();
			}
			else
			{
				// we don't have a cached username, so assume we're running on the same machine...
				var level = await LoginAsync("", "");
				IsLocal = level == Imported.AccessLevels.Admin;
				if (IsLocal)
				{
					Verify2017ServicePackInstalled();
					OnLoggedIn();
				}
				else
					ModalDialogBox.ShowDialog(new LoginDialog(this, OnLoggedIn));
			}
		}

		async void OnLoggedIn()
		{
			await ReadAllInitialData();
		}

		async Task OnServerInitialized()
		{
			await ReadAllInitialData();
		}

		/// <summary>
		/// The job list is loaded first because the later machine queries add the displayed page
		/// id, which needs a selected job.
		/// </summary>
		async Task ReadAllInitialData()
		{
			await GetJobListAsync(null);
			GetUsers();
			await GetMachineStateAsync();
			await GetServerInfoAsync();
			await GetMachinePositionsAsync();
			await GetSystemSettingsAsync();
			await GetSignalsAsync();
			await GetCalibrationAsync();
			await RequestCameraRegistrationScoreAsync();
			if (UIVM.IsLogDialogUp)
				SendSubscribeToLogMessagesNoReply();
		}

		internal void Verify2017ServicePackInstalled()
		{
			WarnIfNotInstalled("Visual Studio 2017 Redistributable 32-bit",
				@"SOFTWARE\Microsoft\DevDiv\vc\Servicing\14.0\RuntimeMinimum", "Version", "14.10");
		}

		/// <summary>
		/// Warns when the key or value is missing or the version string sorts below minVersion. The
		/// comparison is string-based, so "14.16" passes against "14.10". A missing value is null,
		/// which sorts below any string.
		/// </summary>
		internal void WarnIfNotInstalled(string name, string key, string value, string minVersion)
		{
			var registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key);
			if (registryKey != null && String.Compare((string)registryKey.GetValue(value), minVersion) >= 0)
				return;
			PELVEBEXMessageBox.Show(name + " service pack not installed");
		}

		internal void Export(Job job)
		{
			// The extension is forced to .emf. The .json is fetched only after the .emf has been
			// written, and the wait text is cleared only then.
			var dlg = new SaveFileDialog
			{
				Filter = transtext["Job Files|*.emf"],
				AddExtension = true,
				OverwritePrompt = false,
				CreatePrompt = false,
				FileName = job.Name,
			};
			if (dlg.ShowDialog() != true)
				return;
			dlg.FileName = Path.ChangeExtension(dlg.FileName, ".emf");
					
			UIVM.WaitText = transtext["Exporting..."];
			string prefix = "GetJobFile&JobId=" + job.IdString + "&filetype=";
			infoGetter.AddMsgData(prefix + "emf", (byte[] emfReply) =>
			{
				File.WriteAllBytes(dlg.FileName, emfReply);
				infoGetter.AddMsgData(prefix + "json", (byte[] datReply) =>
				{
					UIVM.WaitText = string.Empty;
					File.WriteAllBytes(Path.ChangeExtension(dlg.FileName, ".json"), datReply);
				}, null);
			}, null);
		}

		/// <summary>
		/// Only one editor can run per process, enforced by the static LPS lock. The job's print
		/// parameters are written to a named memory-mapped file for UILauncher.exe. An early return
		/// from a failed lock leaves EditingSettings and the lock unchanged.
		/// </summary>
		internal async Task EditSettingsAsync(Job job)
		{
			var kvs = await commandsSender.AddMsgDataAsync("PrintParams&JobId=" + job.IdString);
			if (kvs.IsNullOrEmpty())
				return;
			var errorsFilePath = string.Empty;
			const string strMapName = "ULSGUI_settings";
			if (!LockLps())
				return;

			// Sizes are in characters and the map is twice as many bytes, because chars are
			// written as UTF-16. For example, 949 bytes of parameters give memMapLen 2000, a total
			// of 2011 and a 4022-byte map. The 11 covers two NULs, eight hex digits and a space.
			int memMapLen = (kvs.Length + 1) + 1050;
			int totalMemMapLen = 11 + memMapLen;
			MemoryMappedFile jobDataFile = null;
			try
			{
				EditingSettings = true;
				var jsonString = System.Text.Encoding.UTF8.GetString(kvs);
				/* setup param struct for mapped file
				   [x][x][hex length]_[data]
				*/
				jobDataFile = MemoryMappedFile.CreateOrOpen(strMapName, (totalMemMapLen * 2), MemoryMappedFileAccess.ReadWrite);
				using (MemoryMappedViewAccessor memMapViewAccessor = jobDataFile.CreateViewAccessor())
				{
					// The label is memMapLen*2 in eight hex digits, e.g. 2000 gives 00000FA0.
					var memMapLenLbl = TextUtilities.ToBytes(String.Format("{0:X8}", (memMapLen * 2)));
					char[] dataContent = (Convert.ToChar(0) + "" + Convert.ToChar(0) + "" + System.Text.Encoding.UTF8.GetString(memMapLenLbl) + " " + jsonString + Convert.ToChar(0).ToString()).ToCharArray();
					memMapViewAccessor.WriteArray(0, dataContent, 0, dataContent.Length);
				}

				string launchArgument = new WindowInteropHelper(Application.Current.MainWindow).Handle.ToInt64().ToInvariantString();
				string strLaunchFileDir = AppDomain.CurrentDomain.BaseDirectory;
				string uiLauncherPath = "@@@@@@@@@@bogus filename@@@@@@@";
				string uiLauncherFilename = "UILauncher.exe";
				if (!SystemSettings.HtmlGUI)
				{
					uiLauncherPath = strLaunchFileDir;
					uiLauncherPath += uiLauncherFilename;
				}
				// With HtmlGUI set, uiLauncherPath keeps its preset text, so the search goes to
				// the Program Files ulsdb folder unless a file by that name exists.
				if (!File.Exists(uiLauncherPath))
				{
					if (8 == IntPtr.Size
						|| (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
					{
						strLaunchFileDir = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
					}
					else
					{
						strLaunchFileDir = Environment.GetEnvironmentVariable("ProgramFiles");
					}
					strLaunchFileDir += "\\ulsdb\\";
				}

				errorsFilePath = Path.Combine(MainWindowVM.PerUserDataFolder, "err" + job.IdString + ".tmp");
				bool bHtml = SystemSettings.HtmlGUI;
				string parms = "html=" + (bHtml ? "true" : "false") + "\thwnd=" + launchArgument + "\terrorsfile=" + errorsFilePath + "\tmetric=" + (SystemSettings.Metric ? "true" : "false") + "\tjobid=" + job.IdString;

				string laserIds;
				// A model or laser IDs found in the parameters JSON are used. With no IDs, a fresh
				// UcpInfo supplies them for ServerHost.
				int modelType = ParseEngraverConfig(jsonString, out laserIds);
				if (modelType > 0)
				{
					parms += "\tmodel=" + modelType.ToString();
				}
				if (laserIds.Length > 0)
				{
					parms += "\tlaserids=" + laserIds;
				}
				else
				{
					int dummyCode;
					var localUcpInfo = new UcpInfo();
					parms += "\tlaserids=" + localUcpInfo.GetLaserSettings(out dummyCode, ServerHost);
				}

				EditingSettings = true;
				var exitCode = (int)await ExecuteAsync(Path.Combine(strLaunchFileDir, "UILauncher.exe"), parms, strLaunchFileDir);
				// An exit code of 0 is treated as a failed start and only printed. 1 means
				// success. 2 and 10007 end quietly. Any other code is shown with its low 24 bits,
				// e.g. 0x01000005 is shown as 5.
				if (exitCode != 0)
				{
					string[] errors = Array.Empty<string>();
					try
					{
						if (File.Exists(errorsFilePath))
							errors = File.ReadAllLines(errorsFilePath);
					}
					catch { }
					if (exitCode == 1)	// success case
					{
						// After a successful edit with the non-HTML editor, the result is read
						// back from the mapped file. The first 16 bytes are a UTF-16 hex length,
						// followed by that many bytes plus 2 of UTF-16 text, which are posted as
						// SetPrintParams.
						if (!bHtml)
						{
							/* scrape the results of the edit box to write to db later */
							jobDataFile = MemoryMappedFile.OpenExisting(strMapName);
							using (MemoryMappedViewStream stm = jobDataFile.CreateViewStream())
							using (BinaryReader reader = new BinaryReader(stm))
							{
								// read the prepended length label to get original ex-UI-string size
								byte[] baLengthLbl = reader.ReadBytes(16);
								UnicodeEncoding uc = new UnicodeEncoding();
								string strLengthLbl = uc.GetString(baLengthLbl);
								int strLength = 0;
								try
								{
									strLength = Convert.ToInt32(strLengthLbl, 16);
								}
								catch
								{
									Console.WriteLine("bad length format!");
								}
								if (strLength > 0)
								{
									byte[] baEditBuffer = reader.ReadBytes(strLength + 2);
									string strEditBuffer = "";
									strEditBuffer = uc.GetString(baEditBuffer);
									commandsSender.AddPostMsgData("SetPrintParams&JobId=" + Job.IdToString(job.Id), System.Text.Encoding.UTF8.GetBytes(strEditBuffer),
                                        bytes => { }, null);
								}
							}
						}
					}
					else if (exitCode != 2 && exitCode != 10007)	// fails
					{
						string errorString = transtext["Settings editor error"] + " " + (exitCode & 0xFFFFFF) + "\n" + errors.Aggregate(string.Empty, (t1, t2) => t1 + "\n" + t2);
						throw new UserException(errorString);
					}
				}
				else
				{
					Console.WriteLine("Startup of UILauncher failed!");
				}
			}
			catch (Exception x)
			{
				PELVEBEXMessageBox.ShowUserError(transtext["Editing Job Settings"], x.Message);
			}
			finally
			{
				if (File.Exists(errorsFilePath))
					File.Delete(errorsFilePath);
				if (jobDataFile != null)
					jobDataFile.Dispose();
			}
			// Runs after the finally block, so the gear toggle, editing flag and lock are reset on
			// every path past the lock.
			UIVM.GearSelectChecked = false;
			EditingSettings = false;
			UnlockLps();
		}

		static readonly Brush connectedBrush = Brushes.White;

		static readonly Brush disconnectedBrush = new SolidColorBrush(Color.FromRgb(119, 119, 119));

		/// <summary>
		/// Scans the text rather than parsing JSON. Splitting on commas separates "Wattage" and
		/// "Mode" into separate pieces. For example, [{"Wattage":50,"Mode":1}] becomes the ID
		/// (50-20)/10 = 3. Mode 0 uses the wattage itself, mode 2 uses wattage+1, and 200 W maps to
		/// 9.
		/// </summary>
		private int ParseEngraverConfig(string jsonStr, out string laserIds)
		{
			int nModelType = 0;
			string retStr = GetJsonValue(jsonStr, "\"ModelType\":", ',');
			if (retStr.Length > 0)
			{
				int.TryParse(retStr, out nModelType);
			}

			retStr = GetJsonValue(jsonStr, "\"Lasers\":", ']');
			if (retStr.Length > 0)
			{
				string laserIDs = "";
				string[] lasers = retStr.Split(',');
				int nWattage = 0;
				foreach (string str in lasers)
				{
					int ID = 0;
					// The wattage carries over to the next piece until a Mode is seen, then resets
					// to 0. Every piece without Wattage adds an ID, and a piece with neither key
					// adds 0.
					string temp = GetJsonValue(str, "\"Wattage\":", '}');
					if (temp.Length > 0)
					{
						int.TryParse(temp, out nWattage);
					}
					else
					{
						temp = GetJsonValue(str, "\"Mode\":", '}');
						if (temp.Length > 0)
						{
							int nMode = 0;
							int.TryParse(temp, out nMode);
							if (nMode == 0)
								ID = nWattage;
							else if (nMode == 2)
								ID = nWattage + 1;
							else if (nWattage >= 30 && nWattage <= 100)
								ID = (nWattage - 20) / 10;
							else if (nWattage == 200)
								ID = 9;
							nWattage = 0;
						}
						if (laserIDs.Length > 0)
						{
							laserIDs += ",";
						}
						laserIDs += ID.ToString();
					}
				}
				laserIds = laserIDs;
			}
			else
			{
				laserIds = "";
			}

			return nModelType;
		}

		/// <summary>
		/// Returns the text after the first occurrence of param, up to term or the end of the
		/// string. Returns "" when param is not present.
		/// </summary>
		private string GetJsonValue(string jsonStr, string param, char term)
		{
			string retString = "";
			var index = 0;
			int length = jsonStr.Length;
			index = jsonStr.IndexOf(param);
			if (index >= 0)
			{
				index += param.Length;
				var sb = new StringBuilder();
				while(index < length)
				{
					char c = jsonStr[index++];
					if (c == term)
						break;
					sb.Append(c);
				}
				retString = sb.ToString();
			}
			return retString;
		}

		void ShowReplyErrors(string title, KVS kvs)
		{
			u.TrySilent(title, () =>
			{
				var messages = new StringBuilder();
				// Reads keys error0 through error(Count-1) and puts each on its own line of the
				// message.
				for (int i = 0; i < kvs.Count; ++i)
				{
					string error = kvs.GetString("error" + i.ToInvariantString());
					messages.Append(error + "\n");
				}
				PELVEBEXMessageBox.ShowUserError(title, messages.ToString());
			});
		}

		internal void GetEstimationProgress(PageId pageId)
		{
			u.TrySilent("Estimation", () =>
			{
				infoGetter.AddMsgString("JobOp&" + pageId.ToUrlString() + "&op=estimate&param=getProgress", reply =>
				{
					KVS kvSs = Utils.GetKVSReply(reply);
					if (kvSs == null)
						return;
					Page page = PrintQueue.FindPage(pageId);
					if (page == null)
						return;
					page.SetEstimationInfo(kvSs);
				}
				, null);
			});
		}

		/// <summary>
		/// The server id comes from CommonApplicationData\ULSDAT\serverid.txt and is empty when
		/// that file cannot be read. The username is URL-escaped, the hash is sent as is, and the
		/// body carries the Windows user name. Access and hash are stored only above Denied. The
		/// callback receives 0 for an unparsable reply.
		/// </summary>
		void Login(string username, string passwordHash, Action<Imported.AccessLevels> callback)
		{
			var serverid = String.Empty;
			try
			{
				serverid = File.ReadAllText(
					Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "ULSDAT","serverid.txt"));
			}
			catch (Exception) { }

			u.TrySilent("Login", () =>
				commandsSender.AddPostMsgString("Login&username=" + Uri.EscapeDataString(username) + "&password=" + passwordHash + "&serverid=" + serverid, System.Text.Encoding.UTF8.GetBytes(Environment.UserName), reply =>
				{
					var kvs = Utils.GetKVSReply(reply);
					var level = (Imported.AccessLevels)(kvs == null ? 0 : kvs.GetInt("access"));
					if (level > Imported.AccessLevels.Denied)
					{
						LoginVM.CurrentUser.Access = level;
						LoginVM.CurrentUser.PasswordHash = passwordHash;
					}
						
					callback(level);
				}, null)
			);
		}

		internal Task<Imported.AccessLevels> LoginAsync(string username, string passwordHash)
		{
			var tcs = new TaskCompletionSource<Imported.AccessLevels>();
			Login(username, passwordHash, ealResult => tcs.TrySetResult(ealResult));
			return tcs.Task;
		}

		void GetUsers()
		{
			u.TrySilent("GetUsers", () =>
			{
				infoGetter.AddMsgString("GetUsers", (string reply) =>
				{
					LoginVM.FromKVS(StringToKvsList(reply));
				}
				, null);
			});
		}

		void SetUsers()
		{
			u.TrySilent("SetUsers", () =>
			{
				commandsSender.AddPostMsgData("SetUsers", System.Text.Encoding.UTF8.GetBytes(KVS.ToJSON(LoginVM.ToKVS())), (byte[] reply) =>
				{
				}, null);
			});
		}

		/// <summary>
		/// Static, so the lock covers all Server instances in the process. Access goes only through
		/// LockLps and UnlockLps under flagLock.
		/// </summary>
		static bool lpsInvoked = false;
		static object flagLock = new object();

		static bool LockLps()
		{
			bool retVal = false;
			lock (flagLock)
			{
				if (lpsInvoked == false)
				{
					lpsInvoked = true;
					retVal = true;
				}
			}
			return retVal;
		}

		static void UnlockLps()
		{
			lock (flagLock)
			{
				lpsInvoked = false;
			}
		}

		/// <summary>
		/// Skips Invalid models. A request with no callback is not queued if one already waiting on
		/// infoGetter starts with the same query. LASERID_NULL entries are dropped before the list
		/// is stored for the model.
		/// </summary>
		private void GetLasersForModel(Imported.Model modelId, Action<string> callback=null)
		{
			if (modelId == Imported.Model.Invalid)
				return;
			u.TrySilent("GetLasersForModel", () =>
			{
				string query = "GetLasersForModel&model=" + (int)modelId;
                // don't queue the same query more than once
				if (callback==null && infoGetter.Any(s => s.StartsWith(query)))
					return;
				infoGetter.AddMsgString(query, (string reply) =>
				{
					var kvsArr = StringToKvsList(reply);
					if (kvsArr.IsNullOrEmpty())
						return;
					var lasers = kvsArr.Select(kvs => new LaserInfo(kvs)).Where(info => info.ID != Imported.LaserId.LASERID_NULL).ToList();
					ModelInfo.SetLasers(modelId, lasers);
					if (callback != null)
						callback(reply);
				}, null);
			});
		}
		public Task<String> GetLasersForModelAsync(Imported.Model modelID)
		{
			var tcs = new TaskCompletionSource<String>();
			GetLasersForModel(modelID, stringResult => tcs.TrySetResult(stringResult));
			return tcs.Task;
		}

		/// <summary>
		/// For these wrappers an empty reply means the callback is not called, so the matching
		/// async task stays pending. GetVisionInfo and GetAeolusDiags pass an empty KVS instead.
		/// </summary>
		private void GetAlignmentData(string arg, Action<CommonCS.KVS> callback)
		{
			GetInfo("GetAlignmentData?type=" + arg, list =>
			{
				if (list.IsNullOrEmpty())
					return;
				callback(list[0]);
			});
		}

		private Task<CommonCS.KVS> GetAlignmentDataAsync(string arg)
		{
			var tcs = new TaskCompletionSource<CommonCS.KVS>();
			GetAlignmentData(arg, kvsResult => tcs.TrySetResult(kvsResult));
			return tcs.Task;
		}

		internal Task<CommonCS.KVS> GetAlignmentUserDataAsync()
		{
			return GetAlignmentDataAsync("user");
		}

		internal Task<CommonCS.KVS> GetAlignmentDefaultDataAsync()
		{
			return GetAlignmentDataAsync("default");
		}

		internal void SetAlignmentUserData(KVS kvs)
		{
			var b = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(kvs));
			commandsSender.AddPostMsgString("SetAlignmentUserData", b,
				null, null);
		}

		private void GetDeflectionData(string arg, Action<CommonCS.KVS> callback)
		{
			GetInfo("GetDeflectionData?type=" + arg, list =>
			{
				if (list.IsNullOrEmpty())
					return;
				callback(list[0]);
			});
		}

		private Task<CommonCS.KVS> GetDeflectionDataAsync(string arg)
		{
			var tcs = new TaskCompletionSource<CommonCS.KVS>();
			GetDeflectionData(arg, kvsResult => tcs.TrySetResult(kvsResult));
			return tcs.Task;
		}
		internal Task<CommonCS.KVS> GetDeflectionUserDataAsync()
		{
			return GetDeflectionDataAsync("user");
		}
		internal Task<CommonCS.KVS> GetDeflectionDefaultDataAsync()
		{
			return GetDeflectionDataAsync("default");
		}
		internal void SetDeflectionUserData(KVS kvs)
		{
			var b = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(kvs));
			commandsSender.AddPostMsgString("SetDeflectionUserData", b,
				null, null);
		}
		
		private void GetVisionInfo(Action<CommonCS.KVS> callback)
		{
			var str = "GetVisionInfo&" + GetDisplayedPageIdUrlString();
			GetInfo(str, list =>
			{
				// An empty KVS is substituted so that GetAndParseVisionInformation always resumes
				// and reads zero or default values.
				if (list.IsNullOrEmpty())
					callback(new KVS());
				else
					callback(list[0]);
			});
		}

		internal Task<CommonCS.KVS> GetVisionInfoAsync()
		{
			var tcs = new TaskCompletionSource<CommonCS.KVS>();
			GetVisionInfo(kvsResult => tcs.TrySetResult(kvsResult));
			return tcs.Task;
		}

		internal void SetVisionInfo(KVS kvs)
		{
			var b = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(kvs));
			commandsSender.AddPostMsgString("SetVisionInfo", b,
				null, null);
		}
		
		private void GetPixelRateInfo(Action<CommonCS.KVS> callback)
		{
			GetInfo("GetPixelRateInfo", list =>
			{
				if (list.IsNullOrEmpty())
					return;
				callback(list[0]);
			});
		}

		internal Task<CommonCS.KVS> GetPixelRateInfoAsync()
		{
			var tcs = new TaskCompletionSource<CommonCS.KVS>();
			GetPixelRateInfo(kvsResult => tcs.TrySetResult(kvsResult));
			return tcs.Task;
		}

		private void GetCalibrationPositionInfo(Action<CommonCS.KVS> callback)
		{
			GetInfo("GetCalibrationPositionInfo", list =>
			{
				if (list.IsNullOrEmpty())
					return;
				callback(list[0]);
			});
		}

		internal Task<CommonCS.KVS> GetCalibrationPositionAsync()
		{
			var tcs = new TaskCompletionSource<CommonCS.KVS>();
			GetCalibrationPositionInfo(kvsResult => tcs.TrySetResult(kvsResult));
			return tcs.Task;
		}

		private void GetLicenseData(Action<CommonCS.KVS> callback)
		{
			GetInfo("GetLicenseData", list =>
			{
				if (list.IsNullOrEmpty())
					return;
				callback(list[0]);
			});
		}

		internal Task<CommonCS.KVS> GetLicenseDataAsync()
		{
			var tcs = new TaskCompletionSource<CommonCS.KVS>();
			GetLicenseData(kvsResult => tcs.TrySetResult(kvsResult));
			return tcs.Task;
		}

		/// <summary>
		/// Uses its own HttpInterface with a no-op connection callback, so diagnostic traffic never
		/// changes IsConnected, and the interface is not in the list that Dispose shuts down. A
		/// 2,500,000-byte archive needs three 1 MiB requests at offsets 0, 1048576 and 2097152,
		/// each appended to the zip as it arrives.
		/// </summary>
		internal async Task GatherInfoAsync(string outputZipFile)
		{
			var zipGetter = new HttpInterface(dispatcher, b => { }, ServerHost, Constants.IPPortNumber, "zipGetter");
			var gatherReply = Utils.GetKVSReply(await zipGetter.AddMsgStringAsync("GatherInfo"));
			if (gatherReply == null)
				throw new UserException(transtext["Server did not respond"]);
			if(gatherReply.ContainsKey("Error"))
				throw new UserException(gatherReply["Error"]);
			const int chunkSize = 1024 * 1024;
			var number = gatherReply.GetString("number");
			var size = gatherReply.GetInt("size");

			for (int i = 0; i < size; i += chunkSize)
				zipGetter.AddMsgData("GetGatheredInfo&number=" + number + "&offset=" + i.ToInvariantString() + "&count=" + chunkSize.ToInvariantString(), bytes =>
				{
					u.TrySilent("Writing diagnostics zip", () =>
					{
						using (var zipStream = File.Open(outputZipFile, FileMode.Append, FileAccess.Write, FileShare.Read))
							cu.Write(zipStream, bytes);
					});					
				}
				, null);

			await zipGetter.AddMsgStringAsync("DisposeOfGatheredInfo&number=" + number);
			// The message box is shown through the dispatcher.
			await dispatcher.BeginInvoke(new Action(() =>
				PELVEBEXMessageBox.Show(transtext["Diagnostics ZIP created"])));
		}

		internal void SendWriteSerialNumberNoReply()
		{
			// Nothing is sent when the formatted edit equals the current serial.
			if (ConnectedMachine.SerialNumber == ConnectedMachine.EditedSerialNumber.Formatted)
			{
				return;
			}
			ConnectedMachine.EditedSerialNumber.StartWriting();
			SendCmdNoReply("WriteSerialNumber&serial=" + ConnectedMachine.EditedSerialNumber.Raw);
		}

		internal void SendWriteModelNoReply()
		{
			if (ConnectedMachine.ModelId == ConnectedMachine.EditedModel.SelectedModel)
			{
				return;
			}
			// The model is written only after a Yes, and nothing is sent when it is unchanged.
			PELVEBEXMessageBox.AskYesNo(VM.transtext["Writing incorrect model number can make a machine unusable. are you sure?"], b =>
			{
				if (!b) return;
				ConnectedMachine.EditedModel.StartWriting();
				SendCmdNoReply("WriteModel&model=" + ((int)(ConnectedMachine.EditedModel.SelectedModel)).ToInvariantString());
			});
		}

		public void SendSetPixelClockRateNoReply(int rate)
		{
			// Zero or negative rates are ignored.
			if (rate > 0)
			{
				SendCmdNoReply("SetPixelClockRate&rate=" + rate.ToInvariantString());
			}
		}

		private void GetDatFile(string idString, Action<string> action)
		{
			string url = "GetJobFile&JobId=" + idString + "&filetype=dat";
			infoGetter.AddMsgData(url, (byte[] datReply) =>
			{
				string datContent = System.Text.Encoding.UTF8.GetString(datReply, 0, datReply.Length);
				action(datContent);
			}, null);
		}
		
		public Task<string> GetDatFileAsync(string idString)
		{
			var tcs = new TaskCompletionSource<string>();
			GetDatFile(idString, stringResult => tcs.TrySetResult(stringResult));
			return tcs.Task;
		}

		internal void SendGotoXYNoReply(double xInches, double yInches, CameraCorrections corrections)
		{
			// Coordinates are sent as rounded thousandths of an inch, e.g. 1.25 becomes 1250.
			SendCmdNoReply("GotoXY&X=" + (int)Math.Round(xInches * 1000) + "&Y=" + (int)Math.Round(yInches * 1000) + "&corrections=" + corrections);
		}

		internal async Task GotoXYAsync(double xInches, double yInches, CameraCorrections corrections)
		{
			var completion = signalMonitor.WaitForSignal("GotoMoveComplete");
			SendGotoXYNoReply(xInches,yInches, corrections);
			await completion;
		}

		internal async Task GotoCalibrationFiducial(FiducialLocation index, CameraCorrections corrections)
		{
			var completion = signalMonitor.WaitForSignal("GotoMoveComplete");
			SendGotoCalibrationFiducialNoReply(index, corrections);
			await completion;
		}

		void SendGotoCalibrationFiducialNoReply(FiducialLocation index, CameraCorrections corrections)
		{
			SendCmdNoReply("GotoFiducial&index=" + (int)index + "&corrections=" + corrections );
		}

		public void SendMoveNoReply(Imported.VMSIGNALS direction, int distancePfrs, CameraCorrections corrections)
		{
			SendCmdNoReply("Move&direction=" + direction.ToInvariantString() + "&distancePfrs=" + distancePfrs.ToInvariantString() + "&corrections=" + corrections);
		}

		public void SendMoveToFiducialNoReply(int fiducialNumber, int row, int col, CameraCorrections corrections)
		{
			// The current RegistrationKVS is posted with the move request, along with the selected
			// job id.
			commandsSender.AddPostMsgData("MoveToFiducial&num=" + fiducialNumber.ToInvariantString() + "&jobid=" + printQueue.SelectedJob.Id
				+ "&row=" + row.ToInvariantString() + "&col=" + col.ToInvariantString() + "&corrections=" + corrections, System.Text.Encoding.UTF8.GetBytes(RegistrationKVS.ToJSON()), null, null);
		}

		public async Task MoveToFiducialAsync(int fiducialNumber, int row, int col, CameraCorrections corrections)
		{
			var completion = signalMonitor.WaitForSignal("GotoMoveComplete");
			SendMoveToFiducialNoReply(fiducialNumber, row, col, corrections);
			await completion;
		}

		public void SendMoveToMouseNoReply(System.Windows.Point mousePos, int zoomvalue, CameraCorrections corrections)
		{
			SendCmdNoReply("MoveToMouse&x=" + mousePos.X + "&y=" + mousePos.Y + "&zoom=" + zoomvalue + "&corrections=" + corrections);
		}

		public async Task MoveToMouseAsync(System.Windows.Point mousePos, int zoomvalue, CameraCorrections corrections)
		{
			var completion = signalMonitor.WaitForSignal("GotoMoveComplete");
			SendMoveToMouseNoReply(mousePos, zoomvalue, corrections);
			await completion;
		}

		public void SendSaveFiducialImageNoReply(int fiducialNumber, int width, int height, int zoom)
		{
            // Width and height are multiplied by 4 before sending, e.g. 100 becomes 400.
            SendCmdNoReply("SaveFiducialImage&num=" + fiducialNumber.ToInvariantString() + "&width=" + (4 * width).ToInvariantString() + "&height=" + (4 * height).ToInvariantString() + "&zoom=" + zoom.ToInvariantString() + "&jobid=" + printQueue.SelectedJob.Id);
        }

		internal async Task SaveFiducialPositionAsync(int index, bool first)
		{
			await commandsSender.AddMsgStringAsync("SaveFiducialPosition"
				+ "&Index=" + index.ToString()
				+ "&First=" + first.ToString());
		}

		/// <summary>
		/// Index -1 with First=true is sent, and the registration score is then fetched again so
		/// the UI reflects the server's value.
		/// </summary>
		public async Task ResetScore()
		{
			await SaveFiducialPositionAsync(-1, true);
			await RequestCameraRegistrationScoreAsync();
		}

		/// <summary>
		/// Does nothing unless commandsSender is running. args is appended as given, so it must
		/// begin with '&amp;'. An empty reply list means response is not called.
		/// </summary>
		public void SoftwareUpdateAPI(string command, string product, string args, Action<KVS> response)
		{
			if (commandsSender==null || !commandsSender.Running)
				return;

			string url = "SoftwareUpdate&command=" + command + "&product=" + product + args;
			commandsSender.AddMsgString(url, (string s) =>
			{
				var kvsArr = StringToKvsList(s);
				if (kvsArr.IsNullOrEmpty())
					return;
				response(kvsArr[0]);
			}, null);
		}

		public Task<KVS> SoftwareUpdateAPIAsync(string command, string product, string args)
		{
			var tcs = new TaskCompletionSource<KVS> ();
			SoftwareUpdateAPI(command, product, args, kvsResult => tcs.TrySetResult(kvsResult));
			return tcs.Task;
		}
		public void SendWriteLaserIDNoReply(Imported.LASER_SELECT_ENUM laserSel, Imported.LaserId laserID)
		{
			SendCmdNoReply("WriteLaserID&sel=" + laserSel.ToInvariantString() + "&id=" + laserID.ToInvariantString());
		}

		internal void AdjustBrightness(int brightness)
		{
			SendCmdNoReply("AdjustBrightness&brightness=" + brightness.ToInvariantString());
		}

		internal async Task SaveBrightnessAsync(int fiducialNum,int brightness)
		{
			await commandsSender.AddMsgStringAsync("SaveBrightness"
				+ "&brightness=" + brightness.ToInvariantString() + "&num=" + fiducialNum.ToInvariantString()
				+ "&id=" + printQueue.SelectedJob.Id);
		}

		internal async Task<int> GetBrightness(int fiducialNum)
		{
			string query = "GetBrightness&num=" + fiducialNum.ToInvariantString()
				+ "&id=" + printQueue.SelectedJob.Id;
			
			var getBrightness = StringToKvsList(await commandsSender.AddMsgStringAsync(query));
			// Returns 0 when the reply is empty or unparsable. SendCommandWaitForErrorResponse
			// below returns -1 in the same case.
			return getBrightness.IsNullOrEmpty() ? 0 : getBrightness[0].GetInt("brightness");
		}

		internal async Task<int> SendCommandWaitForErrorResponse(string str)
		{
			
			var list = StringToKvsList(await commandsSender.AddMsgStringAsync(str));
			return list.IsNullOrEmpty() ? -1 : list[0].GetInt("ErrorCode");
		}

		internal void GetAutomationMessage(KVS kvs)
		{
            ShowAutomationDialogMessage message = new ShowAutomationDialogMessage();
            message.InputPin = kvs.GetString("InputPin");
            message.MessageText = kvs.GetString("MessageText");
            message.OkButtonText = kvs.GetString("OkButtonText");
            message.CancelButtonText = kvs.GetString("CancelButtonText");
            // MessageType is matched without regard to case. Anything other than "alarm" becomes
            // Information.
            message.MessageType = kvs.GetString("MessageType").ToLower() == "alarm" ? ShowAutomationDialogMessage.MessageTypeEnum.Alarm : ShowAutomationDialogMessage.MessageTypeEnum.Information;

            Messenger.Default.Send(message);
        }

        public void SendAutomationDialogChoiceNoReply(bool okNotCancel, string inputPin)
        {
            SendCmdNoReply("AutomationDialogChoice&ok=" + okNotCancel.ToInvariantString() + "&inputPin=" + inputPin);
        }

        public void GetAeolusDiags(Action<KVS> callback)
        {
            GetInfo("AeolusDiagnostics", list =>
            {
                if (list.IsNullOrEmpty())
                    callback(new KVS());
                else
                    callback(list[0]);
            });
        }

		/// <summary>
		/// One-shot waits on named signals. Each WaitForSignal handler completes its task on the
		/// first match and then unsubscribes, so several waiters on one name are all released by a
		/// single occurrence.
		/// </summary>
		private class SignalMonitor
		{
			private event Action<string> SignalOccurred;

			public void HandleSignal(string signal)
			{
				if (SignalOccurred != null)
					SignalOccurred(signal);
			}

			public Task<bool> WaitForSignal(string signal)
			{
				var tcs = new TaskCompletionSource<bool>();
				Action<string> handler = null;
				handler = s =>
				{
					if (s == signal)
					{
						tcs.TrySetResult(true);
						SignalOccurred -= handler;
					}
				};
				SignalOccurred += handler;
				return tcs.Task;
			}
		}
    }
}
