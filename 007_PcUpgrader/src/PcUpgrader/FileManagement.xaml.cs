/*
 * Shows the files of a local folder beside those of the engraver's current directory, and turns
 * button clicks and double clicks into Beltavel.Upgrader calls. Each side keeps its entries in a
 * list whose order matches its list box, so a selected index picks the entry. Every operation runs
 * through Run, which shows the upgrader's failures in a message box, and then refreshes the side
 * it changed. The constructor fills only the local side, so the remote side stays empty until
 * UpdateRemoteDirectory is called.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PcUpgrader
{
    /// <summary>
    /// Interaction logic for FileManagement.xaml: the files of a folder on this PC beside the files of the engraver's
    /// current directory; double click enters a directory.
    /// </summary>
    public partial class FileManagement : Window
    {
        /// <summary>
        /// Entry i here is item i of lbLocalFiles, as ShowFiles builds them, and Selected depends
        /// on that.
        /// </summary>
        List<Beltavel.Upgrader.DirectoryEntry> _LocalFiles;
        List<Beltavel.Upgrader.DirectoryEntry> _RemoteFiles;

        public FileManagement()
        {
            InitializeComponent();
            UpdateLocalDirectory();
        }

        /// <summary>
        /// Public so the opener can fill the remote side. It awaits the working directory, then the
        /// listing, then redraws the list.
        /// </summary>
        public async Task UpdateRemoteDirectory()
        {
            tbRemoteDirectory.Text = await Beltavel.Upgrader.PrintWorkingDirectory();
            _RemoteFiles = await Beltavel.Upgrader.ListDirectoryFiles("");
            ShowFiles(lbRemoteFiles, _RemoteFiles);
        }

        void UpdateLocalDirectory()
        {
            tbLocalDirectory.Text = Beltavel.Upgrader.LocalPrintWorkingDirectory();
            _LocalFiles = Beltavel.Upgrader.LocalListDirectoryFiles("");
            ShowFiles(lbLocalFiles, _LocalFiles);
        }

        /// <summary>
        /// Directories show as "[name]" and files as "name  (size bytes)", so a 2048-byte x.bin
        /// gives "x.bin  (2048 bytes)".
        /// </summary>
        static void ShowFiles(ListBox list, List<Beltavel.Upgrader.DirectoryEntry> files)
        {
            list.Items.Clear();
            foreach (var file in files)
                list.Items.Add(file.is_dir ? string.Format("[{0}]", file.filename) : string.Format("{0}  ({1} bytes)", file.filename, file.size));
        }

        static Beltavel.Upgrader.DirectoryEntry Selected(ListBox list, List<Beltavel.Upgrader.DirectoryEntry> files)
        {
            // SelectedIndex is -1 when nothing is selected, which gives null, and each caller
            // treats null as nothing to do.
            return list.SelectedIndex < 0 ? null : files[list.SelectedIndex];
        }

        // Runs one operation of a button, showing its failure as MainWindow does.
        async void Run(Func<Task> operation)
        {
            // Only the upgrader's two exception types are caught. Because this method is async
            // void, any other exception is raised on the dispatcher.
            try
            {
                await operation();
            }
            catch (Beltavel.Upgrader.OperationFailedException f)
            {
                MessageBox.Show(f.Message, "Error");
            }
            catch (Beltavel.Upgrader.UnexpectedResponseException f)
            {
                MessageBox.Show(f.Message, "Error");
            }
        }

        void ChangeLocalDirectory(string DirectoryName)
        {
            // The local change is synchronous and goes through Run only to get its error display,
            // hence the completed task.
            Run(() =>
            {
                Beltavel.Upgrader.LocalChangeDirectory(DirectoryName);
                UpdateLocalDirectory();
                return Task.CompletedTask;
            });
        }

        IProgress<double> TransferProgress()
        {
            // This is made on the UI thread, so Progress posts each percent back to that thread
            // and the bar can be set directly.
            return new Progress<double>(percent => pbTransferProgress.Value = percent);
        }

        private void lbLocalFiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var file = Selected(lbLocalFiles, _LocalFiles);
            // Only directories can be entered, so double clicking a file does nothing.
            if (file == null || !file.is_dir) return;
            ChangeLocalDirectory(file.filename);
        }

        private void lbRemoteFiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var file = Selected(lbRemoteFiles, _RemoteFiles);
            if (file == null || !file.is_dir) return;
            Run(async () =>
            {
                await Beltavel.Upgrader.ChangeDirectory(file.filename);
                await UpdateRemoteDirectory();
            });
        }

        private void btPut_Click(object sender, RoutedEventArgs e)
        {
            var file = Selected(lbLocalFiles, _LocalFiles);
            if (file == null || file.is_dir) return;
            Run(async () =>
            {
                await Beltavel.Upgrader.PutFile(new[] { file.filename }, TransferProgress());
                await UpdateRemoteDirectory();
            });
        }

        private void btGet_Click(object sender, RoutedEventArgs e)
        {
            var file = Selected(lbRemoteFiles, _RemoteFiles);
            if (file == null || file.is_dir) return;
            Run(async () =>
            {
                await Beltavel.Upgrader.GetFile(new[] { file.filename }, TransferProgress());
                UpdateLocalDirectory();
            });
        }

        private void btDelete_Click(object sender, RoutedEventArgs e)
        {
            var file = Selected(lbRemoteFiles, _RemoteFiles);
            if (file == null) return;
            Run(async () =>
            {
                if (file.is_dir) await Beltavel.Upgrader.RemoveDirectory(file.filename);
                else await Beltavel.Upgrader.DeleteFile(file.filename);
                // The path text is the one UpdateRemoteDirectory last set. The window's Owner must
                // be a MainWindow for this cast.
                if (file.is_dir && tbRemoteDirectory.Text == "/") ((MainWindow)Owner).RemoveAvailableVersionPackage(file.filename);    // a version package
                await UpdateRemoteDirectory();
            });
        }

        private void btMakeDirectory_Click(object sender, RoutedEventArgs e)
        {
            // Blank or whitespace-only names are ignored, and the trimmed name is the one that
            // gets created.
            if (tbDirectoryName.Text.Trim().Length == 0) return;
            Run(async () =>
            {
                await Beltavel.Upgrader.CreateDirectory(tbDirectoryName.Text.Trim());
                // The box is cleared only after CreateDirectory succeeded, so a name that failed
                // stays there for editing.
                tbDirectoryName.Clear();
                await UpdateRemoteDirectory();
            });
        }

        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
