using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Beltavel;
using PcUpgrader;
using Xunit;

namespace Tests.PcUpgrader
{
    /// <summary>
    /// PcUpgrader's logic against the bootloader stand-in (stubs/LibUpgrader), connected as the console modes of
    /// AppStartup connect.
    /// </summary>
    public class UpgraderTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        readonly string name = "pkg-" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public UpgraderTests()
        {
            Directory.CreateDirectory(dir);
            Assert.True(Upgrader.ConnectToSuperCPU(ref Upgrader.SuperCpuUpgraderGuid));
            Upgrader.SetupLibUpgrader();
            Upgrader.Initialize();
            Upgrader.StayInBootloader().Wait();
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        class Collector<T> : IProgress<T>
        {
            public readonly List<T> Values = new List<T>();
            public void Report(T value) { Values.Add(value); }
        }

        // A version package as the upgrade team builds it: the version's files in a .7z named after the version.
        string BuildPackage(byte[] firmware)
        {
            string content = Path.Combine(dir, "content");
            Directory.CreateDirectory(Path.Combine(content, "firmware"));
            File.WriteAllText(Path.Combine(content, "readme.txt"), "Version " + name);
            File.WriteAllBytes(Path.Combine(content, "firmware", "supercpu.bin"), firmware);
            string package = Path.Combine(dir, name + ".7z");
            var info = new ProcessStartInfo("7zz", "a -bd \"" + package + "\" .") { WorkingDirectory = content, UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(info))
            {
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
            return package;
        }

        static byte[] RandomBytes(int count)
        {
            var bytes = new byte[count];
            new Random(count).NextBytes(bytes);
            return bytes;
        }

        static string Shell(params string[] lines)
        {
            var output = new StringWriter();
            TextReader oldIn = Console.In;
            TextWriter oldOut = Console.Out;
            Console.SetIn(new StringReader(string.Join("\n", lines) + "\n"));
            Console.SetOut(output);
            try
            {
                new CommandShell().RunShell().Wait();
            }
            finally
            {
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
            }
            return output.ToString();
        }

        [Fact]
        public void ConnectedBoardShowsItsActiveVersionAmongTheAvailableOnes()
        {
            string active = Upgrader.GetVersion().Result;

            Assert.NotEmpty(active);
            Assert.Contains(active, Upgrader.GetAvailableVersions().Result);
        }

        [Fact]
        public void InstalledPackageVerifiesAndBecomesAnAvailableVersion()
        {
            var packager = new Packager(BuildPackage(RandomBytes(1200)));
            var verified = new Collector<Tuple<double, string, bool>>();
            packager.InstallPackage(new Collector<Tuple<double, string, double>>()).Wait();
            Upgrader.ChangeDirectory("/1.0").Wait();   // installed again from another directory on the board

            packager.InstallPackage(new Collector<Tuple<double, string, double>>()).Wait();
            packager.VerifyPackage(verified).Wait();

            Assert.Equal(new[] { Path.Combine("firmware", "supercpu.bin"), "readme.txt" }, verified.Values.Select(v => v.Item2));
            Assert.All(verified.Values, v => Assert.True(v.Item3));
            Assert.Equal(100.0, verified.Values.Last().Item1);
            Assert.Contains(name, Upgrader.GetAvailableVersions().Result);
            var image = Upgrader.ListDirectoryFiles("/" + name + "/firmware").Result.Single(f => !f.is_dir);
            Assert.Equal("supercpu.bin", image.filename);
            Assert.Equal(1200, image.size);
        }

        [Fact]
        public void PackageWhoseCopyOnTheBoardDiffersFailsVerification()
        {
            var packager = new Packager(BuildPackage(RandomBytes(700)));
            packager.InstallPackage(new Collector<Tuple<double, string, double>>()).Wait();
            string other = Path.Combine(dir, "other.txt");
            File.WriteAllText(other, "not the packaged readme");
            Upgrader.PutFile(new[] { other, "/" + name + "/readme.txt" }, new Collector<double>()).Wait();
            var verified = new Collector<Tuple<double, string, bool>>();

            var failure = Assert.Throws<AggregateException>(() => packager.VerifyPackage(verified).Wait());

            Assert.IsType<Upgrader.OperationFailedException>(failure.InnerException);
            Assert.Equal(new[] { true, false }, verified.Values.Select(v => v.Item3));
        }

        [Fact]
        public void UnreadablePackageFailsToInstall()
        {
            string package = Path.Combine(dir, name + ".7z");
            File.WriteAllText(package, "not a 7z archive");

            var failure = Assert.Throws<AggregateException>(() => new Packager(package).InstallPackage(new Collector<Tuple<double, string, double>>()).Wait());

            Assert.StartsWith("Could not unpack version package", Assert.IsType<Upgrader.OperationFailedException>(failure.InnerException).Message);
        }

        [Fact]
        public void SelectingAVersionReportsFlashThenVerifyProgressAndActivatesIt()
        {
            Upgrader.CreateDirectory("/" + name).Wait();
            var flash = new Collector<double>();
            var verify = new Collector<double>();

            Upgrader.SetVersion(name, flash, verify).Wait();

            Assert.Equal(100.0, flash.Values.Last());
            Assert.Equal(100.0, verify.Values.Last());
            Assert.Equal(flash.Values.OrderBy(v => v), flash.Values);
            Assert.Equal(name, Upgrader.GetVersion().Result);
        }

        [Fact]
        public void ShellPutsListsGetsAndVerifiesAFile()
        {
            string local = Path.Combine(dir, "data.bin"), back = Path.Combine(dir, "back.bin");
            File.WriteAllBytes(local, RandomBytes(1200));

            string output = Shell("mkdir " + name, "cd " + name, "put " + local + " data.bin", "ls", "get data.bin " + back,
                "verify " + local + " data.bin", "pwd", "quit");

            Assert.Contains("1200  data.bin", output);
            Assert.Contains("Verified", output);
            Assert.Contains("/" + name, output);
            Assert.Equal(File.ReadAllBytes(local), File.ReadAllBytes(back));
        }

        [Fact]
        public void OneCommandRunsAsTheCmdModeRunsIt()
        {
            var output = new StringWriter();
            TextWriter oldOut = Console.Out;
            Console.SetOut(output);
            try
            {
                new CommandShell().RunOneCommand("versions").Wait();
            }
            finally
            {
                Console.SetOut(oldOut);
            }

            Assert.Contains("1.0", output.ToString());
        }

        [Fact]
        public void ShellShowsTheBoardsAndItsOwnFailures()
        {
            string output = Shell("cd nowhere", "get", "frobnicate", "rmdir /1.0", "select 9.9", "verify " + Path.Combine(dir, "x") + " x");

            Assert.Contains("Error: Directory nowhere not found", output);
            Assert.Contains("Error: Illegal arguments for get command.  Type ? for help.", output);
            Assert.Contains("Unknown command frobnicate.  Type ? for help.", output);
            Assert.Contains("Error: Directory /1.0 is not empty", output);
            Assert.Contains("Error: Version 9.9 is not installed", output);
            Assert.Contains("Error: Could not verify local file", output);
        }
    }
}
