/*
 * Main application view model: it owns the UI view model, the shared text table, global settings,
 * the list of discovered servers and the current Server connection. Instances come only from
 * CreateAsync, which runs InitializeAsync before returning. Start must then be called to load
 * translations, prepare data folders, create a placeholder server, select the saved server and
 * begin network discovery five seconds later. Selecting a server disposes the old connection and
 * builds a new one asynchronously, and a generation counter makes sure only the latest selection
 * becomes Server. Discovery callbacks add and remove names in Servers but never touch the selected
 * one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using CommonCS;
using Control.View.Converters;
using GalaSoft.MvvmLight;

namespace Control.ViewModel
{
    public class MainWindowVM : ViewModelBaseNotifyAll, IDisposable
    {
        /// <summary>
        /// A static text table shared by every instance through transtext.
        /// </summary>
        internal readonly static PELVEBEXText _transtext = new PELVEBEXText();
        public PELVEBEXText transtext => _transtext;

        private readonly MainWindowUIVM uivm = new MainWindowUIVM();
        public MainWindowUIVM UIVM => uivm;

        public GlobalSettings GlobalSettings
        {
            get
            {
                return globalSettings;
            }
            private set
            {
                if (ReferenceEquals(globalSettings, value)) { return; }
                globalSettings = value;
                RaisePropertyChanged(nameof(GlobalSettings));
            }
        }

        private GlobalSettings globalSettings;

        private readonly Bonjour Bonjour = new Bonjour();


        private ObservableCollection<string> servers;
        public ObservableCollection<string> Servers
        {
            get
            {
                return servers;
            }
            set
            {
                if (ReferenceEquals(servers, value)) { return; }
                servers = value;
                RaisePropertyChanged(nameof(ShowServerList));
                RaisePropertyChanged(nameof(Servers));
            }
        }

        /// <summary>
        /// The placeholder selection meaning no server; selecting it shows a prompt instead of
        /// connecting.
        /// </summary>
        private const string dummyServer = "None";
        private string selectedServer;

        private Server server;
        public Server Server
        {
            get { return server; }
            private set
            {
                if (ReferenceEquals(server, value)) { return; }
                server = value;
                RaisePropertyChanged(nameof(Server));
            }
        }

        public string DebugText
        {
            get { return debugText; }
            set
            {
                if (string.Equals(debugText, value, StringComparison.Ordinal)) { return; }
                debugText = value;
                RaisePropertyChanged(nameof(DebugText));
            }
        }
        private string debugText;

        private static string perUserDataFolder;
        /// <summary>
        /// Built on first access from the per-user local application data folder, then cached for
        /// the life of the process.
        /// </summary>
        public static string PerUserDataFolder => perUserDataFolder ?? (perUserDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PELVEBEX"));

        private static string allUsersDataFolder;
        /// <summary>
        /// Same lazy pattern under the common application data folder; the image cache lives below
        /// it.
        /// </summary>
        public static string AllUsersDataFolder => allUsersDataFolder ?? (allUsersDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ULSDAT"));





        /// <summary>
        /// Private, so instances come only from CreateAsync.
        /// </summary>
        private MainWindowVM() { }

        public static Task<MainWindowVM> CreateAsync()
        {
            var result = new MainWindowVM();
            return result.InitializeAsync();
        }

        /// <summary>
        /// Registers with App first, creates the server list, and loads settings.xml from
        /// PerUserDataFolder. A server is created here only in design mode, against localhost; at
        /// run time Server stays null until Start runs.
        /// </summary>
        private async Task<MainWindowVM> InitializeAsync()
        {
            App.SetVM(this);

            Servers = new ObservableCollection<string>();

            GlobalSettings = GlobalSettings.Load(Path.Combine(PerUserDataFolder, "settings.xml"));

            if (App.IsInDesignMode)
            {
                Server = await Control.ViewModel.Server.CreateAsync(this, "localhost");
            }
            return this;
        }


        /// <summary>
        /// Recursively deletes .png files under the image cache whose last write time is at or
        /// before the cutoff. Any exception ends the pass and is logged, and the remaining files
        /// stay in place.
        /// </summary>
        private static void RemoveImageCacheFilesOnOrBefore(DateTime earliest)
        {
            try
            {
                var dir = Path.Combine(MainWindowVM.AllUsersDataFolder, "ImageCache");
                if (!Directory.Exists(dir)) { return; }
                int deleted = 0;

                foreach (var file in Directory.GetFiles(dir, "*.png", SearchOption.AllDirectories))
                {
                    if (File.GetLastWriteTime(file) <= earliest)
                    {
                        File.Delete(file);
                        ++deleted;
                    }
                }
                if (deleted > 0) { ("Deleted " + deleted + " image files").Trace(); }
            }
            catch (Exception e)
            {
                "Error".log("Deleting old image cache files - " + e.Message);
            }
        }

        /// <summary>
        /// An async void method, so callers can neither await it nor observe exceptions raised
        /// after its first await.
        /// </summary>
        public async void Start()
        {
            transtext.Load("controlui_text.ods", "ControlUI", "English");

            TranslationConverter.LoadTranslations();

            "LSM".log(UIVM.VersionString + " started");
            
            if (!Directory.Exists(PerUserDataFolder)) { Directory.CreateDirectory(PerUserDataFolder); }
            
            // Cleanup runs on a thread-pool thread, off the UI thread, with a cutoff of 14 days
            // before now.
            System.Threading.ThreadPool.QueueUserWorkItem(_ => RemoveImageCacheFilesOnOrBefore(DateTime.Now - TimeSpan.FromDays(7 * 2)));


            HttpInterface.CreateUserToken();

            // ShowServerList depends on Servers.Count, so every add or remove notifies it again.
            Servers.CollectionChanged += (sender, args) => RaisePropertyChanged(nameof(ShowServerList));

            // Creates a server for the placeholder name, so Server is non-null before the real
            // selection below.
            Server = await Control.ViewModel.Server.CreateAsync(this, dummyServer);

            // Runs when a cached image file is missing. Preview names trigger a preview download
            // on the current server. Other names are parsed as thumbnails and fetched only for a
            // nonzero job id and a size of 32 or 128, so a parsed size of 64 is ignored.
            UriToCachedImageConverter.OnFileNotFound = async (string filename) =>
            {
                if (filename.Contains(".preview"))
                {
                    Server.PreviewVM.Page.DownloadPreviews(Server, false);
                }
                else
                {
                    var thumbSize = 0;
                    var pageId = Page.ThumbFileNameToPageId(filename, ref thumbSize);

                    if (pageId.jobId != 0)
                    {
                        if (thumbSize == 32 || thumbSize == 128)
                        {
                            await Server.GetThumbnailAsync(pageId, thumbSize, false);
                        }
                    }
                }
            };

            // Seeds the list with the saved server name and selects it, which runs the
            // SelectedServer setter. A null saved name becomes the placeholder and does not
            // connect.
            Servers.Add(App.GlobalSettings.ServerName);
            SelectedServer = Servers[0];

            // One-shot timer: the first tick stops it and starts discovery, with added and removed
            // hosts delivered through the application dispatcher.
            var timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(5.0);
            timer.Tick += (sender, args) =>
                          {
                              timer.Stop();
                              timer = null;
                              Bonjour.Start(Application.Current.Dispatcher, OnServerAdded, OnServerRemoved);
                          };
            timer.Start();
        }


        /// <summary>
        /// Gets and sets the chosen server.
        /// </summary>
        public string SelectedServer
        {
            get
            {
                return selectedServer;
            }
            set
            {
                // Null is mapped to the placeholder, so the second check catches a null assignment
                // while the placeholder is already selected.
                if (string.Equals(selectedServer, value, StringComparison.Ordinal)) { return; }
                
                if (value == null) { value = dummyServer; }
                if (value == selectedServer) { return; }

                selectedServer = value;
                RaisePropertyChanged(nameof(SelectedServer));

                // Keeps only the text up to "host", dropping the colon and everything after it.
                // For example, "abc host:xyz" has "host:" at index 4, giving Substring(0, 8),
                // which is "abc host".
                if (selectedServer.Contains("host:"))
                {
                    selectedServer = selectedServer.Substring(0, selectedServer.IndexOf("host:", StringComparison.Ordinal) + "host:".Length - 1);
                    RaisePropertyChanged(nameof(SelectedServer));
                }

                ("OnNewServer " + selectedServer).Trace();

                // Selecting the placeholder only shows a prompt; the current Server is neither
                // disposed nor replaced.
                if (selectedServer == dummyServer)
                {
                    UIVM.WaitText = transtext["Please select server"];
                    return;
                }

                // The trimmed name is saved to App.GlobalSettings, and the old server is disposed
                // before the new one is created.
                App.GlobalSettings.ServerName = selectedServer;
                UIVM.WaitText = transtext["Connecting to"] + " " + selectedServer;

                Server?.Dispose();

                CreateServer();
            }
        }


        private int serverCreation;

        /// <summary>
        /// Each call takes a new generation number. If another selection started while this one was
        /// awaiting, its result is disposed instead of assigned. Example: selecting A and then B
        /// gives generations 1 and 2; when A finishes, 1 differs from 2, so A is discarded and only
        /// B becomes Server.
        /// </summary>
        private async void CreateServer()
        {
            var creation = ++serverCreation;
            var created = await Control.ViewModel.Server.CreateAsync(this, selectedServer);
            if (creation != serverCreation)
            {
                created?.Dispose();
                return;
            }
            Server = created;
        }



        private bool userWantsToSeeServerList;
        private bool UserWantsToSeeServerList
        {
            get { return userWantsToSeeServerList; }
            set
            {
                if (Equals(userWantsToSeeServerList, value)) { return; }
                userWantsToSeeServerList = value;
                RaisePropertyChanged(nameof(ShowServerList));
                RaisePropertyChanged(nameof(UserWantsToSeeServerList));
            }
        }

        /// <summary>
        /// True only when the user has toggled the list on and there is more than one server to
        /// choose from.
        /// </summary>
        public bool ShowServerList => UserWantsToSeeServerList && Servers != null && Servers.Count > 1;

        internal void ToggleNetCombobox()
        {
            UserWantsToSeeServerList = !UserWantsToSeeServerList;
        }





        /// <summary>
        /// Removing and then adding keeps each host listed once and moves a re-announced host to
        /// the end; the selected host is left untouched.
        /// </summary>
        private void OnServerAdded(string host)
        {
            if (SelectedServer == host) { return; }
            Servers.Remove(host);
            Servers.Add(host);
        }

        /// <summary>
        /// The selected host is never removed, so the list keeps showing it.
        /// </summary>
        private void OnServerRemoved(string host)
        {
            if (SelectedServer == host) { return; }
            Servers.Remove(host);
        }



        /// <summary>
        /// Adds the name to the list before selecting it.
        /// </summary>
        internal void Connect(string server)
        {
            OnServerAdded(server);
            this.SelectedServer = server;
        }

        /// <summary>
        /// Disposes the connection, then discovery, then the settings.
        /// </summary>
        public void Dispose()
        {
            Server.Dispose();
            Bonjour.Dispose();
            GlobalSettings.Dispose();
        }

        /// <summary>
        /// Fixed English help text with CRLF line breaks and space-aligned columns, not looked up
        /// through transtext.
        /// </summary>
        public string KeyboardHelp => "Keyboard shortcuts\r\n\r\nF5          Refresh\r\nCtrl S      System\r\nCtrl D      Diagnostics\r\nCtrl L      Log\r\nCtrl P      Pages\r\nCtrl O      Zoom to image\r\nCtrl F      Open DAT file\r\nCtrl +      Increase zoom\r\nCtrl -      Decrease zoom\r\nCtrl 1-4    Zoom x1 - x4\r\nDelete      Delete job\r\nF2          Rename job";
    }
}
