/*
 * Validates the program's command line when the view model is built and exposes each argument as a
 * typed property through ICommandLine. Environment.GetCommandLineArgs places the executable path
 * at index 0, so the five user arguments sit at indices 1 to 5. Each failed check sends a
 * NotificationMessage on the default MVVM Light messenger and requests Shutdown(-1). The
 * properties re-read the argument array on every access rather than caching values.
 */
namespace Import3D.ViewModel
{
    #region usings

    using System;
    using System.IO;
    using System.Windows;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;

    #endregion

    public class CommandLineViewModel : ViewModelBase, ICommandLine
    {
        public CommandLineViewModel()        {

            // write the command to the debug window for easier parsing...
            Console.WriteLine(string.Join(" ", Environment.GetCommandLineArgs()));

            // better be 5 arguments
            if (Environment.GetCommandLineArgs().Length != 6)
            {
                Messenger.Default.Send(new NotificationMessage("Usage:  Import3d 3d-filename machine-id output-file error-file owner-window-handle"));
                Application.Current.Shutdown(-1);
                // Returning here is needed because every later check and property indexes the
                // argument array up to index 5, which would throw with fewer entries.
                return;
            }

            // Check Input File exists
            if (!File.Exists(InputFullFilename))
            {
                // From here on, failed checks do not return, so each remaining check still runs
                // and can send its own message after shutdown is requested.
                Messenger.Default.Send(new NotificationMessage($"Input file {InputFullFilename} does not exist"));
                Application.Current.Shutdown(-1);
            }

            // Check Output Directory exists
            var outputDir = Path.GetDirectoryName(OutputFullFilename);
            // Path.GetDirectoryName yields null for a root path such as "C:\", leaving no
            // directory to test.
            if (outputDir == null)
            {
                Messenger.Default.Send(new NotificationMessage($"Could not determine destination directory from {OutputFullFilename}"));
                Application.Current.Shutdown(-1);
            }
            else if (!Directory.Exists(outputDir))
            {
                Messenger.Default.Send(new NotificationMessage($"Destination directory {outputDir} does not exist"));
                Application.Current.Shutdown(-1);
            }

            // Check Error Directory exists
            outputDir = Path.GetDirectoryName(ErrorFullFilename);
            if (outputDir == null)
            {
                Messenger.Default.Send(new NotificationMessage($"Could not determine destination directory for error file from {ErrorFullFilename}"));
                Application.Current.Shutdown(-1);
            }
            else if (!Directory.Exists(outputDir))
            {
                Messenger.Default.Send(new NotificationMessage($"Destination directory for error file {outputDir} does not exist"));
                Application.Current.Shutdown(-1);
            }

            // Check Machine ID is an Integer
            int num;
            // MachineID reads this same argument with Convert.ToInt32, which throws on non-integer
            // text.
            if (!int.TryParse(Environment.GetCommandLineArgs()[2], out num))
            {
                Messenger.Default.Send(new NotificationMessage($"Invalid machine ID {Environment.GetCommandLineArgs()[2]}"));
                Application.Current.Shutdown(-1);
            }
        }
        public string InputFullFilename
        {
            get { return Environment.GetCommandLineArgs()[1]; }
        }
        public int MachineID
        {
            get { return Convert.ToInt32(Environment.GetCommandLineArgs()[2]); }
        }
        public string OutputFullFilename
        {
            get { return Environment.GetCommandLineArgs()[3]; }
        }
        public string ErrorFullFilename
        {
            get { return Environment.GetCommandLineArgs()[4]; }
        }
        public IntPtr OwnerWindowHandle
        {
            // The handle text is parsed as a 32-bit int before the cast, so "1234" becomes an
            // IntPtr of 1234.
            get { return (IntPtr)Convert.ToInt32(Environment.GetCommandLineArgs()[5]); }
        }
    }
}
