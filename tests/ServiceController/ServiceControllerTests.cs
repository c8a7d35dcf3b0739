using System.IO;
using System.Text;
using Xunit;

namespace Tests.ServiceController
{
    public class ServiceControllerTests
    {
        [Fact]
        public void WithoutArgumentPrintsUsageOrAdministratorNotice()
        {
            var (exitCode, output) = ProgramRunner.Run("ServiceController.exe", "");

            Assert.Equal(0, exitCode);
            // As root the usage line shows; as another user the administrator check stops the program first.
            Assert.True(output.Contains("Usage: ServiceController [/stop] [/start] [/restart]")
                        || output.Contains("Should be administrator to run"), output);
        }

        [Fact]
        public void StopWithoutWindowsServiceManagerEndsQuietly()
        {
            // Mono has no service manager: the lookup throws NotImplementedException, which the program swallows.
            var (exitCode, output) = ProgramRunner.Run("ServiceController.exe", "/stop");

            Assert.Equal(0, exitCode);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void AsksWindowsForAdministratorRightsWhenStarted()
        {
            // The diagnostics' service buttons start it by shell execute: its manifest has Windows ask for the rights it needs.
            string exe = Encoding.UTF8.GetString(File.ReadAllBytes(ProgramRunner.PathOf("ServiceController.exe")));
            Assert.Contains("level=\"requireAdministrator\"", exe);
        }
    }
}
