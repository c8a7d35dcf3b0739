/*
 * Picks a GUI or console front end for the firmware upgrader at startup, and refuses to start
 * while another process holds the named global mutex. The first user argument picks the mode: no
 * argument or -gui opens the connection-waiting window, -browse opens it with the advanced GUI,
 * and -shell and -cmd attach a console. The console modes poll once a second for the engraver, set
 * up and initialize the upgrader library, and keep the device in its bootloader before running
 * commands; they then shut the application down.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace PcUpgrader
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public bool GuiNotConsole;
        public bool AdvancedGui;
        public bool DisplayShell;
        System.Threading.Mutex mutex;

        async private void AppStartup(object sender, StartupEventArgs e)
        {
            mutex = new System.Threading.Mutex(true, "Global\\{202f3e26-7051-4289-b1e8-07075f638a6f}");
            // A zero timeout makes this a non-blocking test: it fails at once when another process
            // owns the mutex.
            if (!mutex.WaitOne(TimeSpan.Zero, true))
            {
                MessageBox.Show("PCUpgrader Instance already running.\n\rCan only run 1 copy.");
                Application.Current.Shutdown();
                return;
            }

            // Element 0 is the executable path, so args[1] is the first user argument.
            var args = Environment.GetCommandLineArgs();
            if (args.Length <= 1 || args[1] == "-gui")
            {
                GuiNotConsole = true;
            }
            else if (args[1] == "-shell")
            {
                GuiNotConsole = false;
                DisplayShell = true;
                ConsoleManager.Show();
                Console.WriteLine("Contoso Firmware Upgrader Shell");
            }
            else if (args[1] == "-cmd")
            {
                GuiNotConsole = false;
                DisplayShell = false;
                ConsoleManager.Show();
            }
            else if (args[1] == "-browse")
            {
                GuiNotConsole = true;
                AdvancedGui = true;
            }
            else
            {
                Console.WriteLine("Usage:  PcUpgrader [-shell | -cmd | -gui | -browse");
                MessageBox.Show("Usage:  PcUpgrader [-shell | -cmd | -gui | -browse");
                Application.Current.Shutdown();
                return;
            }

            if (GuiNotConsole)
            {
                System.Diagnostics.Debug.WriteLine("Open waiting window");
                WaitingForConnection w = new WaitingForConnection(AdvancedGui);
                w.Show();
            }
            else
            {
                Console.WriteLine("Waiting for connection with laser engraver...");
                try
                {
                    // Blocks the startup handler, retrying every second until the device answers.
                    while (Beltavel.Upgrader.ConnectToSuperCPU(ref Beltavel.Upgrader.SuperCpuUpgraderGuid) == false)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                    Console.WriteLine("Connected");
                    Beltavel.Upgrader.SetupLibUpgrader();
                    Beltavel.Upgrader.Initialize();
                    await Beltavel.Upgrader.StayInBootloader();
                    // With -cmd, everything after the flag is joined with single spaces into one
                    // command, so arguments a and b become "a b".
                    if (DisplayShell) await new CommandShell().RunShell();
                    else new CommandShell().RunOneCommand(String.Join(" ", args.Skip(2).ToArray())).Wait();
                }
                catch (Exception fail)
                {
                    // A failure in connecting, in setup or in the command ends up here and still
                    // falls through to shutdown.
                    Console.WriteLine("An unexpected problem occurred {0}", fail.Message);
                }
                Console.WriteLine("Exiting upgrader shell");
                Application.Current.Shutdown();
            }
            mutex.ReleaseMutex();
        }
    }
}
