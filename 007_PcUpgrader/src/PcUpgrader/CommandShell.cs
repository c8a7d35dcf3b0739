/*
 * Reads command lines from the console and runs each one: the line is split on spaces, the first
 * word picks an Upgrader call, and the rest are its arguments. RunShell loops until input ends or
 * "quit" is typed, awaiting each command so they run one after another; RunOneCommand runs a
 * single line on a thread-pool task. Failures of the two Upgrader exception types are printed and
 * the shell goes on, while any other exception passes to whoever awaits the task. Commands that
 * need an argument take it through Argument, which reports a missing one as an
 * OperationFailedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Beltavel;

namespace PcUpgrader
{
    /// <summary>
    /// The console of the -shell and -cmd modes: each command line is a command word and its arguments, carried out
    /// through Beltavel.Upgrader on the engraver (or on this PC, for the words that start with l).
    /// </summary>
    public class CommandShell
    {
        const string Help =
            "Commands on the engraver:\n" +
            "  pwd                         show the current directory\n" +
            "  cd <directory>              change the current directory\n" +
            "  ls [directory]              list a directory\n" +
            "  mkdir <directory>           make a directory\n" +
            "  rmdir <directory>           remove an empty directory\n" +
            "  del <file>                  delete a file\n" +
            "  get <file> [local file]     copy a file from the engraver to this PC\n" +
            "  put <local file> [file]     copy a file from this PC to the engraver\n" +
            "  verify <local file> [file]  compare the MD5 of a file on the engraver with a file on this PC\n" +
            "  version                     show the active version\n" +
            "  versions                    list the available versions\n" +
            "  select <version>            flash an available version\n" +
            "  rmpackage <version>         remove an available version\n" +
            "Commands on this PC:\n" +
            "  lpwd, lcd <directory>, lls [directory]\n" +
            "  ?                           this help\n" +
            "  quit                        leave the shell";

        public async Task RunShell()
        {
            Console.WriteLine("Type ? for help.");
            while (true)
            {
                Console.Write("> ");
                string line = Console.ReadLine();
                // ReadLine returns null at the end of input. The line is trimmed, so " quit "
                // leaves, while "quit now" goes on as an unknown command.
                if (line == null || line.Trim() == "quit") return;
                // Awaited so the next prompt appears only after the command has finished.
                await RunOneCommand(line);
            }
        }

        /// <summary>
        /// Task.Run with an async delegate returns a task that completes only when Execute
        /// completes, and any exception Execute lets through surfaces on it.
        /// </summary>
        public Task RunOneCommand(string CommandLine)
        {
            // Off the caller's thread: the -cmd mode waits for it on the UI thread.
            return Task.Run(() => Execute(CommandLine));
        }

        async Task Execute(string CommandLine)
        {
            // Repeated spaces are dropped and there is no quoting, so a path with spaces becomes
            // several arguments.
            string[] words = CommandLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // A blank line does nothing.
            if (words.Length == 0) return;
            string[] args = words.Skip(1).ToArray();
            // Only ls and lls use this; with no argument they pass an empty string.
            string path = args.Length > 0 ? args[0] : "";

            try
            {
                switch (words[0])
                {
                    case "?":
                        Console.WriteLine(Help);
                        break;
                    case "pwd":
                        Console.WriteLine(await Upgrader.PrintWorkingDirectory());
                        break;
                    case "cd":
                        // Argument throws before Upgrader is called when the directory is missing.
                        await Upgrader.ChangeDirectory(Argument(args, words[0]));
                        break;
                    case "ls":
                        Print(await Upgrader.ListDirectoryFiles(path));
                        break;
                    case "mkdir":
                        await Upgrader.CreateDirectory(Argument(args, words[0]));
                        break;
                    case "rmdir":
                        await Upgrader.RemoveDirectory(Argument(args, words[0]));
                        break;
                    case "del":
                        await Upgrader.DeleteFile(Argument(args, words[0]));
                        break;
                    case "get":
                        // get, put and verify hand over the whole argument array, so Upgrader
                        // decides how one or two names are read; the WriteLine afterwards ends the
                        // progress line that Report keeps rewriting.
                        await Upgrader.GetFile(args, new ConsoleProgress("Getting"));
                        Console.WriteLine();
                        break;
                    case "put":
                        await Upgrader.PutFile(args, new ConsoleProgress("Putting"));
                        Console.WriteLine();
                        break;
                    case "verify":
                        Console.WriteLine(await Upgrader.VerifyFile(args) ? "Verified" : "Verification failed");
                        break;
                    case "version":
                        Console.WriteLine(await Upgrader.GetVersion());
                        break;
                    case "versions":
                        Console.WriteLine(string.Join(" ", await Upgrader.GetAvailableVersions()));
                        break;
                    case "select":
                        // Flashing and verifying report on the same console line, one after the
                        // other.
                        await Upgrader.SetVersion(Argument(args, words[0]), new ConsoleProgress("Flashing"), new ConsoleProgress("Verifying"));
                        Console.WriteLine();
                        break;
                    case "rmpackage":
                        await Upgrader.RemovePackage(Argument(args, words[0]));
                        break;
                    case "lpwd":
                        // The local commands call Upgrader synchronously.
                        Console.WriteLine(Upgrader.LocalPrintWorkingDirectory());
                        break;
                    case "lcd":
                        Upgrader.LocalChangeDirectory(Argument(args, words[0]));
                        break;
                    case "lls":
                        Print(Upgrader.LocalListDirectoryFiles(path));
                        break;
                    default:
                        Console.WriteLine("Unknown command {0}.  Type ? for help.", words[0]);
                        break;
                }
            }
            catch (Upgrader.OperationFailedException f)
            {
                // Printed, after which the shell prompts again.
                Console.WriteLine("Error: {0}", f.Message);
            }
            catch (Upgrader.UnexpectedResponseException f)
            {
                Console.WriteLine("Error: {0}", f.Message);
            }
        }

        static string Argument(string[] args, string command)
        {
            if (args.Length == 0)
                throw new Upgrader.OperationFailedException(string.Format("Illegal arguments for {0} command.  Type ? for help.", command));
            return args[0];
        }

        static void Print(List<Upgrader.DirectoryEntry> entries)
        {
            // Sizes are right-aligned in 10 columns, and directories show <DIR> in place of a
            // size.
            foreach (var entry in entries)
                Console.WriteLine("{0,10}  {1}", entry.is_dir ? "<DIR>" : entry.size.ToString(), entry.filename);
        }

        class ConsoleProgress : IProgress<double>
        {
            string Label;

            public ConsoleProgress(string label)
            {
                Label = label;
            }

            public void Report(double percent)
            {
                // The carriage return goes back to the start of the line, so each report
                // overwrites the last; {1,3:0} rounds to a whole percent in three columns, so 42.6
                // shows as " 43%".
                Console.Write("\r{0} {1,3:0}%", Label, percent);
            }
        }
    }
}
