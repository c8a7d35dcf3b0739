using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The control-service stand-in, run as the README starts it: on 127.0.0.1:2223, where HttpTransfer looks, with
    /// serverid.txt in place so that HttpTransfer logs in. Disposing of it stops it.
    /// </summary>
    sealed class ControlServiceProcess : IDisposable
    {
        readonly Process process;

        public ControlServiceProcess()
        {
            // An existing serverid.txt is left as it is; only a missing one is written.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PELLERIO");
            Directory.CreateDirectory(folder);
            if (!File.Exists(Path.Combine(folder, "serverid.txt")))
                File.WriteAllText(Path.Combine(folder, "serverid.txt"), "test");
            // Standard output is redirected so the constructor can wait for the service's first
            // line.
            process = Process.Start(new ProcessStartInfo("mono", "\"" + ProgramRunner.PathOf("ControlService.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // ReadLine blocks until that line comes, so no test starts before the service listens;
            // if it exits first, the line is null and this fails.
            Assert.Contains("listening on http://127.0.0.1:2223/", process.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            // Kill throws on a process that has exited, hence the check; WaitForExit then waits
            // for it to end.
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
        }
    }
}
